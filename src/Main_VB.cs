using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The main script on "Body": the scene objects the other scripts reach through it, the tables
/// built while the body loads, and the input flags of the current frame.
/// </summary>
[System.Serializable]
public class Main_VB : MonoBehaviour{
	
	// scene objects, found by name in Awake
	public GameObject GUICamera;
	public GameObject mainCamera;
	public GameObject mainLight;
	public GameObject joystick;
	public GameObject wheel;
	
	// set in the Inspector
	public Shader secretShader;
	public Shader revealSecretShader;
	public Shader transSecretShader;
	public float transLevel = 0.3f;	// alpha of faded structures
	public float dragBodySpeed = 5;	// pixels a frame an arrow button pans the body (dragBody gets twice this)
	
	// filled while the body loads
	public Component[] allRenderers = new Component[0];	// XMLFunctions.xmlGen
	public Hashtable colorHash = new Hashtable();			// picking colour key (0..255 components) -> object
	public Hashtable duplicateObjects = new Hashtable();	// id -> duplicate object shown in its place
	public List<GameObject> exceptionObjectGroups = new List<GameObject>();
	public List<ExceptionList> exceptionObjectLists = new List<ExceptionList>();
	public GameObject loadingObject;
	public string gender = "";
	public bool readyForGUI = false;
	
	public float initScreenHeight;
	
	// scratch points for placing the joystick
	public Vector3 p;
	public Vector3 q;
	
	// world point under the last press, for dragBody
	public Vector3 clickVector;
	
	// input flags
	public bool shiftDown = false;		// shift held, or "Multiple Select" chosen
	public bool pDown = false;			// P held: picking selects the group
	public bool dblClick = false;		// the last press followed the one before within dblClickTime
	public bool mouseClickOverGUI = false;	// the press is on the joystick or wheel (GUIFunctions sets it)
	public bool mouseDownOnBody = false;	// a press not on the joystick, the wheel or the GUI, until release
	public bool rightMouseDownSavePosition = false;	// SelectionFunctions sets it when it picks a part
	
	private float dblClickTime = 0.3f;	// seconds
	private float lastClickTime = -1;
	private bool shiftWasHeld = false;
	
	private GUIFunctions guiFunctionsReference;
	private SelectionFunctions selectionFunctionsReference;
	private ObjectInspectionCamera objectInspectionScript;
	private ReferenceManager refMan;
	private guiMenu touchMenu;	// the touch build's menu, if any
	
	void Awake(){
		GUICamera = GameObject.Find("GUI Camera");
		mainCamera = GameObject.Find("Main Camera");
		mainLight = GameObject.Find("Main Light");
		joystick = GameObject.Find("Joystick");
		wheel = GameObject.Find("Disc");
		
		guiFunctionsReference = (GUIFunctions)GetComponent("GUIFunctions");
		selectionFunctionsReference = (SelectionFunctions)GetComponent("SelectionFunctions");
		objectInspectionScript = (ObjectInspectionCamera)mainCamera.GetComponent("ObjectInspectionCamera");
		refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
		touchMenu = (guiMenu)GetComponent("guiMenu");
		
		initScreenHeight = Screen.height;
	}
	
	void Update(){
		// Only a change of the shift keys sets shiftDown, so "Multiple Select" stays on while no
		// key is touched.
		bool shiftHeld = Input.GetKey("left shift") || Input.GetKey("right shift");
		if(shiftHeld != shiftWasHeld){
			shiftDown = shiftHeld;
		}
		shiftWasHeld = shiftHeld;
		
		pDown = Input.GetKey("p");
		
		if(Input.GetMouseButtonDown(0)){
			dblClick = Time.time - lastClickTime < dblClickTime;
			lastClickTime = Time.time;
			
			// joystickCheck and wheelCheck set mouseClickOverGUI when the press hits them
			mouseClickOverGUI = false;
			guiFunctionsReference.joystickCheck();
			guiFunctionsReference.wheelCheck();
			mouseDownOnBody = !mouseClickOverGUI && !refMan.guiController().checkTouch(false) && (touchMenu == null || !touchMenu.Touch(false));
			
			clickVector = mainCamera.camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, mainCamera.camera.nearClipPlane));
		}
		if(Input.GetMouseButtonUp(0)){
			// A press on the body that ends without turning the camera is a click: it picks.
			if(mouseDownOnBody && objectInspectionScript.xRotationTotal <= 0.1f && objectInspectionScript.yRotationTotal <= 0.1f){
				selectionFunctionsReference.selectEvent();
			}
			mouseClickOverGUI = false;
			mouseDownOnBody = false;
		}
	}
}
