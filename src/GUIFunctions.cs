/*
 * Switches scene meshes between hidden, semi-transparent and solid, either for the current
 * selection or for everything else, and records each change in the timeline manager's
 * visibilityHash under the Transform instance ID. In this class the codes are 0 with solid, 1 with
 * transparent and 2 with disabled renderers. Awake must run first: every other method reads the
 * sibling components and the ReferenceManager it caches. Changes to a selected object spread to
 * exception groups (its parent) and exception lists (all partners), and the reset methods re-run
 * the camera keyframe for the current seek time. The class also drags the inspection pivot and
 * raycast-tests the joystick and wheel GUI controls, leaving press flags and start positions in
 * public fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GUIFunctions : MonoBehaviour{
	/// <summary>
	/// Filled in Awake; refMan's accessors (xmlFunctions(), main_VB(), animationMan() and others)
	/// are used alongside the direct references below, so both must be available when these methods
	/// run.
	/// </summary>
	private ReferenceManager refMan;
	private Main_VB mainScriptReference;
	private XMLFunctions xmlFunctionsReference;
	private SelectionFunctions selectionFunctionsReference;
	private ObjectInspectionCamera objectInspectionScript;
	private VisibilityFunctions visibilityFunctionsReference;
	private CameraFunctions cameraFunctionsReference;
	private UtilityFunctions utilityFunctionsReference;
	private KeyboardMouseFunctions keyboardMouseFunctionsReference;
	private TimelineManagerFunctions timelineManagerFunctionsReference;
	
	/// <summary>
	/// Set by joystickCheck and wheelCheck: true only after a raycast hit on the named control,
	/// false after a hit on anything else or a miss.
	/// </summary>
	public bool joystickClicked= false;
	public bool wheelClicked= false;
	
	/// <summary>
	/// Mouse screen position at the moment the joystick or wheel was pressed, for use as a drag
	/// origin.
	/// </summary>
	public Vector3 initJoystickClick= Vector3.zero;
	public Vector3 initWheelClick= Vector3.zero;
	public float initWheelDegrees= 0;
	
	/// <summary>
	/// "Main Camera" and "RefMan" must exist under these exact names, because the results of Find
	/// are dereferenced at once. The string GetComponent calls return null through "as" when a
	/// component is absent, so the scripts named here must sit on this same GameObject.
	/// </summary>
	public void Awake(){
		GameObject camObj= GameObject.Find("Main Camera");
		
		refMan= GameObject.Find("RefMan").GetComponent("ReferenceManager") as ReferenceManager;
		
		mainScriptReference= GetComponent("Main_VB") as Main_VB;
		xmlFunctionsReference= GetComponent("XMLFunctions") as XMLFunctions;
		selectionFunctionsReference= GetComponent("SelectionFunctions") as SelectionFunctions;
		objectInspectionScript= camObj.GetComponent("ObjectInspectionCamera") as ObjectInspectionCamera;
		visibilityFunctionsReference= GetComponent("VisibilityFunctions") as VisibilityFunctions;
		cameraFunctionsReference= GetComponent("CameraFunctions") as CameraFunctions;
		utilityFunctionsReference= GetComponent("UtilityFunctions") as UtilityFunctions;
		keyboardMouseFunctionsReference= GetComponent("KeyboardMouseFunctions") as KeyboardMouseFunctions;
		timelineManagerFunctionsReference= GetComponent("TimelineManagerFunctions") as TimelineManagerFunctions;
		
	}
	
	/// <summary>
	/// With a selection, renderers still at their original colour turn transparent and those whose
	/// colour has changed are restored to solid; the selection's exception partners are then shown.
	/// With no selection, every renderer turns transparent.
	/// </summary>
	public void transparentOthers(string inValue){
		GameObject obj= null;
		GameObject exceptionObject= null;
		
		if(selectionFunctionsReference.selectedObjects.length >0){
			for(int rendIndex= 0; rendIndex <mainScriptReference.allRenderers.Length; rendIndex++){
				Renderer rend= mainScriptReference.allRenderers[rendIndex] as Renderer;
				//determine if the object is originally transparent
				Color tempColor;
				tempColor= rend.material.GetColor("_OrigColor");
				tempColor.a= rend.material.color.a;
				
				if(rend.material.color ==tempColor){
					// Disabled renderers are skipped, keeping both their shaders and their
					// visibilityHash entry unchanged.
					if(rend.enabled){
						timelineManagerFunctionsReference.visibilityHash[rend.gameObject.transform.GetInstanceID()]= 1;
						
						//set the material to transparent shader
						for(int index=0; index< rend.materials.Length; index++){
							rend.materials[index].shader= mainScriptReference.transSecretShader;
							Color transColor= rend.materials[index].color;
							transColor.a= mainScriptReference.transLevel;
							rend.materials[index].color= transColor;
						}
						rend.transform.tag= "transObject";
					}
				}else{
					// A renderer whose RGB has moved away from _OrigColor is enabled and made
					// opaque: its shader is looked up in shaderHash by material name and its alpha
					// set to 1.
					rend.enabled= true;
					for(int matIndex=0; matIndex< rend.materials.Length; matIndex++){
						rend.materials[matIndex].shader= (Shader)xmlFunctionsReference.shaderHash[rend.materials[matIndex].name];
						Color solidColor= rend.materials[matIndex].color;
						solidColor.a= 1;
						rend.materials[matIndex].color= solidColor;
					}
					timelineManagerFunctionsReference.visibilityHash[rend.gameObject.transform.GetInstanceID()]= 0;	//use this value if shaders were not already set to transparent.
					rend.transform.tag= "solidObject";
				}
				
			}
			
			// Selection entries may be GameObjects or Transforms; a failed GameObject cast yields
			// null, which routes to the Transform branch.
			for(int selectedIndex=0; selectedIndex< selectionFunctionsReference.selectedObjects.length; selectedIndex++){
				obj= selectionFunctionsReference.selectedObjects[selectedIndex] as GameObject;
				if(obj ==null)obj= (selectionFunctionsReference.selectedObjects[selectedIndex] as Transform).gameObject;	//selectParent keeps Transforms
				
				// Case A: if the selected object's parent is a group root, the root itself is
				// shown by its instance ID passed as a string.
				for(int groupIndex=0; groupIndex<mainScriptReference.exceptionObjectGroups.Count; groupIndex++){	//Exception Case A
					exceptionObject= mainScriptReference.exceptionObjectGroups[groupIndex];
					if(obj.transform.parent ==exceptionObject.transform)visibilityFunctionsReference.showObjectByID(""+exceptionObject.transform.GetInstanceID());
				}
				ExceptionList exceptionObjList;
				// Case B: when the selected object is any member of an exception list, every
				// member of that list is shown, the selected object included. A list holding it
				// twice shows the partners twice.
				for(int listIndex=0; listIndex<mainScriptReference.exceptionObjectLists.Count; listIndex++){	//Exception Case B
					exceptionObjList= mainScriptReference.exceptionObjectLists[listIndex];
					for(int memberIndex=0; memberIndex<exceptionObjList.exceptions.Count;memberIndex++){
						if(obj.transform ==exceptionObjList.exceptions[memberIndex].transform){
							for(int partnerIndex=0; partnerIndex< exceptionObjList.exceptions.Count;partnerIndex++){
								visibilityFunctionsReference.showObjectByID(""+exceptionObjList.exceptions[partnerIndex].transform.GetInstanceID());
							}
						}
					}
				}
			}
		}else{
			// No selection: every renderer is marked 1 and given the transparent shader, whatever
			// its colour or enabled state. Renderers that were disabled stay disabled.
			for(int rendIndex= 0; rendIndex <mainScriptReference.allRenderers.Length; rendIndex++){
				Renderer rend= mainScriptReference.allRenderers[rendIndex] as Renderer;
				timelineManagerFunctionsReference.visibilityHash[rend.gameObject.transform.GetInstanceID()]= 1;
				
				//set the material to transparent shader
				for(int index=0; index< rend.materials.Length; index++){
					rend.materials[index].shader= mainScriptReference.transSecretShader;
					Color transColor= rend.materials[index].color;
					transColor.a= mainScriptReference.transLevel;
					rend.materials[index].color= transColor;
				}
				rend.transform.tag= "transObject";
			}
		}
	}
	
	/// <summary>
	/// Hides everything outside the selection, then brings back the selection's exception partners
	/// and reapplies stored transparency to selected objects. With an empty selection the method
	/// does nothing.
	/// </summary>
	public void hideOthers(string inValue){
		GameObject obj= null;
		GameObject exceptionObject= null;
		
		if(selectionFunctionsReference.selectedObjects.length >0){
			for(int rendIndex= 0; rendIndex <mainScriptReference.allRenderers.Length; rendIndex++){	//set all meshes to not visible
				Renderer rend= mainScriptReference.allRenderers[rendIndex] as Renderer;
				//determine if the object is originally transparent
				Color tempColor;
				tempColor= rend.material.GetColor("_OrigColor");
				tempColor.a= rend.material.color.a;
				
				// Same original-colour test as in transparentOthers. Code 2 is written only if the
				// renderer was enabled beforehand, so a renderer that was already hidden keeps its
				// earlier code.
				if(rend.material.color ==tempColor){
					if(rend.enabled)timelineManagerFunctionsReference.visibilityHash[rend.gameObject.transform.GetInstanceID()]=2;
					rend.enabled= false;
					rend.transform.tag= "solidObject";
				}else{
					rend.enabled= true;
					for(int matIndex=0; matIndex< rend.materials.Length; matIndex++){
						rend.materials[matIndex].shader= (Shader)xmlFunctionsReference.shaderHash[rend.materials[matIndex].name];
						Color solidColor= rend.materials[matIndex].color;
						solidColor.a= 1;
						rend.materials[matIndex].color= solidColor;
					}
					timelineManagerFunctionsReference.visibilityHash[rend.gameObject.transform.GetInstanceID()]= 0;	//use this value if shaders were not already set to transparent.
					rend.transform.tag= "solidObject";
				}
				
			}
			
			// Application.ExternalCall invokes the named JavaScript function in the hosting web
			// page. Here it fires after hiding but before the exception partners are shown.
			Application.ExternalCall("unityHideOthers","placeholder");
			
			for(int selectedIndex=0; selectedIndex< selectionFunctionsReference.selectedObjects.length; selectedIndex++){
				obj= selectionFunctionsReference.selectedObjects[selectedIndex] as GameObject;
				if(obj ==null)obj= (selectionFunctionsReference.selectedObjects[selectedIndex] as Transform).gameObject;	//selectParent keeps Transforms
				
				for(int groupIndex=0; groupIndex<mainScriptReference.exceptionObjectGroups.Count; groupIndex++){	//Exception Case A
					exceptionObject= mainScriptReference.exceptionObjectGroups[groupIndex];
					if(obj.transform.parent ==exceptionObject.transform)visibilityFunctionsReference.showObjectByID(""+exceptionObject.transform.GetInstanceID());
				}
				ExceptionList exceptionObjList;
				for(int listIndex=0; listIndex<mainScriptReference.exceptionObjectLists.Count; listIndex++){	//Exception Case B
					exceptionObjList= mainScriptReference.exceptionObjectLists[listIndex];
					for(int memberIndex=0; memberIndex<exceptionObjList.exceptions.Count;memberIndex++){
						if(obj.transform ==exceptionObjList.exceptions[memberIndex].transform){
							for(int partnerIndex=0; partnerIndex< exceptionObjList.exceptions.Count;partnerIndex++){
								visibilityFunctionsReference.showObjectByID(""+exceptionObjList.exceptions[partnerIndex].transform.GetInstanceID());
							}
						}
					}
				}
				
				// transparentHash maps instance IDs to materials. A Hashtable lookup of a missing
				// key returns null, so only selected objects registered there get the transparent
				// shader and transLevel alpha back.
				if((refMan.xmlFunctions().transparentHash[obj.transform.GetInstanceID()] as Material) !=null){
					(refMan.xmlFunctions().transparentHash[obj.transform.GetInstanceID()] as Material).shader= refMan.main_VB().transSecretShader;
					Color transColor= (refMan.xmlFunctions().transparentHash[obj.transform.GetInstanceID()] as Material).color;
					transColor.a= refMan.main_VB().transLevel;
					(refMan.xmlFunctions().transparentHash[obj.transform.GetInstanceID()] as Material).color= transColor;
				}
			}
		}
	}
	
	/// <summary>
	/// Restores the initially visible state: shows objects from gamObjHash, resets materials listed
	/// in transparentHash to transparent, then re-hides objects disabled at the last executed
	/// timeline frame.
	/// </summary>
	public void showAllActive(string inValue){
		GameObject obj= null;
		GameObject exceptionObject= null;
		
		foreach(DictionaryEntry hashEntry in refMan.xmlFunctions().gamObjHash){	//Show all initially visible
			// Any object whose name contains "Pin" (IndexOf returns -1 when absent) is skipped and
			// keeps its current visibility.
			if((hashEntry.Value as GameObject).name.IndexOf("Pin") <0){
				refMan.visibilityFunctions().showObject(hashEntry.Value as GameObject);
				timelineManagerFunctionsReference.visibilityHash[(hashEntry.Value as GameObject).transform.GetInstanceID()]= 0;
			}
		}

		// Objects that start transparent are reset to the transparent shader and then dropped from
		// visibilityHash, so they end with no entry instead of code 0.
		foreach(DictionaryEntry hashEntry in refMan.xmlFunctions().transparentHash){	//Restore transparent shaders to initial state
			(refMan.xmlFunctions().transparentHash[hashEntry.Key] as Material).shader= refMan.main_VB().transSecretShader;
			Color newColor= (refMan.xmlFunctions().transparentHash[hashEntry.Key] as Material).color;
			newColor.a= refMan.main_VB().transLevel;
			(refMan.xmlFunctions().transparentHash[hashEntry.Key] as Material).color= newColor;
			timelineManagerFunctionsReference.visibilityHash.Remove(hashEntry.Key);
		}

		// The frame index must lie inside disabledObjects. Example: with 5 frames,
		// lastExecutedFrame 4 is used and 5 is skipped.
		if(timelineManagerFunctionsReference.disabledObjects.length >timelineManagerFunctionsReference.lastExecutedFrame){

			Hashtable frameHashtable= timelineManagerFunctionsReference.disabledObjects[timelineManagerFunctionsReference.lastExecutedFrame] as Hashtable;	//Set disabled objects to invisible.
			// Keys in the frame table are unboxed to int. Each listed object is hidden and its
			// visibilityHash entry removed.
			foreach(int disabledID in frameHashtable.Keys){
				visibilityFunctionsReference.hideObjectByID(""+disabledID);	//hide objects with disable commands
				timelineManagerFunctionsReference.visibilityHash.Remove(disabledID);
			}
		}
	}

	/// <summary>
	/// Makes every renderer enabled and opaque and sets its emission from its colour, then restores
	/// the initially transparent materials. Unless inValue is "initTimeline", it also hides the
	/// objects disabled at the last executed frame.
	/// </summary>
	public void showAll(string inValue){
		for(int rendIndex= 0; rendIndex <mainScriptReference.allRenderers.Length; rendIndex++){
			Renderer rend= mainScriptReference.allRenderers[rendIndex] as Renderer;
			rend.enabled= true;
			for(int index=0; index< rend.materials.Length; index++){
				// The shader comes from shaderHash by material name, the same lookup used by the
				// solid branches above.
				rend.materials[index].shader= (Shader)xmlFunctionsReference.shaderHash[rend.materials[index].name];
				Color solidColor= rend.materials[index].color;
				solidColor.a= 1;
				rend.materials[index].color= solidColor;
				
				//New highlight restoration
				if(refMan.animationMan().animationModeIsOn()){
					// Emission is set to the highlight value only when the material's RGB exactly
					// equals the selection highlight colour; alpha is ignored. Example: highlight
					// (1,1,0) with material (1,1,0,1) gets emissiveHighlightColor, while
					// (1,0.9,0,1) gets emissiveOffColor.
					if(refMan.selectionFunctions().highlightColor.r !=rend.materials[index].color.r || refMan.selectionFunctions().highlightColor.g !=rend.materials[index].color.g || refMan.selectionFunctions().highlightColor.b !=rend.materials[index].color.b){
						rend.materials[index].SetColor("_Emission",refMan.selectionFunctions().emissiveOffColor);
					}else{
						rend.materials[index].SetColor("_Emission",refMan.selectionFunctions().emissiveHighlightColor);
					}
				}else{
					if(refMan.selectionFunctions().highlightColor.r !=rend.materials[index].color.r || refMan.selectionFunctions().highlightColor.g !=rend.materials[index].color.g || refMan.selectionFunctions().highlightColor.b !=rend.materials[index].color.b){
						rend.materials[index].SetColor("_Emission",refMan.selectionFunctions().emissiveOffColor);
					}else{
						rend.materials[index].SetColor("_Emission",refMan.selectionFunctions().emissiveHighlightColor);
					}
				}
			}
			// Every renderer is first marked 0. The transparentHash loop below then removes the
			// entries for objects that start transparent.
			timelineManagerFunctionsReference.visibilityHash[rend.gameObject.transform.GetInstanceID()]= 0;	//use this value if shaders were not already set to transparent.
			rend.transform.tag= "solidObject";
		}

		foreach(DictionaryEntry hashEntry in refMan.xmlFunctions().transparentHash){	//Restore transparent shaders to initial state
			(refMan.xmlFunctions().transparentHash[hashEntry.Key] as Material).shader= refMan.main_VB().transSecretShader;
			Color newColor= (refMan.xmlFunctions().transparentHash[hashEntry.Key] as Material).color;
			newColor.a= refMan.main_VB().transLevel;
			(refMan.xmlFunctions().transparentHash[hashEntry.Key] as Material).color= newColor;
			timelineManagerFunctionsReference.visibilityHash.Remove(hashEntry.Key);
		}
		
		// resetView and resetAll pass "initTimeline" during timeline setup, and in that case the
		// disabled-object pass is skipped.
		if(inValue !="initTimeline" && timelineManagerFunctionsReference.disabledObjects.length >timelineManagerFunctionsReference.lastExecutedFrame){
			Hashtable frameHashtable= timelineManagerFunctionsReference.disabledObjects[timelineManagerFunctionsReference.lastExecutedFrame] as Hashtable;	//Set disabled objects to invisible.
			foreach(int disabledID in frameHashtable.Keys){
				visibilityFunctionsReference.hideObjectByID(""+disabledID);	//hide objects with disable commands
				timelineManagerFunctionsReference.visibilityHash.Remove(disabledID);
			}
		}
	}
	
	/// <summary>
	/// Order matters: the camera is reset, then the selection is cleared, then visibility is
	/// restored. Only after that is the timeline seek coroutine started.
	/// </summary>
	public void resetAll(string inValue){
		resetView(inValue);
		selectionFunctionsReference.deselectAll("placeholder");
		
		// The previous selection table is discarded and a fresh empty Hashtable stored, so nothing
		// from the old selection survives.
		timelineManagerFunctionsReference.selectionHash= null;
		timelineManagerFunctionsReference.selectionHash= new Hashtable();
		
		showAll(inValue);
		// The coroutine runs on the timeline manager, so its lifetime is tied to that component.
		// The argument is the current seekTime followed by "|true".
		timelineManagerFunctionsReference.StartCoroutine(timelineManagerFunctionsReference.seekTimeline((timelineManagerFunctionsReference.seekTime)+"|true"));
		
	}
	
	/// <summary>
	/// Turns off on-rails, camera animation, blinking and fading, then moves the camera to the
	/// keyframe matching the current seek time.
	/// </summary>
	public void resetView(string inValue){
		timelineManagerFunctionsReference.onRails= false;
		cameraFunctionsReference.animating= false;
		timelineManagerFunctionsReference.blinking= false;
		timelineManagerFunctionsReference.fading= false;
		// The page is told to switch off its auto-camera setting, except during timeline
		// initialisation.
		if(inValue !="initTimeline")Application.ExternalCall("unitySetAutoCamera",false);
		
		int tempInt= 0;	//0 is base value	//To reset everything, set the camera back to the original, then run the keyframe execution based on the 0 time.
			
		// The loop does not break, so the highest index whose startTime is at or before seekTime
		// wins. Example: start times 0, 5, 10 with seekTime 7 select index 1. If none qualifies,
		// or the list is empty, index 0 is used.
		for(int kfIndex=0; kfIndex <timelineManagerFunctionsReference.keyframes.length; kfIndex++){
			keyframeObject tempKF =timelineManagerFunctionsReference.keyframes[kfIndex] as keyframeObject;
			if(tempKF.startTime <=timelineManagerFunctionsReference.seekTime){	//set the new keyframe			
				tempInt= kfIndex;
			}
		}
		
		timelineManagerFunctionsReference.executeKeyframeCamera(tempInt);
	}
	
	/// <summary>
	/// Hides each selected object's renderer with code 2 and hides its exception group root and
	/// list partners. The page is then notified once, even when the selection is empty.
	/// </summary>
	public void hideSelectedObjects(){
		GameObject obj= null;
		GameObject exceptionObject= null;
		
		for(int index=0; index <selectionFunctionsReference.selectedObjects.length; index++){
			if(selectionFunctionsReference.selectedObjects[index] is GameObject){
				obj= selectionFunctionsReference.selectedObjects[index] as GameObject;
			}else if((selectionFunctionsReference.selectedObjects[index] as Transform).gameObject !=null){
				obj= (selectionFunctionsReference.selectedObjects[index] as Transform).gameObject;
			}
			
			// Objects without a renderer get no visibilityHash entry, but their exception partners
			// are still hidden.
			if(obj.renderer !=null){
				obj.renderer.enabled= false;
				obj.tag= "solidObject";
				timelineManagerFunctionsReference.visibilityHash[obj.transform.GetInstanceID()]=2;
			}
			
			for(int groupIndex=0; groupIndex<mainScriptReference.exceptionObjectGroups.Count; groupIndex++){	//Case A
				exceptionObject= mainScriptReference.exceptionObjectGroups[groupIndex];
				if(obj.transform.parent ==exceptionObject.transform)visibilityFunctionsReference.hideObjectByID(""+exceptionObject.transform.GetInstanceID());
			}
			ExceptionList exceptionObjList;
			for(int listIndex=0; listIndex<mainScriptReference.exceptionObjectLists.Count; listIndex++){	//Case B
				exceptionObjList= mainScriptReference.exceptionObjectLists[listIndex];
				for(int memberIndex=0; memberIndex<exceptionObjList.exceptions.Count;memberIndex++){
					if(obj.transform ==exceptionObjList.exceptions[memberIndex].transform){
						for(int partnerIndex=0; partnerIndex< exceptionObjList.exceptions.Count;partnerIndex++){
							visibilityFunctionsReference.hideObjectByID(""+exceptionObjList.exceptions[partnerIndex].transform.GetInstanceID());
						}
					}
				}
			}
		}
		
		Application.ExternalCall("unityHide","placeholder");
	}
	
	/// <summary>
	/// Enables each selected object's renderer, chooses its visibilityHash code from its
	/// transparency, and shows its exception partners; the page is notified afterwards.
	/// </summary>
	public void showSelectedObjects(){
		GameObject obj= null;
		GameObject exceptionObject= null;
		for(int index=0; index <selectionFunctionsReference.selectedObjects.length; index++){
			if(selectionFunctionsReference.selectedObjects[index] is GameObject){
				obj= selectionFunctionsReference.selectedObjects[index] as GameObject;
			}else if((selectionFunctionsReference.selectedObjects[index] as Transform).gameObject !=null){
				obj= (selectionFunctionsReference.selectedObjects[index] as Transform).gameObject;
			}
			
			if(obj.renderer !=null){
				obj.renderer.enabled= true;	//ensure that selected objects are visible.
				
				// An object registered in transparentHash gets its stored transparent material
				// back yet is recorded as 0. Otherwise only the first material's alpha decides:
				// below 1 gives code 1, else 0.
				if((refMan.xmlFunctions().transparentHash[obj.transform.GetInstanceID()] as Material) !=null){
					(refMan.xmlFunctions().transparentHash[obj.transform.GetInstanceID()] as Material).shader= mainScriptReference.transSecretShader;
					Color newColor= (refMan.xmlFunctions().transparentHash[obj.transform.GetInstanceID()] as Material).color;
					newColor.a= mainScriptReference.transLevel;
					(refMan.xmlFunctions().transparentHash[obj.transform.GetInstanceID()] as Material).color= newColor;
					timelineManagerFunctionsReference.visibilityHash[obj.transform.GetInstanceID()]= 0;
				} else if(obj.renderer.materials[0].color.a <1){
					timelineManagerFunctionsReference.visibilityHash[obj.transform.GetInstanceID()]= 1;
				}else{
					timelineManagerFunctionsReference.visibilityHash[obj.transform.GetInstanceID()]= 0;
				}
			}
			
			for(int groupIndex=0; groupIndex<mainScriptReference.exceptionObjectGroups.Count; groupIndex++){	//Case A
				exceptionObject= mainScriptReference.exceptionObjectGroups[groupIndex];
				if(obj.transform.parent ==exceptionObject.transform)visibilityFunctionsReference.showObjectByID(""+exceptionObject.transform.GetInstanceID());
			}
			ExceptionList exceptionObjList;
			for(int listIndex=0; listIndex<mainScriptReference.exceptionObjectLists.Count; listIndex++){	//Case B
				exceptionObjList= mainScriptReference.exceptionObjectLists[listIndex];
				for(int memberIndex=0; memberIndex<exceptionObjList.exceptions.Count;memberIndex++){
					if(obj.transform ==exceptionObjList.exceptions[memberIndex].transform){
						for(int partnerIndex=0; partnerIndex< exceptionObjList.exceptions.Count;partnerIndex++){
							visibilityFunctionsReference.showObjectByID(""+exceptionObjList.exceptions[partnerIndex].transform.GetInstanceID());
						}
					}
				}
			}
		}
		
		Application.ExternalCall("unityShow","placeholder");
	}
	
	/// <summary>
	/// Makes every material of each selected renderer transparent and tags it, without changing
	/// whether the renderer is enabled. Exception partners go through transparentObjectByID, and no
	/// page call is made.
	/// </summary>
	public void transparentSelectedObjects(){
		GameObject obj= null;
		GameObject exceptionObject= null;
		
		for(int index=0; index <selectionFunctionsReference.selectedObjects.length; index++){
			if(selectionFunctionsReference.selectedObjects[index] is GameObject){
				obj= selectionFunctionsReference.selectedObjects[index] as GameObject;
			}else if((selectionFunctionsReference.selectedObjects[index] as Transform).gameObject !=null){
				obj= (selectionFunctionsReference.selectedObjects[index] as Transform).gameObject;
			}
			
			if(obj.renderer !=null){
				for(int matIndex=0; matIndex< obj.renderer.materials.Length; matIndex++){
					obj.renderer.materials[matIndex].shader= mainScriptReference.transSecretShader;
					Color transColor= obj.renderer.materials[matIndex].color;
					transColor.a= mainScriptReference.transLevel;
					obj.renderer.materials[matIndex].color= transColor;
				}
				obj.tag= "transObject";
				timelineManagerFunctionsReference.visibilityHash[obj.transform.GetInstanceID()]=1;
			}
			
			for(int groupIndex=0; groupIndex<mainScriptReference.exceptionObjectGroups.Count; groupIndex++){	//Case A
				exceptionObject= mainScriptReference.exceptionObjectGroups[groupIndex];
				if(obj.transform.parent ==exceptionObject.transform)visibilityFunctionsReference.transparentObjectByID(""+exceptionObject.transform.GetInstanceID());
			}
			ExceptionList exceptionObjList;
			for(int listIndex=0; listIndex<mainScriptReference.exceptionObjectLists.Count; listIndex++){	//Case B
				exceptionObjList= mainScriptReference.exceptionObjectLists[listIndex];
				for(int memberIndex=0; memberIndex<exceptionObjList.exceptions.Count;memberIndex++){
					if(obj.transform ==exceptionObjList.exceptions[memberIndex].transform){
						for(int partnerIndex=0; partnerIndex< exceptionObjList.exceptions.Count;partnerIndex++){
							visibilityFunctionsReference.transparentObjectByID(""+exceptionObjList.exceptions[partnerIndex].transform.GetInstanceID());
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Enables each selected renderer and restores opaque shaders with alpha 1, then shows its
	/// exception partners; those partners are shown, not forced solid.
	/// </summary>
	public void solidSelectedObjects(){
		GameObject obj= null;
		GameObject exceptionObject= null;
		
		for(int index=0; index <selectionFunctionsReference.selectedObjects.length; index++){
			if(selectionFunctionsReference.selectedObjects[index] is GameObject){
				obj= selectionFunctionsReference.selectedObjects[index] as GameObject;
			}else if((selectionFunctionsReference.selectedObjects[index] as Transform).gameObject !=null){
				obj= (selectionFunctionsReference.selectedObjects[index] as Transform).gameObject;
			}
			
			if(obj.renderer !=null){
				obj.renderer.enabled= true;
				for(int matIndex=0; matIndex< obj.renderer.materials.Length; matIndex++){
					// The shader source depends on animation mode: AnimationManager.shadersHash
					// while animating, XMLFunctions.shaderHash otherwise. Both are keyed by
					// material name.
					if(refMan.animationMan().animationModeIsOn()){	//if animating, use the set hash instead of the local one. AnimationManager.shadersHash. (first one is only used for nonanimated)
						obj.renderer.materials[matIndex].shader= (Shader)refMan.animationMan().shadersHash[obj.renderer.materials[matIndex].name];
					}else{
						obj.renderer.materials[matIndex].shader= (Shader)xmlFunctionsReference.shaderHash[obj.renderer.materials[matIndex].name];
					}
					Color solidColor= obj.renderer.materials[matIndex].color;
					solidColor.a= 1;
					obj.renderer.materials[matIndex].color= solidColor;
				}
				obj.tag= "solidObject";
				timelineManagerFunctionsReference.visibilityHash[obj.transform.GetInstanceID()]=0;
			}
			
			for(int groupIndex=0; groupIndex<mainScriptReference.exceptionObjectGroups.Count; groupIndex++){	//Case A
				exceptionObject= mainScriptReference.exceptionObjectGroups[groupIndex];
				if(obj.transform.parent ==exceptionObject.transform)visibilityFunctionsReference.showObjectByID(""+exceptionObject.transform.GetInstanceID());
			}
			ExceptionList exceptionObjList;
			for(int listIndex=0; listIndex<mainScriptReference.exceptionObjectLists.Count; listIndex++){	//Case B
				exceptionObjList= mainScriptReference.exceptionObjectLists[listIndex];
				for(int memberIndex=0; memberIndex<exceptionObjList.exceptions.Count;memberIndex++){
					if(obj.transform ==exceptionObjList.exceptions[memberIndex].transform){
						for(int partnerIndex=0; partnerIndex< exceptionObjList.exceptions.Count;partnerIndex++){
							visibilityFunctionsReference.showObjectByID(""+exceptionObjList.exceptions[partnerIndex].transform.GetInstanceID());
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Pans the inspection pivot by a mouse delta and leaves on-rails playback if it was active.
	/// </summary>
	public void dragBody(float xChange, float yChange){
		Vector3 newTrans= Vector3.zero;
		Vector3 origTrans= Vector3.zero;
		
		// Both points are projected at the near clip plane, so their difference is the world-space
		// offset of the negated mouse delta at that depth.
		newTrans= mainScriptReference.mainCamera.camera.ScreenToWorldPoint(new Vector3(-xChange,-yChange,mainScriptReference.mainCamera.camera.nearClipPlane));
		origTrans= mainScriptReference.mainCamera.camera.ScreenToWorldPoint(new Vector3(0,0,mainScriptReference.mainCamera.camera.nearClipPlane));
		
		newTrans-=origTrans;
		
		// The offset is scaled by its distance to clickVector divided by nearClipPlane. Example:
		// near plane 0.3 and distance 30 scale the offset by 100 before it is subtracted from the
		// pivot.
		objectInspectionScript.pivotPosition-=newTrans*Vector3.Distance(newTrans,mainScriptReference.clickVector)/mainScriptReference.mainCamera.camera.nearClipPlane;
		
		objectInspectionScript.updateCamera();
		
		// Dragging cancels rails, camera animation, blinking and fading, and tells the page to
		// turn its auto-camera off.
		if(timelineManagerFunctionsReference.onRails){
			timelineManagerFunctionsReference.onRails= false;
			cameraFunctionsReference.animating=false;
			timelineManagerFunctionsReference.blinking= false;
			timelineManagerFunctionsReference.fading=false;
			Application.ExternalCall("unitySetAutoCamera",false);
		}
	}
	
	/// <summary>
	/// Casts a ray from the GUI camera through the mouse, up to 10000 units. Only the nearest
	/// collider is tested, so another collider in front of the joystick yields false.
	/// </summary>
	public void joystickCheck(){
		Ray ray= mainScriptReference.GUICamera.camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if(Physics.Raycast(ray,out hit,10000)){
			if(hit.collider.gameObject.name=="Joystick"){
				Debug.Log("Joystick Hit!");
				joystickClicked= true;
				// mouseClickOverGUI is only ever set to true here; clearing it is left to other
				// code.
				mainScriptReference.mouseClickOverGUI= true;
				initJoystickClick= Input.mousePosition;
			}else{
				joystickClicked= false;
			}
		}else joystickClicked= false;
	}
	
	/// <summary>
	/// Same test as joystickCheck, but for the collider named "Disc", and without the log line.
	/// </summary>
	public void wheelCheck(){
		Ray ray= mainScriptReference.GUICamera.camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if(Physics.Raycast(ray,out hit,10000)){
			if(hit.collider.gameObject.name=="Disc"){
				wheelClicked= true;
				mainScriptReference.mouseClickOverGUI= true;
				initWheelClick= Input.mousePosition;
			}else{
				wheelClicked= false;
			}
		}else wheelClicked= false;
	}
}
