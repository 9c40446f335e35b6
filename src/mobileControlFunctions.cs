/*
 * Turns two-finger touch input into model-viewer actions. A two-finger tap cycles the visibility
 * of the current selection, and a pinch changes the orbit distance of the inspection camera. Awake
 * caches sibling components, the ObjectInspectionCamera on the main camera and the
 * ReferenceManager on RefMan, and Update uses them every frame. Touch handling is skipped while
 * the camera is animating or the GUI claims the touch. totalTouches and isZooming carry gesture
 * state across frames. A pinch still active when the fingers lift does not also count as a tap.
 */
using UnityEngine;

[System.Serializable]
public class mobileControlFunctions : MonoBehaviour
{

    private ReferenceManager refMan;
    /// <summary>
    /// Set on the first qualifying two-finger move. It is cleared when touches drop to zero, a
    /// third touch appears or the camera has rotated. While it is set, prevZoomDist holds the
    /// finger spacing from the previous zoom step.
    /// </summary>
    private bool isZooming;
    private Main_VB mainScriptReference;
    private ObjectInspectionCamera objectInspectionScript;
    private SelectionFunctions selectionFunctionsReference;
    private GUIFunctions guiFunctionsReference;
    private VisibilityFunctions visibilityFunctionsReference;
    private UtilityFunctions utilityFunctionsReference;
    private CameraFunctions cameraFunctionsReference;
    private float prevZoomDist;
    private float zoomDist;
    private float zoomFactor;
    private string labelText = "";
    /// <summary>
    /// Highest touch count seen since the screen was last free of touches. It resets only at zero
    /// touches, so once it reaches 3, taps and pinches stay off until every finger lifts.
    /// </summary>
    public int totalTouches;
    private GameObject hitObject;
    private RaycastHit hit;
    private RaycastHit joyHit;
    private Vector3 touch1;
    private Vector3 touch2;
    private Touch t1;
    private Touch t2;
    private Touch t3;
    private Touch t4;
    private string currentState;
    private bool isDragging;

    public void Awake()
    {
        // GameObject.Find returns null when no object has the name. The scene must contain objects
        // named Main Camera and RefMan, or the GetComponent calls on them fail.
        GameObject mainCamera = GameObject.Find("Main Camera");
        refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
        mainScriptReference = (Main_VB)GetComponent("Main_VB");
        objectInspectionScript = (ObjectInspectionCamera)mainCamera.GetComponent("ObjectInspectionCamera");
        selectionFunctionsReference = (SelectionFunctions)GetComponent("SelectionFunctions");
        guiFunctionsReference = (GUIFunctions)GetComponent("GUIFunctions");
        visibilityFunctionsReference = (VisibilityFunctions)GetComponent("VisibilityFunctions");
        utilityFunctionsReference = (UtilityFunctions)GetComponent("UtilityFunctions");
        cameraFunctionsReference = (CameraFunctions)GetComponent("CameraFunctions");
    }

    public void Update()
    {
        //set touch tracker to match touch counts
        if (!cameraFunctionsReference.animating && !refMan.guiController().checkTouch(false)) {
        if (Input.touchCount == 0) 
        {
            totalTouches = 0;
        }
        if (totalTouches < Input.touchCount) 
        {
            totalTouches = Input.touchCount;
        }
        //drop off zoom if touch lost
        if (Input.touchCount == 0 || Input.touchCount > 2) 
        {
            isZooming = false;
        }
        
        //start from multi-touch state
        if (Input.touchCount == 2 && totalTouches < 3) 
        {
            t1 = Input.touches[0];
            t2 = Input.touches[1];
            
            // Both touches ending in the same frame counts as a two-finger tap. The tap is skipped
            // right after a pinch and while animation mode is on.
            if (t1.phase == TouchPhase.Ended && t2.phase == TouchPhase.Ended && !isZooming && !refMan.animationMan().animationModeIsOn()) {
                // Works out how the last selection currently looks. It uses its own renderer if it
                // has one, otherwise a renderer found in its group. No selection, or no renderer
                // found, counts as hidden. A first-material shader equal to transSecretShader
                // means transparent; anything else visible is solid.
                currentState = "";
                GameObject groupPart;
                if (selectionFunctionsReference.lastSelectedObject != null) {
                    if (selectionFunctionsReference.lastSelectedObject.transform.renderer != null) {
                        if (selectionFunctionsReference.lastSelectedObject.transform.renderer.enabled == false) {
                            currentState = "hidden";
                        }
                        else if (selectionFunctionsReference.lastSelectedObject.transform.renderer.materials[0].shader == mainScriptReference.transSecretShader) {
                            currentState = "transparent";
                        }
                        else {
                            currentState = "solid";
                        }
                    }
                    else {
                        groupPart = utilityFunctionsReference.findRendererInGroup(selectionFunctionsReference.lastSelectedObject);
                        if (groupPart != null) {
                            if (groupPart.transform.renderer.enabled == false) {
                                currentState = "hidden";
                            }
                            else if (groupPart.transform.renderer.materials[0].shader == mainScriptReference.transSecretShader) {
                                currentState = "transparent";
                            }
                            else {
                                currentState = "solid";
                            }
                        }
                        else {
                            currentState = "hidden";
                        }
                    }
                }
                else {
                    currentState = "hidden";
                }

                // Each tap moves one step around the cycle: hidden to solid, solid to transparent,
                // transparent to hidden. Pins for the selection are hidden with it unless
                // bone-attachments mode is on.
                switch (currentState)
                {
                    case "hidden":
                        guiFunctionsReference.solidSelectedObjects();
                        break;
                    case "transparent":
                        guiFunctionsReference.hideSelectedObjects();
                        if (!refMan.guiController().boneAttachmentsMode) {
                            refMan.pinManager().hidePinsForSelected();
                        }
                        break;
                    case "solid":
                        guiFunctionsReference.transparentSelectedObjects();
                        break;
                }
            }

            // Pinch zoom applies only while both accumulated rotation totals of the inspection
            // camera are at most 0.1. Otherwise the else branch drops the zoom state.
            if (objectInspectionScript.xRotationTotal <= 0.1f && objectInspectionScript.yRotationTotal <= 0.1f && totalTouches < 3) {
                if (isZooming && Input.touchCount < 2) {
                    isZooming = false;
                }
                else {
                    // A move counts only if a finger moved more than about 1.4 pixels this frame
                    // (squared length over 2). This keeps small jitter from zooming.
                    if ((t1.phase == TouchPhase.Moved && t1.deltaPosition.sqrMagnitude > 2) || (t2.phase == TouchPhase.Moved && t2.deltaPosition.sqrMagnitude > 2)) {
                        isDragging = false;
                        touch1 = t1.position;
                        touch2 = t2.position;
                        // The first qualifying move seeds prevZoomDist with the current spacing.
                        // The first step therefore changes nothing instead of jumping.
                        if (!isZooming) {
                            prevZoomDist = Mathf.Sqrt(Mathf.Pow((touch1.x-touch2.x), 2) + Mathf.Pow((touch1.y-touch2.y), 2));
                            isZooming = true;
                        }
                        //Zoom logic goes here + decelleration as camera approaches model
                        zoomDist = Mathf.Sqrt(Mathf.Pow((touch1.x-touch2.x), 2) + Mathf.Pow((touch1.y-touch2.y), 2));
                        // Zoom speed scales with how far out the camera is, floored at a quarter.
                        // At distance 5 of 20 the factor is 0.25; at 16 of 20 it is 0.8.
                        zoomFactor = objectInspectionScript.distance/objectInspectionScript.distanceMax;
                        if (zoomFactor < .25f) {
                            zoomFactor = .25f;
                        }
                        // Spreading the fingers shrinks the distance, which zooms in. For example,
                        // a 40 pixel spread at distance 16, max 20 gives 16 + (-40/8)*0.8 = 12.
                        float newZoom = objectInspectionScript.distance+((prevZoomDist-zoomDist)/8*zoomFactor);
                        // The result is clamped to the camera's range, getDistanceMin() to
                        // distanceMax.
                        if (newZoom < objectInspectionScript.getDistanceMin()) {
                            newZoom = objectInspectionScript.getDistanceMin();
                        }
                        else if (newZoom > objectInspectionScript.distanceMax) {
                            newZoom = objectInspectionScript.distanceMax;
                        }
                        
                        objectInspectionScript.distance = newZoom;
                        
                        prevZoomDist = zoomDist;
                    }
                }
            }
            else {
                isZooming = false;
            }
        }
        else {
            isZooming = false;
        }
        }
    }

}
