using UnityEngine;
using System.Globalization;

/// <summary>
/// Moves the orbit camera of "Main Camera" to a new angle, distance and pivot over a duration,
/// easing in and out. animating is true while a move runs; setting it false stops the move where
/// it is.
/// </summary>
[System.Serializable]
public class CameraFunctions : MonoBehaviour{
	private ObjectInspectionCamera objectInspectionScript;
	private TimelineManagerFunctions timelineManagerFunctionsReference;
	
	public bool animating= false;
	public float defaultDuration= 1.0f;
	
	private float startTime;
	private float duration;
	private float startX;
	private float startY;
	private float startDistance;
	private Vector3 startPivot;
	private float endX;
	private float endY;
	private float endDistance;
	private Vector3 endPivot;
	
	public void Awake(){
		objectInspectionScript= GameObject.Find("Main Camera").GetComponent("ObjectInspectionCamera") as ObjectInspectionCamera;
		timelineManagerFunctionsReference= GetComponent("TimelineManagerFunctions") as TimelineManagerFunctions;
	}
	
	/// <summary>
	/// x and y are the orbit angles, lookPoint the new pivot. onRails says the move is the
	/// timeline's; any other move takes the timeline off rails.
	/// </summary>
	public void doCameraAnimation(float x, float y, float distance, Vector3 lookPoint, float duration, bool onRails){
		startX= objectInspectionScript.x;
		startY= objectInspectionScript.y;
		startDistance= objectInspectionScript.distance;
		startPivot= objectInspectionScript.pivotPosition;
		endX= x;
		endY= y;
		endDistance= distance;
		endPivot= lookPoint;
		startTime= Time.time;
		this.duration= duration;
		timelineManagerFunctionsReference.onRails= onRails;
		animating= true;
		if(duration <=0) moveCamera(1);
	}
	
	/// <summary>
	/// inValue is "pivotX,pivotY,pivotZ,x,y,distance,duration".
	/// </summary>
	public void cameraMove(string inValue){
		string[] values= inValue.Split(',');
		float[] f= new float[values.Length];
		for(int i=0; i< values.Length; i++) f[i]= float.Parse(values[i], CultureInfo.InvariantCulture);
		doCameraAnimation(f[3], f[4], f[5], new Vector3(f[0], f[1], f[2]), f[6], false);
	}
	
	public void Update(){
		if(animating) moveCamera((Time.time - startTime) / duration);
	}
	
	void moveCamera(float t){
		if(t >=1){
			t= 1;
			animating= false;
		}
		float s= t*t*(3 - 2*t);
		objectInspectionScript.x= Mathf.Lerp(startX, endX, s);
		objectInspectionScript.y= Mathf.Lerp(startY, endY, s);
		objectInspectionScript.distance= Mathf.Lerp(startDistance, endDistance, s);
		objectInspectionScript.pivotPosition= Vector3.Lerp(startPivot, endPivot, s);
		objectInspectionScript.updateCamera();
	}
}
