/*
 * Watches the device orientation and stores it in PlayerPrefs. systemLoadingBar reads the
 * Orientation pref to choose its background. FixedUpdate writes only when Screen.orientation
 * differs from the last value seen. Vert is 1 for the two portrait modes and 0 for the two
 * landscape modes. Orientation is 0 Portrait, 1 PortraitUpsideDown, 2 Landscape, 3 LandscapeRight.
 */
using UnityEngine;

[System.Serializable]
public class orientationFunctions : MonoBehaviour
{

    private GameObject debugText;
    private MovieImageAssetFunctions movieImageAssetFunctionsReference;
    private ObjectInspectionCamera objectInspectionScript;
    private CameraFunctions cameraFunctionsReference;
    private ReferenceManager refMan;
    
    /// <summary>
    /// Starts at the enum default, so the first FixedUpdate usually registers a change and writes
    /// the prefs.
    /// </summary>
    private ScreenOrientation lastOrientation;

    public void Awake()
    {
        debugText = GameObject.Find("debugText");
        movieImageAssetFunctionsReference = (MovieImageAssetFunctions)GetComponent("MovieImageAssetFunctions");
        cameraFunctionsReference = (CameraFunctions)GetComponent("CameraFunctions");
        refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
        GameObject mainCamera = GameObject.Find("Main Camera");
        objectInspectionScript = (ObjectInspectionCamera)mainCamera.GetComponent("ObjectInspectionCamera");
    }

    public void setMenu(string inValue)
    {
        if (inValue == "landscape") {
        }
    }

    public void FixedUpdate()
    {
        // Other values, such as AutoRotation, still update lastOrientation but write no prefs. The
        // stored prefs then keep the last recognised orientation.
        if (Screen.orientation != lastOrientation) {
            lastOrientation = Screen.orientation;
            
            // ScreenOrientation.Landscape is the same value as LandscapeLeft, so this covers
            // left-hand landscape.
            if (Screen.orientation == ScreenOrientation.Landscape) {
                PlayerPrefs.SetInt("Vert", 0);
                PlayerPrefs.SetInt("Orientation", 2);
                setMenu("landscape");
            }

            if (Screen.orientation == ScreenOrientation.LandscapeRight) {
                PlayerPrefs.SetInt("Vert", 0);
                PlayerPrefs.SetInt("Orientation", 3);
                setMenu("landscape");
            }
            
            if (Screen.orientation == ScreenOrientation.Portrait) {
                PlayerPrefs.SetInt("Vert", 1);
                PlayerPrefs.SetInt("Orientation", 0);
                setMenu("portrait");
            }
            
            if (Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
                PlayerPrefs.SetInt("Vert", 1);
                PlayerPrefs.SetInt("Orientation", 1);
                setMenu("portrait");
            }
        }
    }

}
