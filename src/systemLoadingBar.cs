/*
 * Shows the system loading screen and starts the main scene load once content is chosen. Awake
 * resets the _load_content, _movieplayer_closed and _eula prefs to -1, parses the definitions XML
 * into definitionsHash and loads the textures. FixedUpdate polls _load_content: the first 0 or 1
 * sets the scene and gender, and later changes only switch gender. Update, once initialized is
 * true, makes one LoadLevelAsync call and drives a time-based progress display. When loading
 * completes, Update removes the loading objects and sets the _showViews pref.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

[System.Serializable]
public class systemLoadingBar : MonoBehaviour
{

    private TimelineManagerFunctions timelineManagerFunctionsReference;
    private CannedAnimationFunctions cannedAnimationFunctionsReference;
    private GUIFunctions guiFunctionsReference;
    private Main_VB mainScriptReference;
    private ReferenceManager refMan;
    private Rect originalPixelRect;
    private GameObject textObject;
    private AsyncOperation async;
    private bool startLoad;
    public bool initialized;
    private float levelProgress;
    private string loadScene;
    private int loadContent;
    private int moviePlayerClosed;
    private int eula;
    private AudioClip newClip;
    private float startInitTime;
    /// <summary>
    /// Seconds the display assumes the load takes. Progress is elapsed time over this value, not
    /// the progress of the AsyncOperation.
    /// </summary>
    private float totalInitTime = 22;
    private Texture2D bgLandscape;
    private Texture2D bgPortrait;
    private Texture2D[] spinnerTextures;
    private GameObject bg;
    private GameObject fill;
    private GameObject spinner;
    private int currentSpinner;
    /// <summary>
    /// -1 matches no stored Orientation value. The first loading frame therefore always lays out
    /// the background, spinner and text.
    /// </summary>
    private int lastOrientation = -1;
    private float lastTime;
    private bool finishedLoading;
    private bool newScene;
    private bool skippedLoad;
    public bool loadedFirstScene = false;
    public Hashtable definitionsHash;
    private string sceneToLoad = "full_body";
    private XmlTextReader textReader;

    public void Awake()
    {
        Application.backgroundLoadingPriority = ThreadPriority.High;
        definitionsHash = new Hashtable();
        spinnerTextures = new Texture2D[8];
        Debug.Log("Initializing _eula, _load_content and _movieplayer_closed (set to -1).");
        // Resetting the prefs at startup keeps a value left from an earlier run from starting a
        // load. FixedUpdate waits until _load_content becomes 0 or 1.
        PlayerPrefs.SetInt("_load_content", -1);
        PlayerPrefs.SetInt("_movieplayer_closed", -1);
        PlayerPrefs.SetInt("_eula", -1);
        loadContent = PlayerPrefs.GetInt("_load_content");
        if (loadContent == null) {
            loadContent = -1;
        }
        loadScene = "";
        bg = GameObject.Find("systemLoadBarBg");
        fill = GameObject.Find("systemLoadBarFill");
        spinner = GameObject.Find("systemLoadSpinner");
        GameObject body = GameObject.Find("Body");
        refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
        timelineManagerFunctionsReference = (TimelineManagerFunctions)body.GetComponent("TimelineManagerFunctions");
        cannedAnimationFunctionsReference = (CannedAnimationFunctions)body.GetComponent("CannedAnimationFunctions");
        mainScriptReference = (Main_VB)body.GetComponent("Main_VB");
        guiFunctionsReference = (GUIFunctions)body.GetComponent("GUIFunctions");
        // Parse Definitions XML, storing in a Hashtable whose key is the object id.
        TextAsset definitionsText = Resources.Load("definitions") as TextAsset;
        string currentName = "";
        string currentAttributes;
        string currentValue = "";
        int currentSplit = 0;
        if (definitionsText != null) {
            XmlTextReader textReader = new XmlTextReader(new System.IO.StringReader(definitionsText.text));
            // A null resolver stops the reader from fetching external DTDs or entities named in
            // the XML.
            textReader.XmlResolver = null;
            while (textReader.Read())
            {
                XmlNodeType nType = textReader.NodeType;
                if (nType == XmlNodeType.Element) {
                    currentName = textReader.GetAttribute("id");
                    currentAttributes = textReader.GetAttribute("objs");
                    if (currentAttributes != null) {
                        // The node after the element start supplies the value. If the element has
                        // no direct text, whatever node follows is used, and its Value is often
                        // empty.
                        if (textReader.Read()) {
                            currentValue = textReader.Value;
                            UnityScript.Lang.Array objectIdArray = (UnityScript.Lang.Array)currentAttributes.Split('|');
                            for (currentSplit = 0; currentSplit < objectIdArray.length; currentSplit++) {
                                // For example, objs "a|b" with text "X[br]Y" stores "X\nY" under
                                // both a and b. A later element naming the same id overwrites it.
                                definitionsHash[objectIdArray[currentSplit]] = currentValue.Replace("[br]", "\n");
                            }
                        }
                    }
                }
            }
        }
        fill.guiTexture.enabled = false;
        bgLandscape = Resources.Load("loading/bg_landscape") as Texture2D;
        bgPortrait = Resources.Load("loading/bg_portrait") as Texture2D;
        spinnerTextures = new Texture2D [8];
        for (currentSplit = 0; currentSplit < 8; currentSplit++) {
            // Loads spinner1 through spinner8 into slots 0 to 7.
            spinnerTextures[currentSplit] = Resources.Load("loading/spinner" + (currentSplit+1)) as Texture2D;
        }
        currentSpinner = 0;
        finishedLoading = false;
        definitionsText = null;
    }

    public void Start()
    {
        originalPixelRect = guiTexture.pixelInset;
        textObject = GameObject.Find("systemLoadText");
    }

    /// <summary>
    /// Adds one QuickviewObject per element that has a name attribute. It is keyed by the element's
    /// id and built from the following text node, and an existing id is replaced. A missing id
    /// gives a null key, which Hashtable rejects with an exception.
    /// </summary>
    public void readQuickviews(string fileName, Hashtable views)
    {
        TextAsset viewDef = Resources.Load(fileName) as TextAsset;
        string name = "";
        string value = "";
        string id = "";
        if (viewDef != null) {
            textReader = new XmlTextReader(new System.IO.StringReader(viewDef.text));
            textReader.XmlResolver = null;
            while (textReader.Read())
            {
                XmlNodeType nType = textReader.NodeType;
                if (nType == XmlNodeType.Element) {
                    name = textReader.GetAttribute("name");
                    id = textReader.GetAttribute("id");
                    if (name != null) {
                        if (textReader.Read()) {
                            value = textReader.Value;
                            views[id] = new QuickviewObject(value, name, id, null, null, null);
                        }
                    }
                }
            }
        }
        viewDef = null;
    }

    public void FixedUpdate()
    {
        loadContent = PlayerPrefs.GetInt("_load_content");
        // -1 means no content has been chosen yet, so nothing happens.
        if (loadContent != -1) {
            // The first two branches fire only while loadScene differs from sceneToLoad, which is
            // once per run. Setting loadScene with startLoad false makes Update start the async
            // load. The progress clock and loading visuals restart here.
            if (loadContent == 0 && loadScene != sceneToLoad) {
                loadScene = sceneToLoad;
                startLoad = false;
                Debug.Log("LOADING " + sceneToLoad);
                // Frees unreferenced assets and forces a collection before the heavy scene load
                // begins.
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                lastTime = Time.time;
                startInitTime = lastTime;
                bg.guiTexture.enabled = true;
                textObject.guiText.enabled = true;
                spinner.guiTexture.enabled = true;
                finishedLoading = false;
                mainScriptReference.gender = "female";
            }
            else if (loadContent == 1 && loadScene != sceneToLoad) {
                loadScene = sceneToLoad;
                startLoad = false;
                Debug.Log("LOADING " + sceneToLoad);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                lastTime = Time.time;
                startInitTime = lastTime;
                bg.guiTexture.enabled = true;
                textObject.guiText.enabled = true;
                spinner.guiTexture.enabled = true;
                finishedLoading = false;
                mainScriptReference.gender = "male";
            }
            else if (loadContent == 0 && mainScriptReference.gender != "female") {
                mainScriptReference.gender = "female";
                if (mainScriptReference.mainCamera.camera.cullingMask != 0) {
                    mainScriptReference.mainCamera.camera.cullingMask = 2049;
                    mainScriptReference.mainLight.light.cullingMask = 2049;
                }
                
                refMan.quickviewLoader().quickviewsFullName = "";
                refMan.quickviewLoader().lastQuickviewsSelection = "";
            }
            else if (loadContent == 1 && mainScriptReference.gender != "male") {
                mainScriptReference.gender = "male";
                if (mainScriptReference.mainCamera.camera.cullingMask != 0) {
                    mainScriptReference.mainCamera.camera.cullingMask = 1025;
                    mainScriptReference.mainLight.light.cullingMask = 1025;
                }
                
                refMan.quickviewLoader().quickviewsFullName = "";
                refMan.quickviewLoader().lastQuickviewsSelection = "";
            }
        }
    }


    public void Update()
    {
        // Nothing happens until initialized is true and FixedUpdate has named a scene.
        if (initialized && loadScene != "") {
            if (!startLoad) {
                // Called once per loadScene. startLoad then stays true, so later frames only
                // update the display.
                async = Application.LoadLevelAsync(loadScene);
                startLoad = true;
            }
            else {
                // For example, 11 s after the start gives 0.5 (50%). After 22 s it stays at 1 even
                // if the load is still running.
                levelProgress = (Time.time-startInitTime)/totalInitTime;
                if (levelProgress > 1) {
                    levelProgress = 1;
                }
                if (!async.isDone) {
                    // Re-lays out the screen only when the stored orientation changes. Values 2
                    // and 3 are the landscape modes.
                    if (PlayerPrefs.GetInt("Orientation") != lastOrientation) {
                        lastOrientation = PlayerPrefs.GetInt("Orientation");
                        if (lastOrientation >= 2) { //landscape orientation
                            bg.guiTexture.texture = bgLandscape;
                        }
                        else { //portrait orientation
                            bg.guiTexture.texture = bgPortrait;
                        }
                        Rect bgInset = bg.guiTexture.pixelInset;
                        // Worked layout for a 1024x768 screen. The background inset is (-1024,
                        // -768, 1024, 768). The spinner x is -(1024+58)/2 = -541 by integer
                        // division, and its y is -688. The text offset is (-512, -698).
                        bgInset.x = 0-Screen.width;
                        bgInset.y = 0-Screen.height;
                        bgInset.width = Screen.width;
                        bgInset.height = Screen.height;
                        bg.guiTexture.pixelInset = bgInset;
                        Rect spinnerInset = spinner.guiTexture.pixelInset;
                        spinnerInset.x = 0-(Screen.width+58)/2;
                        spinnerInset.y = 0-Screen.height+80;
                        spinner.guiTexture.pixelInset = spinnerInset;
                        Vector2 textOffset = textObject.guiText.pixelOffset;
                        textOffset.x = 0-Screen.width/2;
                        textOffset.y = 0-Screen.height+70;
                        textObject.guiText.pixelOffset = textOffset;
                    }
                    // Because of rounding, "< 1" holds only before about 0.11 s and "< 2" before
                    // about 0.33 s. From 99.5% (about 21.9 s) on, the text is no longer rewritten
                    // and keeps the long message.
                    float levelPercent = Mathf.Round(levelProgress*100);
                    if (levelPercent < 1) textObject.guiText.text = "Loading Skeletal System...";
                    else if (levelPercent < 2) textObject.guiText.text = "Loading Muscular System...";
                    else if (levelPercent < 100) textObject.guiText.text = "The QuabeVo 3D model, with over 2,500 structures, is currently initializing.\nThis may take a few moments. Please don't close your app or re-launch. Thanks!";
                    // The spinner shows while the rounded percent is below 10, roughly the first
                    // 2.1 s. It advances one of 8 frames every 0.15 s and wraps from 7 back to 0.
                    if (levelPercent < 10) {
                        spinner.guiTexture.enabled = true;
                        if ((Time.time - lastTime) >= .15f) {
                            lastTime = Time.time;
                            currentSpinner++;
                        }
                        if (currentSpinner > 7) {
                            currentSpinner = 0;
                        }
                        spinner.guiTexture.texture = spinnerTextures[currentSpinner];
                    }
                    else {
                        spinner.guiTexture.enabled = false;
                    }
                }
                else if (bg != null && bg.guiTexture != null && !finishedLoading) {
                    bg.guiTexture.enabled = false;
                    textObject.guiText.enabled = false;
                    spinner.guiTexture.enabled = false;
                    Destroy(spinner);
                    Destroy(bg);
                    for (int count = 0; count < 8; count++) {
                        spinnerTextures[count] = null;
                    }
                    bgPortrait = null;
                    bgLandscape = null;
                    finishedLoading = true;
                    // Background loading priority drops back to Low, and _showViews is set to 1
                    // once the loading screen is gone.
                    Application.backgroundLoadingPriority = ThreadPriority.Low;
                    Resources.UnloadUnusedAssets();
                    PlayerPrefs.SetInt("_showViews", 1);
                }
            }
        }
    }

}
