/*
 * Starts the player and loads the first real scene. Awake keeps the Dispatcher object alive across
 * scene loads. It can run a host check in the hosting page, and it shrinks the window. Update then
 * loads scene index 1 once that scene is streamable. startPresentation can arm that load again
 * when the page reports it is ready.
 */
using UnityEngine;
[System.Serializable]
public class loadFirstScene : MonoBehaviour
{

    public bool USE_SECURITY;
    public bool jsStart;
    public bool pluginReady;
    public void  Awake() {

        jsStart = true;
        pluginReady = true;
        DontDestroyOnLoad(GameObject.Find("Dispatcher"));
        
        if (USE_SECURITY) {
            // This script runs in the hosting web page. It drops the first label of the page host
            // and compares the rest with a fixed list. If nothing matches, it sends the browser to
            // another address.
            Application.ExternalEval("var myHost = document.location.host; var dotIndex = myHost.indexOf('.'); myHost = myHost.substring(dotIndex + 1); if (myHost != 'anatomyviewer.example' && myHost != 'bookpublisher.example' && myHost != 'medpublisher.example' && myHost != 'anatomyviewer.example.proxy.college.example' && myHost != 'anatomyviewer.example.proxy.university.example' && myHost != '203.0.113.14' && myHost != '203.0.113.31' && myHost != 'campus.example:2828') {document.location='http://www.anatomyviewer.example';}");
        }
        
        // The window becomes 88% of the current resolution, and the int cast truncates. For
        // example, 1920x1080 gives 1689x950.
        Screen.SetResolution ((int)(Screen.currentResolution.width * .88f), (int)(Screen.currentResolution.height * .88f), false);
        Screen.fullScreen = false;
    }

    public void startPresentation(string inValue) {
        
        // Any other message is ignored. "jsReady" sets jsStart again, so the next Update with
        // scene 1 streamable calls LoadLevel(1) another time.
        if (inValue == "jsReady") {
            jsStart = true;
        }
    }
    
    public void Update() {
        // Awake already sets jsStart to true, so this branch loads level 1 on the first frame the
        // level can be loaded, and clears it so the level loads once.
        if (jsStart && Application.CanStreamedLevelBeLoaded(1)) {
        Application.LoadLevel(1);
        jsStart = false;
        } else if (Application.CanStreamedLevelBeLoaded(1) && !pluginReady) {
            pluginReady = true;
            Application.ExternalCall("pluginReady", new object[] {"unity"});
            Application.ExternalCall("ready", new object[] {"vb", true});
        }
    }

}
