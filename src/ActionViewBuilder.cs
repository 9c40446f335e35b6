/*
 * Provides an on-screen authoring panel that turns the inspection camera's pose and the scene's
 * visibility state into text the user can copy. OnGUI draws two mode buttons, and the chosen mode
 * decides which set of controls is drawn on each GUI pass. The action maker collects anatomy IDs
 * of faded objects in fadeList and builds a view element from the camera values and those IDs. The
 * quickview maker walks the object named "component" recursively, appending hidden and transparent
 * entries to timelineStr, then wraps the result in a qv element. Start must run before OnGUI,
 * since OnGUI reads refMan.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;

[System.Serializable()]
public class ActionViewBuilder : MonoBehaviour {

	public List<string> fadeList;

	public string actionIDString;

	public string resultString;

	public string qvRegion;
	public string qvSubregion;
	public string qvName;

	public string qvOutput;

	public string timelineStr;

	public ReferenceManager refMan;

	/// <summary>
	/// Start sets this to empty, so neither control set is drawn until a mode button is pressed; it
	/// is compared by value against MODE_A and MODE_B.
	/// </summary>
	public string useMode;
	public string MODE_A = "ANATOMY";
	public string MODE_B = "ACTIONS";

	// Use this for initialization
	public void  Start (){
		useMode = "";

		refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");

		fadeList = new List<string>();

		actionIDString = "";

		resultString = "";

		qvRegion = "";
		qvSubregion = "";
		qvName = "";

		qvOutput = "";

		timelineStr = "";

	}

	// Update is called once per frame
	public void  Update (){
	}

	public void  OnGUI (){
		GUI.Box(new Rect(0,50,128,659),"");
		GUI.Box(new Rect(896,50,128,659),"");

		// The group's top edge follows standardHeight, and every control drawn inside uses
		// coordinates relative to this 350x350 area.
		GUI.BeginGroup(new Rect(120,refMan.guiController().standardHeight - 375,350,350));

		if(GUI.Button(new Rect(5,5, 120, 30),"Anatomy\nQuickviews")){
			useMode = MODE_A;
		}

		if(GUI.Button(new Rect(130, 5, 120, 30),"Animation\nAction Views")){
			useMode = MODE_B;
		}

		if(useMode == MODE_A){
			drawQuickviewMakerControls();
		}else if(useMode == MODE_B){
			drawActionMakerControls();
		}

		GUI.EndGroup();

	}

	public void  drawActionMakerControls (){
		actionIDString = GUI.TextField(new Rect(5,35, 190, 30),actionIDString);

		if(GUI.Button(new Rect(200,35, 100, 30),"LOAD ACTION")){
			// The typed ID and a flag are only stored in PlayerPrefs here. The output and fade
			// list are cleared so the next view starts fresh.
			PlayerPrefs.SetInt("_choseQV",1);
			PlayerPrefs.SetString("_chosenQVID", actionIDString);
			resultString = "";
			fadeList = new List<string>();
		}

		if(GUI.Button(new Rect(5,75, 100, 30),"ADD FADE")){
			refMan.guiFunctions().showSelectedObjects();
			refMan.guiFunctions().transparentSelectedObjects();
			// Each press appends the last selected object's ID, so pressing twice on one object
			// stores it twice, and Remove below deletes only the first match.
			fadeList.Add(refMan.utilityFunctions().getAnatomyID(refMan.selectionFunctions().lastSelectedObject));
		}

		if(GUI.Button(new Rect(120,75, 120, 30),"REMOVE FADE")){
			refMan.guiFunctions().solidSelectedObjects();
			fadeList.Remove(refMan.utilityFunctions().getAnatomyID(refMan.selectionFunctions().lastSelectedObject));
		}

		for(var i = 0; i < fadeList.Count; i++){
			// Boxes sit 75 px apart in one row with no wrapping, so entries beyond the group's
			// width are clipped.
			GUI.Box(new Rect(i * 75,110, 75, 30),fadeList[i]);
		}

		if(GUI.Button(new Rect(5,180, 120, 30),"GET OUTPUT")){
			// Six pipe-separated values: pivot x, y and z, then the camera's x, y and distance.
			string camTxt = "" + refMan.objectInspectionCamera().pivotPosition.x + "|" + refMan.objectInspectionCamera().pivotPosition.y + "|" + refMan.objectInspectionCamera().pivotPosition.z + "|" + refMan.objectInspectionCamera().x +"|"  + refMan.objectInspectionCamera().y + "|" + refMan.objectInspectionCamera().distance;

			string fadeTxt = "";
			for(var i = 0; i < fadeList.Count; i++){

				fadeTxt += fadeList[i];
				// The separator goes only between entries, so ["a","b"] gives "a|b" and an empty
				// list gives "".
				if(i + 1 < fadeList.Count){
					fadeTxt += "|";
				}

			}

			resultString = "<view camera=\"" + camTxt + "\" fades=\"" + fadeTxt + "\"/>";
		}

		if(GUI.Button(new Rect(130,180, 120, 30),"CAMERA ONLY")){
			string camTxt2 = "" + refMan.objectInspectionCamera().pivotPosition.x + "|" + refMan.objectInspectionCamera().pivotPosition.y + "|" + refMan.objectInspectionCamera().pivotPosition.z + "|" + refMan.objectInspectionCamera().x +"|"  + refMan.objectInspectionCamera().y + "|" + refMan.objectInspectionCamera().distance;
			resultString = camTxt2;

		}

		// Showing the result in an editable field lets the user select and copy it. Any edits
		// persist until a button overwrites resultString.
		resultString = GUI.TextField(new Rect(5,220, 290, 30),resultString);

		if(GUI.Button(new Rect(5,255, 50, 30),"SUB 1")){
			refMan.animationMan().switchToSubview(0);
		}
		if(GUI.Button(new Rect(60,255, 50, 30),"SUB 2")){
			refMan.animationMan().switchToSubview(1);
		}
		if(GUI.Button(new Rect(115,255, 50, 30),"SUB 3")){
			refMan.animationMan().switchToSubview(2);
		}
		if(GUI.Button(new Rect(175,255, 50, 30),"SUB 4")){
			refMan.animationMan().switchToSubview(3);
		}

	}

	public void  drawQuickviewMakerControls (){
		GUI.Box(new Rect(195,35, 100, 30),"Region");

		qvRegion = GUI.TextField(new Rect(5,35, 190, 30),qvRegion);


		GUI.Box(new Rect(195,70, 100, 30),"Subregion");

		qvSubregion = GUI.TextField(new Rect(5,70, 190, 30),qvSubregion);


		GUI.Box(new Rect(195,105, 100, 30),"View Name");

		qvName = GUI.TextField(new Rect(5,105, 190, 30),qvName);

		if(GUI.Button(new Rect(5,140, 100, 30),"Output XML")){
			timelineStr = "";


			timelineStr += "{0|1|cameraMove|" + refMan.objectInspectionCamera().pivotPosition.x + "|" + refMan.objectInspectionCamera().pivotPosition.y + "|" + refMan.objectInspectionCamera().pivotPosition.z + "|" + refMan.objectInspectionCamera().x +"|"  + refMan.objectInspectionCamera().y + "|" + refMan.objectInspectionCamera().distance + "}";

			GameObject compobj = GameObject.Find("component");

			if(compobj != null){
				checkObjectVisibility(compobj);
			}

			// Only spaces are stripped, so a field of "  " counts as blank and falls back to the
			// last loaded quickview's value.
			if(qvRegion.Replace(" ","") == ""){

				qvRegion = refMan.quickviewLoader().lastQuickviewsObject.region;
			}

			if(qvSubregion.Replace(" ","") == ""){
				qvSubregion = refMan.quickviewLoader().lastQuickviewsObject.subregion;
			}

			if(qvName.Replace(" ","") == ""){
				qvName = refMan.quickviewLoader().lastQuickviewsObject.name;
			}



			refMan.pinManager().getAnatomyWithPinsOn();

			// Region, name and subregion are escaped; the id and timelineStr are inserted as they
			// are.
			qvOutput = "<qv region=\"" + SecurityElement.Escape(qvRegion)  + "\" name=\"" + SecurityElement.Escape(qvName) + "\" subregion=\"" + SecurityElement.Escape(qvSubregion) + "\" id=\"" + refMan.quickviewLoader().lastQuickviewsObject.uID + "\">" + timelineStr + "</qv>";
		}
		qvOutput = GUI.TextField(new Rect(5,175, 300, 30),qvOutput);
	}

	public void  checkObjectVisibility (GameObject gm){
		// Any object whose name contains "Pin" is skipped together with its whole subtree.
		if(gm.name.IndexOf("Pin") != - 1){
			return;
		}

		// Order matters. A fully hidden group yields one disableRender entry for the parent rather
		// than one per child. Recursion into children happens only when no check matches.
		if(checkGroupVisibility(gm)){

			timelineStr += "{0||disableRender|" + gm.name + "}";

		}else if(checkObjectTransparency(gm)){

			timelineStr += "{0||transparent|" + gm.name + "}";


		}else if(gm.renderer != null && !gm.renderer.enabled){

			timelineStr += "{0||disableRender|" + gm.name + "}";

		}else{
			foreach (Transform child in gm.transform) {
				checkObjectVisibility(child.gameObject);
			}
		}

	}

	/// <summary>
	/// A disabled renderer counts as hidden. An object without a renderer counts as hidden only if
	/// every child does, so an empty object with no renderer and no children returns true.
	/// </summary>
	public bool  checkGroupVisibility (GameObject gm){
		bool checkBool = true;

		if(gm.renderer != null && gm.renderer.enabled == true){
			checkBool = false;
			return checkBool;
		}else if(gm.renderer == null){

			foreach (Transform child in gm.transform) {

				if(!checkGroupVisibility(child.gameObject)){
					checkBool = false;
				}
			}

		}


		return checkBool;
	}

	/// <summary>
	/// Tagged or renderer-less objects pass only if all their children pass, while any untagged
	/// object with a renderer fails at once. A childless renderer-less object therefore returns
	/// true.
	/// </summary>
	public bool  checkObjectTransparency (GameObject gm){

		bool checkBool = true;

		if(gm.tag == "transObject" || gm.renderer == null){

			foreach (Transform child in gm.transform) {
				if(!checkObjectTransparency(child.gameObject)){

					checkBool = false;
				}
			}

		}else{

			return false;
		}


		return checkBool;
	}

}
