using UnityEngine;
using System.Collections;

/// <summary>
/// Shows, hides and fades parts in the same way GUIFunctions does: shown parts get their original
/// shader back at full alpha and the "solidObject" tag, faded parts the transparent shader at
/// transLevel and the "transObject" tag, hidden parts a disabled renderer. A group passes the
/// change on to everything under it except pins. Each change is recorded in the timeline's
/// visibilityHash (0 solid, 1 transparent, 2 hidden) under the transform's instance id.
/// </summary>
[System.Serializable]
public class VisibilityFunctions : MonoBehaviour{
	private ReferenceManager refMan;
	private Main_VB mainScriptReference;
	private XMLFunctions xmlFunctionsReference;
	private CameraFunctions cameraFunctionsReference;
	private ObjectInspectionCamera objectInspectionScript;
	private TimelineManagerFunctions timelineManagerFunctionsReference;
	
	public Hashtable addedObjects= new Hashtable();	//instance id -> object shown by id since the view was loaded
	
	public void Awake(){
		refMan= GameObject.Find("RefMan").GetComponent("ReferenceManager") as ReferenceManager;
		mainScriptReference= GetComponent("Main_VB") as Main_VB;
		xmlFunctionsReference= GetComponent("XMLFunctions") as XMLFunctions;
		cameraFunctionsReference= GetComponent("CameraFunctions") as CameraFunctions;
		objectInspectionScript= GameObject.Find("Main Camera").GetComponent("ObjectInspectionCamera") as ObjectInspectionCamera;
		timelineManagerFunctionsReference= GetComponent("TimelineManagerFunctions") as TimelineManagerFunctions;
	}
	
	public void showObject(GameObject obj){
		if(obj.renderer !=null){
			obj.renderer.enabled= true;
			for(int index=0; index< obj.renderer.materials.Length; index++){
				obj.renderer.materials[index].shader= originalShader(obj.renderer.materials[index]);
				Color solidColor= obj.renderer.materials[index].color;
				solidColor.a= 1;
				obj.renderer.materials[index].color= solidColor;
			}
			obj.tag= "solidObject";
			timelineManagerFunctionsReference.visibilityHash[obj.transform.GetInstanceID()]= 0;
		}
		foreach(Transform child in obj.transform){
			if(child.gameObject.name.IndexOf("Pin") <0) showObject(child.gameObject);
		}
	}
	
	public void hideObject(GameObject obj){
		if(obj.renderer !=null){
			obj.renderer.enabled= false;
			obj.tag= "solidObject";
			timelineManagerFunctionsReference.visibilityHash[obj.transform.GetInstanceID()]= 2;
		}
		foreach(Transform child in obj.transform){
			if(child.gameObject.name.IndexOf("Pin") <0) hideObject(child.gameObject);
		}
	}
	
	public void transparentObject(GameObject obj){
		if(obj.renderer !=null){
			obj.renderer.enabled= true;
			for(int index=0; index< obj.renderer.materials.Length; index++){
				obj.renderer.materials[index].shader= mainScriptReference.transSecretShader;
				Color transColor= obj.renderer.materials[index].color;
				transColor.a= mainScriptReference.transLevel;
				obj.renderer.materials[index].color= transColor;
			}
			obj.tag= "transObject";
			timelineManagerFunctionsReference.visibilityHash[obj.transform.GetInstanceID()]= 1;
		}
		foreach(Transform child in obj.transform){
			if(child.gameObject.name.IndexOf("Pin") <0) transparentObject(child.gameObject);
		}
	}
	
	/// <summary>
	/// The ByID forms take a transform instance id as a string and look it up in gamObjHash; an
	/// unknown id changes nothing.
	/// </summary>
	public void showObjectByID(string inValue){
		GameObject obj= xmlFunctionsReference.gamObjHash[int.Parse(inValue)] as GameObject;
		if(obj ==null) return;
		showObject(obj);
		addedObjects[obj.transform.GetInstanceID()]= obj;
	}
	
	public void hideObjectByID(string inValue){
		GameObject obj= xmlFunctionsReference.gamObjHash[int.Parse(inValue)] as GameObject;
		if(obj ==null) return;
		hideObject(obj);
		addedObjects.Remove(obj.transform.GetInstanceID());
	}
	
	public void transparentObjectByID(string inValue){
		GameObject obj= xmlFunctionsReference.gamObjHash[int.Parse(inValue)] as GameObject;
		if(obj ==null) return;
		transparentObject(obj);
	}
	
	/// <summary>
	/// Before zooming in on one part, every part still shown solid is faded, so the parts in front
	/// do not hide the one zoomed to. Hidden parts stay hidden.
	/// </summary>
	public void setZoomVisibility(){
		for(int rendIndex= 0; rendIndex <mainScriptReference.allRenderers.Length; rendIndex++){
			Renderer rend= mainScriptReference.allRenderers[rendIndex] as Renderer;
			if(rend.enabled && rend.transform.tag !="transObject" && rend.gameObject.name.IndexOf("Pin") <0){
				for(int index=0; index< rend.materials.Length; index++){
					rend.materials[index].shader= mainScriptReference.transSecretShader;
					Color transColor= rend.materials[index].color;
					transColor.a= mainScriptReference.transLevel;
					rend.materials[index].color= transColor;
				}
				rend.transform.tag= "transObject";
				timelineManagerFunctionsReference.visibilityHash[rend.gameObject.transform.GetInstanceID()]= 1;
			}
		}
	}
	
	/// <summary>
	/// Turns the camera's pivot to the part (or the parts of a group) and moves in until it fills
	/// the view, keeping the current viewing angle.
	/// </summary>
	public void zoomObjectByID(string inValue){
		GameObject obj= xmlFunctionsReference.gamObjHash[int.Parse(inValue)] as GameObject;
		if(obj ==null) return;
		
		Component[] renderers= obj.GetComponentsInChildren(typeof(Renderer));
		if(renderers.Length ==0) return;
		Vector3 min= (renderers[0] as Renderer).bounds.min;
		Vector3 max= (renderers[0] as Renderer).bounds.max;
		for(int index=1; index< renderers.Length; index++){
			Bounds bounds= (renderers[index] as Renderer).bounds;
			min= new Vector3(Mathf.Min(min.x, bounds.min.x), Mathf.Min(min.y, bounds.min.y), Mathf.Min(min.z, bounds.min.z));
			max= new Vector3(Mathf.Max(max.x, bounds.max.x), Mathf.Max(max.y, bounds.max.y), Mathf.Max(max.z, bounds.max.z));
		}
		
		float zoomDistance= Mathf.Clamp((max - min).magnitude * 1.5f, objectInspectionScript.getDistanceMin(), objectInspectionScript.distanceMax);
		cameraFunctionsReference.doCameraAnimation(objectInspectionScript.x, objectInspectionScript.y, zoomDistance, (min + max) * 0.5f, cameraFunctionsReference.defaultDuration, false);
	}
	
	Shader originalShader(Material mat){
		if(refMan.animationMan().animationModeIsOn()) return refMan.animationMan().shadersHash[mat.name] as Shader;
		return xmlFunctionsReference.shaderHash[mat.name] as Shader;
	}
}
