using UnityEngine;

/// <summary>
/// Orbit camera on "Main Camera". It looks at pivotPosition from distance away, turned x degrees
/// about the vertical and y degrees up or down, and places its transform from these every frame.
/// Dragging on the body with the mouse or one finger turns it, as does dragging around the wheel;
/// xRotationTotal and yRotationTotal add up how far the current press has turned it, and go back
/// to 0 when it ends.
/// </summary>
[System.Serializable]
public class ObjectInspectionCamera : MonoBehaviour{
	private ReferenceManager refMan;
	private Main_VB mainScriptReference;
	private GUIFunctions guiFunctionsReference;
	private CameraFunctions cameraFunctionsReference;
	
	public Vector3 pivotPosition= new Vector3(0, 1.87f, 0);
	public float x= 0;
	public float y= 0;
	public float distance= 13.3f;
	public float distanceMin= 0.5f;
	public float distanceMax= 20;
	
	public float xSpeed= 0.5f;	//degrees per pixel dragged
	public float ySpeed= 0.25f;
	public float joystickSpeed= 3;	//degrees per second per pixel the joystick is pushed
	public float yMinLimit= -90;
	public float yMaxLimit= 90;
	
	public float xRotationTotal= 0;
	public float yRotationTotal= 0;
	
	private bool dragging= false;
	private Vector3 lastPointer;
	private int lastTouchCount= 0;
	
	public void Awake(){
		GameObject body= GameObject.Find("Body");
		refMan= GameObject.Find("RefMan").GetComponent("ReferenceManager") as ReferenceManager;
		mainScriptReference= body.GetComponent("Main_VB") as Main_VB;
		guiFunctionsReference= body.GetComponent("GUIFunctions") as GUIFunctions;
		cameraFunctionsReference= body.GetComponent("CameraFunctions") as CameraFunctions;
	}
	
	public void Start(){
		updateCamera();
	}
	
	public float getDistanceMin(){
		return distanceMin;
	}
	
	public void LateUpdate(){
		bool touching= Input.touchCount >0;
		Vector3 pointer= touching ? (Vector3)Input.touches[0].position : Input.mousePosition;
		bool pressed= touching || Input.GetMouseButton(0);
		bool pressStarted= touching ? Input.touches[0].phase ==TouchPhase.Began : Input.GetMouseButtonDown(0);
		
		if(pressStarted){
			// A press that starts on the interface, the joystick or the wheel does not turn the camera.
			dragging= !(mainScriptReference.mouseClickOverGUI || guiFunctionsReference.joystickClicked || guiFunctionsReference.wheelClicked || refMan.guiController().checkTouch(false));
		}else if(pressed && dragging && Input.touchCount <2 && Input.touchCount ==lastTouchCount && !cameraFunctionsReference.animating){
			rotate((pointer.x - lastPointer.x) * xSpeed, -(pointer.y - lastPointer.y) * ySpeed);
		}
		
		// Held on the wheel, the camera turns about the vertical by the angle the pointer sweeps
		// around the wheel's centre; initWheelDegrees keeps the pointer's last angle.
		if(guiFunctionsReference.wheelClicked && Input.GetMouseButton(0) && !cameraFunctionsReference.animating){
			Vector3 centre= mainScriptReference.GUICamera.camera.WorldToScreenPoint(mainScriptReference.wheel.transform.position);
			float degrees= Mathf.Atan2(Input.mousePosition.y - centre.y, Input.mousePosition.x - centre.x) * Mathf.Rad2Deg;
			if(Input.GetMouseButtonDown(0)) guiFunctionsReference.initWheelDegrees= degrees;
			rotate((degrees - guiFunctionsReference.initWheelDegrees + 540) % 360 - 180, 0);
			guiFunctionsReference.initWheelDegrees= degrees;
		}
		
		if(!pressed){
			dragging= false;
			xRotationTotal= 0;
			yRotationTotal= 0;
		}
		lastPointer= pointer;
		lastTouchCount= Input.touchCount;
		
		updateCamera();
	}
	
	/// <summary>
	/// The joystick passes how far it is pushed (clamped to its limits); the camera turns at a rate
	/// in proportion.
	/// </summary>
	public void joystickUpdate(float dx, float dy){
		rotate(dx * joystickSpeed * Time.deltaTime, dy * joystickSpeed * Time.deltaTime);
	}
	
	void rotate(float dx, float dy){
		x+= dx;
		y= Mathf.Clamp(y + dy, yMinLimit, yMaxLimit);
		xRotationTotal+= Mathf.Abs(dx);
		yRotationTotal+= Mathf.Abs(dy);
	}
	
	public void updateCamera(){
		distance= Mathf.Clamp(distance, getDistanceMin(), distanceMax);
		Quaternion rotation= Quaternion.Euler(y, x, 0);
		transform.rotation= rotation;
		transform.position= rotation * new Vector3(0, 0, -distance) + pivotPosition;
	}
}
