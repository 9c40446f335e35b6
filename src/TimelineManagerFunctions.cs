using UnityEngine;
using System.Collections;
using System.Globalization;

/// <summary>
/// Runs a view's timeline: a string of keyframes "{start|duration|command|args}". Commands are
/// cameraMove (pivot x, y, z, orbit x, y, distance), disableRender and transparent (an object
/// name). Keyframes that share a start time form one keyframeObject, in order of first appearance.
/// </summary>
[System.Serializable]
public class TimelineManagerFunctions : MonoBehaviour{
	private GUIFunctions guiFunctionsReference;
	private VisibilityFunctions visibilityFunctionsReference;
	private CameraFunctions cameraFunctionsReference;
	private ObjectInspectionCamera objectInspectionScript;
	private ReferenceManager refMan;
	
	public GameObject FPS;	//GUIText object showing frames per second
	
	public bool initialized= false;
	public UnityScript.Lang.Array keyframes= new UnityScript.Lang.Array();
	public UnityScript.Lang.Array disabledObjects= new UnityScript.Lang.Array();	//per keyframe, a Hashtable of the instance ids hidden up to that keyframe
	public int lastExecutedFrame= 0;
	public Hashtable visibilityHash= new Hashtable();	//instance id -> 0 solid, 1 transparent, 2 hidden
	public Hashtable selectionHash= new Hashtable();	//instance id -> 1 selected, 0 deselected
	public float seekTime= 0;
	public bool onRails= false;	//the timeline is moving the camera or playing later keyframes
	public bool blinking= false;
	public bool fading= false;
	
	private int seekRun= 0;
	private float defaultX;
	private float defaultY;
	private float defaultDistance;
	private Vector3 defaultPivot;
	
	public void Awake(){
		guiFunctionsReference= GetComponent("GUIFunctions") as GUIFunctions;
		visibilityFunctionsReference= GetComponent("VisibilityFunctions") as VisibilityFunctions;
		cameraFunctionsReference= GetComponent("CameraFunctions") as CameraFunctions;
		objectInspectionScript= GameObject.Find("Main Camera").GetComponent("ObjectInspectionCamera") as ObjectInspectionCamera;
		refMan= GameObject.Find("RefMan").GetComponent("ReferenceManager") as ReferenceManager;
		
		//the camera's starting place is the whole-body view an empty timeline returns to
		defaultX= objectInspectionScript.x;
		defaultY= objectInspectionScript.y;
		defaultDistance= objectInspectionScript.distance;
		defaultPivot= objectInspectionScript.pivotPosition;
	}
	
	/// <summary>
	/// Parses the timeline and runs it from time 0: the whole body is shown solid, the selection is
	/// cleared and the keyframes at time 0 are executed. An empty string leaves the whole body shown
	/// and the camera at its default.
	/// </summary>
	public void initTimeline(string timeline){
		keyframes= new UnityScript.Lang.Array();
		disabledObjects= new UnityScript.Lang.Array();
		
		string[] tokens= timeline.Split('}');
		for(int i=0; i< tokens.Length; i++){
			int open= tokens[i].IndexOf("{");
			if(open <0) continue;
			string[] fields= tokens[i].Substring(open+1).Split('|');
			float start= 0;
			if(fields[0] !="") start= float.Parse(fields[0], CultureInfo.InvariantCulture);
			
			keyframeObject kf= null;
			for(int k=0; k< keyframes.length; k++){
				if((keyframes[k] as keyframeObject).startTime ==start) kf= keyframes[k] as keyframeObject;
			}
			if(kf ==null){
				kf= new keyframeObject(start);
				keyframes.Push(kf);
			}
			string[] command= new string[fields.Length-1];
			System.Array.Copy(fields, 1, command, 0, command.Length);
			kf.commands.Add(command);
		}
		
		//the objects each keyframe leaves hidden, counting the keyframes before it
		Hashtable hidden= new Hashtable();
		for(int k=0; k< keyframes.length; k++){
			keyframeObject kf= keyframes[k] as keyframeObject;
			for(int c=0; c< kf.commands.Count; c++){
				if(kf.commands[c][1] =="disableRender"){
					GameObject obj= GameObject.Find(kf.commands[c][2]);
					if(obj !=null) hidden[obj.transform.GetInstanceID()]= true;
				}
			}
			disabledObjects.Push(hidden.Clone());
		}
		
		seekTime= 0;
		lastExecutedFrame= 0;
		visibilityHash= new Hashtable();
		visibilityFunctionsReference.addedObjects= new Hashtable();
		
		//resets the camera to keyframe 0, clears the selection, shows all and seeks to 0
		guiFunctionsReference.resetAll("initTimeline");
		refMan.pinManager().hideAllPins();
		initialized= true;
	}
	
	/// <summary>
	/// inValue is "time|cameraPlaced", e.g. "0|true". Executes every keyframe that starts at or
	/// before the time; with cameraPlaced true their camera moves are skipped, because the caller
	/// has already placed the camera. Later keyframes then play on as time passes, while onRails.
	/// </summary>
	public IEnumerator seekTimeline(string inValue){
		string[] parts= inValue.Split('|');
		float time= float.Parse(parts[0], CultureInfo.InvariantCulture);
		bool cameraPlaced= parts.Length >1 && parts[1] =="true";
		int run= ++seekRun;
		
		seekTime= time;
		int nextFrame= 0;
		for(int k=0; k< keyframes.length; k++){
			if((keyframes[k] as keyframeObject).startTime <=time){
				executeKeyframe(k, !cameraPlaced);
				lastExecutedFrame= k;
				nextFrame= k+1;
			}
		}
		
		if(nextFrame < keyframes.length) onRails= true;
		
		while(run ==seekRun && onRails){
			yield return null;
			if(run !=seekRun || !onRails) break;
			if(nextFrame < keyframes.length){
				seekTime+= Time.deltaTime;
				while(nextFrame < keyframes.length && (keyframes[nextFrame] as keyframeObject).startTime <=seekTime){
					executeKeyframe(nextFrame, true);
					lastExecutedFrame= nextFrame;
					nextFrame++;
				}
			}else if(!cameraFunctionsReference.animating){
				onRails= false;
			}
		}
	}
	
	/// <summary>
	/// Moves the camera to where the timeline has it at keyframe frame: the last cameraMove at or
	/// before it, or the default camera when there is none.
	/// </summary>
	public void executeKeyframeCamera(int frame){
		for(int k= Mathf.Min(frame, keyframes.length-1); k>=0; k--){
			keyframeObject kf= keyframes[k] as keyframeObject;
			for(int c= kf.commands.Count-1; c>=0; c--){
				if(kf.commands[c][1] =="cameraMove"){
					runCameraMove(kf.commands[c]);
					return;
				}
			}
		}
		cameraFunctionsReference.doCameraAnimation(defaultX, defaultY, defaultDistance, defaultPivot, cameraFunctionsReference.defaultDuration, true);
	}
	
	void executeKeyframe(int frame, bool moveCamera){
		keyframeObject kf= keyframes[frame] as keyframeObject;
		for(int c=0; c< kf.commands.Count; c++){
			string[] command= kf.commands[c];
			if(command[1] =="cameraMove"){
				if(moveCamera) runCameraMove(command);
			}else if(command[1] =="disableRender"){
				GameObject obj= GameObject.Find(command[2]);
				if(obj !=null){
					visibilityFunctionsReference.hideObject(obj);
					visibilityHash.Remove(obj.transform.GetInstanceID());	//hidden by the timeline itself, not by the user
				}
			}else if(command[1] =="transparent"){
				GameObject obj= GameObject.Find(command[2]);
				if(obj !=null) visibilityFunctionsReference.transparentObject(obj);
			}else{
				Debug.Log("Timeline: unknown command " + command[1]);
			}
		}
	}
	
	void runCameraMove(string[] command){
		float duration= 0;
		if(command[0] !="") duration= float.Parse(command[0], CultureInfo.InvariantCulture);
		Vector3 pivot= new Vector3(float.Parse(command[2], CultureInfo.InvariantCulture), float.Parse(command[3], CultureInfo.InvariantCulture), float.Parse(command[4], CultureInfo.InvariantCulture));
		cameraFunctionsReference.doCameraAnimation(float.Parse(command[5], CultureInfo.InvariantCulture), float.Parse(command[6], CultureInfo.InvariantCulture), float.Parse(command[7], CultureInfo.InvariantCulture), pivot, duration, true);
	}
}
