/*
 * Plays the hosting page: "send <object> <method> <arg>" delivers a message, and the viewer's
 * replies show up as "page call: name(args)" lines in the text Viewer.Do returns. Started gives
 * each test a fresh viewer after 105 steps, and through ReferenceManager the tests reach the
 * selection and camera scripts to check state directly. Parts are addressed either by their
 * transform's instance ID or by the number after "~" in their name. Messages that ignore their
 * argument still get a placeholder "x".
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The hosting page's messages (SendMessage) and the replies it hears (ExternalCall), from the start.</summary>
public class PageTests
{
	/// <summary>
	/// Full scene names. The digits after "~" are what selectObjectByAnatomyID takes; 1000443 picks
	/// the triceps lateral head.
	/// </summary>
	const string BicepsLongR = "Biceps brachii, long head, R#~100052";
	const string BicepsShortR = "Biceps brachii, short head, R#~100054";
	const string TricepsLateralR = "Triceps (triceps brachii), lateral head, R#~1000443";

	static ReferenceManager Started()
	{
		Viewer.Start();
		Viewer.Do("step 105");
		return (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
	}

	/// <summary>
	/// Instance IDs are assigned per run, so the ID is looked up from the live scene each time
	/// rather than hard-coded.
	/// </summary>
	static string Id(string name) { return GameObject.Find(name).transform.GetInstanceID().ToString(); }

	static Renderer Part(string name) { return GameObject.Find(name).renderer; }

	[Fact]
	public void PageSelectsAndDeselectsPartsByIdAndAnatomyId()
	{
		SelectionFunctions selection = Started().selectionFunctions();
		Assert.Contains("SelectObjByID: " + Id(BicepsLongR), Viewer.Do("send Body selectObjectByID " + Id(BicepsLongR)));
		Assert.Equal(BicepsLongR, selection.lastSelectedObject.name);
		Viewer.Do("send Body selectObjectByAnatomyID 1000443");
		Assert.Equal(TricepsLateralR, selection.lastSelectedObject.name);
		Viewer.Do("send Body deselectObjectByID " + Id(TricepsLateralR));
		// selectedObjects is enumerated through Cast<object> so the assertion can search it.
		Assert.DoesNotContain(GameObject.Find(TricepsLateralR), selection.selectedObjects.Cast<object>());
		Viewer.Do("send Body selectObjectByID " + Id(BicepsLongR), "send Body deselectAll x");
		Assert.Equal(0, selection.selectedObjects.length);
		Assert.Null(selection.lastSelectedObject);
	}

	[Fact]
	public void UnknownIdsFromThePageChangeNothing()
	{
		SelectionFunctions selection = Started().selectionFunctions();
		Viewer.Do("send Body selectObjectByAnatomyID 100052");
		// ID 1 names no transform, 999999 no part and "nothing" no view. The run must not throw,
		// and the earlier selection must survive.
		string run = Viewer.Do("send Body selectObjectByID 1", "send Body selectObjectByAnatomyID 999999",
			"send Body loadViewWithID nothing", "send Body deselectObjectByID 1");
		Assert.DoesNotContain("Exception", run);
		Assert.Contains("nothing was chosen", run);
		Assert.Equal(BicepsLongR, selection.lastSelectedObject.name);
	}

	[Fact]
	public void PageHidesFadesAndShowsTheOthers()
	{
		Started();
		Viewer.Do("send Body selectObjectByAnatomyID 100052");
		// The reply carries "placeholder" as its argument. Visibility is read from
		// renderer.enabled.
		Assert.Contains("page call: unityHideOthers(placeholder)", Viewer.Do("send Body hideOthers x"));
		Assert.True(Part(BicepsLongR).enabled);
		// the other head of the biceps is in the same exception list, so it stays with it
		Assert.True(Part(BicepsShortR).enabled);
		Assert.False(Part(TricepsLateralR).enabled);

		Viewer.Do("send Body showAll x");
		Assert.True(Part(TricepsLateralR).enabled);
		Viewer.Do("send Body transparentOthers x");
		// Fading is marked by the "transObject" tag. showAllActive must restore "solidObject" and
		// full alpha.
		Assert.Equal("transObject", Part(TricepsLateralR).tag);
		Assert.Equal("solidObject", Part(BicepsShortR).tag);
		Viewer.Do("send Body showAllActive x");
		Assert.Equal("solidObject", Part(TricepsLateralR).tag);
		Assert.Equal(1f, Part(TricepsLateralR).material.color.a);
	}

	[Fact]
	public void PageRunsViewsAndMovesAndResetsTheCamera()
	{
		ReferenceManager refMan = Started();
		ObjectInspectionCamera camera = refMan.objectInspectionCamera();
		// The head_facial view hides the sternocleidomastoid and sets the camera distance to 3.5.
		Assert.Contains("head_facial was chosen", Viewer.Do("send Body loadViewWithID head_facial", "step 60"));
		Assert.False(Part("Sternocleidomastoid, R#~1000391").enabled);
		Assert.Equal(3.5f, camera.distance, 2);

		// Seven comma-separated values. After 40 steps the distance equals 20, the sixth of them.
		Viewer.Do("send Body cameraMove 0,1,0,30,10,20,0.5", "step 40");
		Assert.Equal(20f, camera.distance, 2);
		// resetView tells the page auto camera is off and returns to the view's own distance.
		Assert.Contains("page call: unitySetAutoCamera(False)", Viewer.Do("send Body resetView x", "step 60"));
		Assert.Equal(3.5f, camera.distance, 2);

		// resetAll also clears the selection and shows the whole view again
		Viewer.Do("send Body selectObjectByAnatomyID 1000298", "send Body hideOthers x", "send Body resetAll x", "step 60");
		Assert.Equal(0, refMan.selectionFunctions().selectedObjects.length);
		Assert.True(Part("Orbicularis oculi, R#~1000297").enabled);
		Assert.False(Part("Sternocleidomastoid, R#~1000391").enabled);
	}

	[Fact]
	public void PageShowsFadesHidesAndZoomsAGroupById()
	{
		ReferenceManager refMan = Started();
		Viewer.Do("send Body loadViewWithID head_facial", "step 60");
		// The neck group is a dummy. Show, fade, zoom and hide sent to its ID act on its child
		// muscle.
		string neck = Id("Neck#dummy~1000283");
		Viewer.Do("send Body showObjectByID " + neck);
		Assert.True(Part("Sternocleidomastoid, R#~1000391").enabled);
		Viewer.Do("send Body transparentObjectByID " + neck);
		Assert.Equal("transObject", Part("Sternocleidomastoid, R#~1000391").tag);
		Viewer.Do("send Body zoomObjectByID " + neck, "step 60");
		// Precision 1 compares to one decimal place: the zoom centres the pivot at the muscle's
		// height.
		Assert.Equal(GameObject.Find("Sternocleidomastoid, R#~1000391").transform.position.y, refMan.objectInspectionCamera().pivotPosition.y, 1);
		Viewer.Do("send Body hideObjectByID " + neck);
		Assert.False(Part("Sternocleidomastoid, R#~1000391").enabled);
	}

	[Fact]
	public void PageSavesTheCurrentViewAndHearsItsTimeline()
	{
		Started();
		Viewer.Do("send Body loadViewWithID head_facial", "step 60");
		// The reply lists the view's timeline entries in braces, including the neck group it
		// disables.
		string reply = Viewer.Do("send Body makeNewView \"My face\"");
		Assert.Contains("page call: quickviewResponse({0|1|cameraMove|", reply);
		Assert.Contains("{0||disableRender|Neck#dummy~1000283}", reply);
		// The new view is stored in the last slot: a count of "3" means key "_customViewNumber2".
		Assert.StartsWith("My face$", PlayerPrefs.GetString("_customViewNumber" + (int.Parse(PlayerPrefs.GetString("_numberCustomViews")) - 1)));
	}

	[Fact]
	public void PageReadsTheModelTreeInChunks()
	{
		Started();
		// One chunk call returns tree XML keyed by instance IDs, then reports load state 4 for the
		// Anatomy root.
		string reply = Viewer.Do("send Body chunkXMLCallback x");
		Assert.Contains("page call: unityAppendXML(", reply);
		Assert.Contains("<g id=\"" + Id("Deltoid, R#dummy~100088") + "\">Deltoid, R#dummy~100088", reply);
		Assert.Contains("page call: unitySetLoadState(" + Id("Anatomy") + ",4)", reply);
	}

	[Fact]
	public void StartPresentationReloadsTheViewerWhole()
	{
		Started();
		// Only the argument "jsReady" triggers a reload; any other leaves the scene as it is.
		Assert.DoesNotContain("LOADED", Viewer.Do("send Dispatcher startPresentation other", "step 5"));
		string reload = Viewer.Do("send Dispatcher startPresentation jsReady", "step 110");
		Assert.Contains("LOADED: 1", reload);
		Assert.DoesNotContain("Exception", reload);
		// A whole reload must leave exactly one copy of the scene, not a second one beside the
		// old.
		Assert.Single(Object.FindObjectsOfType(typeof(XMLFunctions)));
		Assert.Single(Object.FindObjectsOfType(typeof(Renderer)).Cast<Renderer>(), r => r.gameObject.name == BicepsLongR);
		Assert.Contains("[StudyMuscles]", Viewer.Screen());
		Viewer.Do("send Body selectObjectByAnatomyID 100052");
		Assert.Equal(BicepsLongR, ((SelectionFunctions)GameObject.Find("Body").GetComponent("SelectionFunctions")).lastSelectedObject.name);
	}

	[Fact]
	public void PrepareToDieRemovesTheSceneAndRepliesOnce()
	{
		Started();
		// Two requests must produce exactly one unityReadyToDie reply, and every top-level object
		// must be gone.
		string run = Viewer.Do("send Body prepareToDie x", "send Body prepareToDie x", "step 5");
		Assert.Single(run.Split('\n'), line => line == "page call: unityReadyToDie(placeholder)");
		foreach (string name in new[] { "Body", "Anatomy", "Saved Views", "GUI", "Main Camera", "GUI Camera" })
			Assert.Null(GameObject.Find(name));
		// Once Body is destroyed, further messages only report the missing target, and stepping
		// prints nothing.
		Assert.Equal("no object: Body", Viewer.Do("send Body prepareToDie x"));
		Assert.Empty(Viewer.Do("step 5"));
	}
}
