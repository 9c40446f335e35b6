/*
 * Captures a PNG screenshot of each stored camera view when a key is pressed. takeShots hides the
 * FPS text, joystick and wheel. It then loads the view tables from the quickview loader into
 * viewsArray, with a matching namesArray of path prefixes, and starts the shootViews coroutine.
 * For each item, the coroutine loads its timeline, waits a fixed delay and then until the camera
 * stops animating, and captures at the end of the frame. shootQuizzes and shootActions repeat this
 * for quizzes and actions, reading the prefix from namesArray[0], which only takeShots fills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class AutomatedScreenshotFunctions : MonoBehaviour
{
	private bool isEnabled;
	private ReferenceManager refMan;
	private TimelineManagerFunctions timelineManagerFunctionsReference;
	private CameraFunctions cameraFunctionsReference;
	private bool shoot;
	/// <summary>
	/// Parallel to namesArray: index j here holds a Hashtable of views, and index j there holds the
	/// path prefix for their files.
	/// </summary>
	private UnityScript.Lang.Array viewsArray;
	private List<Quiz> quizzesList;
	private List<ActionAnimationObject> actionsList;
	private UnityScript.Lang.Array namesArray;
	
	public virtual void Awake ()
	{
		// Looks up components by object name, so objects named "RefMan" and "Body" must exist when
		// Awake runs.
		refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
		timelineManagerFunctionsReference = (TimelineManagerFunctions)GameObject.Find("Body").GetComponent("TimelineManagerFunctions");
		cameraFunctionsReference = (CameraFunctions)GameObject.Find("Body").GetComponent("CameraFunctions");
	}
	
	public virtual void takeShots ()
	{
		refMan.guiController().screenshotMode = true;
		timelineManagerFunctionsReference.FPS.guiText.enabled = false;
		refMan.main_VB().joystick.renderer.enabled = false;
		refMan.main_VB().wheel.guiTexture.enabled = false;
		// Five region tables, in the order abdomen, hip, pelvis, leg, foot. Each pairs by index
		// with one entry of namesArray.
		viewsArray = new UnityScript.Lang.Array(new Hashtable[] {refMan.quickviewLoader().abdomenViews, refMan.quickviewLoader().hipViews, refMan.quickviewLoader().pelvisViews, refMan.quickviewLoader().legViews, refMan.quickviewLoader().footViews});
		namesArray = new UnityScript.Lang.Array(new string[] {"screenshots/AllViews/", "screenshots/AllViews/", "screenshots/AllViews/", "screenshots/AllViews/", "screenshots/AllViews/"});
		StartCoroutine_Auto(shootViews());
	}
	
	public virtual IEnumerator shootViews ()
	{
		for (int j = 0; j < viewsArray.length; j++) {
			Hashtable views = (Hashtable)viewsArray[j];
			string imageName = (string)namesArray[j];
			QuickviewObject view;
			// Hashtable order is not defined, so views within a region are shot in no fixed order.
			// Because file names come from uID, each file still matches its view.
			IEnumerator entries = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(views);
			while (entries.MoveNext()) {
				DictionaryEntry entry = (DictionaryEntry)entries.Current;
				view = (QuickviewObject)entry.Value;
				yield return new WaitForEndOfFrame();
				timelineManagerFunctionsReference.initialized = false;
				refMan.timelineManager().initTimeline(view.timeline);
				// For example, a view with uID "12" is saved as "screenshots/AllViews/12.png".
				string imagePath = imageName + view.uID + ".png";
				// Gives the timeline two seconds to start, then polls every second until the
				// camera has stopped moving.
				yield return new WaitForSeconds(2);
				if (cameraFunctionsReference.animating == true) {
					while (cameraFunctionsReference.animating == true) {
						yield return new WaitForSeconds(1);
					}
				}
				// Waiting for the end of the frame lets the capture include the fully rendered
				// frame.
				yield return new WaitForEndOfFrame();
				Application.CaptureScreenshot(imagePath);
			}
		}
		// Shows the joystick and wheel again once every region has been captured.
		refMan.main_VB().joystick.renderer.enabled = true;
		refMan.main_VB().wheel.guiTexture.enabled = true;
	}
	
	public virtual IEnumerator shootQuizzes ()
	{
		for (int j = 0; j < quizzesList.Count; j++) {
			string imageName = (string)namesArray[0];
			Quiz view = quizzesList[j];
			yield return new WaitForEndOfFrame();
			timelineManagerFunctionsReference.initialized = false;
			refMan.timelineManager().initTimeline(view.timelineString);
			string imagePath = imageName + view.id + ".png";
			yield return new WaitForSeconds(2);
			if (cameraFunctionsReference.animating == true) {
				while (cameraFunctionsReference.animating == true) {
					yield return new WaitForSeconds(1);
				}
			}
			yield return new WaitForEndOfFrame();
			Application.CaptureScreenshot(imagePath);
		}
		refMan.main_VB().joystick.renderer.enabled = true;
		refMan.main_VB().wheel.guiTexture.enabled = true;
	}
	
	public virtual IEnumerator shootActions ()
	{
		for (int j = 0; j < actionsList.Count; j++) {
			string imageName = (string)namesArray[0];
			ActionAnimationObject view = actionsList[j];
			yield return new WaitForEndOfFrame();
			timelineManagerFunctionsReference.initialized = false;
			string theTimeline = null;
			// If the first subview has a camera position, a one-step cameraMove timeline is built
			// from it instead of using the action's own timeline.
			if (view.subviews[0].cameraPos != string.Empty && view.subviews[0].cameraPos != null) {
				theTimeline = "{0|1|cameraMove|" + view.subviews[0].cameraPos + "}";
			}
			else {
				theTimeline = view.timeline;
			}
			refMan.timelineManager().initTimeline(theTimeline);
			GameObject anatomyComponent = GameObject.Find("Body/Anatomy/component");
			// Hides the anatomy component, if present and active, before the action's animation is
			// loaded.
			if (anatomyComponent != null && anatomyComponent.active == true) {
				anatomyComponent.SetActiveRecursively(false);
			}
			refMan.animationMan().loadAnimation(view.uID);
			for (int k = 0; k < view.subviews.Count; k++) {
				refMan.animationMan().switchToSubview(k);
				// For example, uID "7" at subview 2 gives "screenshots/AllViews/7sub2.png".
				string imagePath = imageName + view.uID + "sub" + k + ".png";
				// Each subview waits four seconds, twice the delay used for views and quizzes.
				yield return new WaitForSeconds(4);
				if (cameraFunctionsReference.animating == true) {
					while (cameraFunctionsReference.animating == true) {
						yield return new WaitForSeconds(1);
					}
				}
				yield return new WaitForEndOfFrame();
				Application.CaptureScreenshot(imagePath);
			}
		}
		refMan.main_VB().joystick.renderer.enabled = true;
		refMan.main_VB().wheel.guiTexture.enabled = true;
	}
	
	public virtual void Update ()
	{
		// Key "q" starts a run only while isEnabled is true.
		if (isEnabled == true && Input.GetKeyDown("q")) {
			takeShots();
		}
	}
}
