/*
 * Runs the on-screen menu of a 3D anatomy viewer. Update reads PlayerPrefs flags and taps on the
 * bottom toolbar, turns panel flags on and off, and rebuilds the window Rects from the toolbar
 * button positions. OnGUI then draws at most one panel per frame through an else-if chain, plus
 * the navigation arrows, selection buttons, search results and the breadcrumb trail. Touch and
 * touchingSearchResults reuse those Rects to decide whether a touch belongs to the GUI or to the
 * 3D scene. Quickview state lives in quickviewsSelection: while it is non-empty the scene camera's
 * culling mask is zeroed, and starting a view clears it. Start needs the ReferenceManager that
 * Awake finds.
 */
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class guiMenu : MonoBehaviour
{
	/// <summary>
	/// When testLandscape is set, Awake, showThumbs and displayQuickviewTabs use the landscape
	/// widths and spacing. When testDesktop is set, OnGUI shows the typed search field, and Start
	/// seeds PlayerPrefs so the first initialized Update launches a head view.
	/// </summary>
	private bool testLandscape;
	private bool testDesktop;
	
	/// <summary>
	/// When true, OnGUI draws neither the arrow pad nor the Landmarks button, and it hides the
	/// joystick and wheel.
	/// </summary>
	public bool screenshotMode;
	
	/// <summary>
	/// Width of the quickview tab column, 35 in portrait and 62 in landscape. Awake and
	/// displayQuickviewTabs set it. The breadcrumb, help, definition and thumbnail layouts use it
	/// as their left offset, and a change to it makes OnGUI redo the viewport layout.
	/// </summary>
	public int quickviewsTabWidth = 35;
	/// <summary>
	/// Height of the tab group in displayQuickviewTabs: 922 in portrait, 666 in landscape.
	/// </summary>
	private int quickviewsTabHeight = 922;
	
	/// <summary>
	/// Pixel heights of the toolbars. Awake resets them to 59 and 43 whatever the inspector holds.
	/// They set the camera viewport fractions, anchor every bottom-docked window, and bound the hit
	/// tests in Update and Touch.
	/// </summary>
	public int bottomBarHeight = 59;
	public int topBarHeight = 43;
	
	/// <summary>
	/// Height of one breadcrumb row. displayBreadcrumb stores the number of rows it drew in
	/// breadcrumbRows, and Touch multiplies the two to find the breadcrumb band under the top bar.
	/// </summary>
	private int breadcrumbHeight = 32;
	private int breadcrumbRows = 1;
	
	/// <summary>
	/// Vertical band of the arrow pad and the buttons below it, measured in GUI pixels from the
	/// top. OnGUI rewrites navBottom on every pass as it stacks buttons. Touch turns both values
	/// into bottom-up coordinates by subtracting them from Screen.height.
	/// </summary>
	private int navTop = 104;
	private int navBottom = 410;
	private int navRight = 100;
	
	//store last input so we don't run these things a lot if we don't need to
	private int lastHeight;
	private int lastWidth;
	/// <summary>
	/// lastHeight starts at 0, and lastQuickviewsFlag starts true while quickviewsFlag starts
	/// false. So the first initialized OnGUI pass always sees a change and lays out the viewport
	/// and joystick.
	/// </summary>
	private bool lastQuickviewsFlag = true;
	private int lastQuickviewsTabWidth = 35;
	
	public float quickviewsScale = 850;
	
	//affects whether or not we refresh the quickviews windows
	public bool genderChanged;
	public bool inTabSwitch;
	
	//window Rects
	private Rect definitionRect;
	/// <summary>
	/// toolsRect, drawRect, screenshotRect, quizRect, popupRect and searchTypeRect are rebuilt in
	/// every Update from their button's pixelInset, so any move made by GUI.Window lasts one frame.
	/// definitionRect and helpRect are set inside their own window functions from the height of the
	/// measured text.
	/// </summary>
	private Rect toolsRect;
	private Rect drawRect;
	private Rect screenshotRect;
	private Rect quizRect;
	private Rect menuRect;
	private Rect quickviewsRect;
	private Rect popupRect;
	private Rect helpRect;
	private Rect searchTypeRect;
	
	
	//popups
	private int popupWidth;
	/// <summary>
	/// Size of the centred popup. Update centres popupRect from these values, and the Close button
	/// in displayPopup sets both to zero.
	/// </summary>
	private int popupHeight;
	private bool popupBool = false;
	private string popupStyle = "";
	private Array stepStyles;
	private Array numberStyles;
	
	/// <summary>
	/// Set once the initialized GUI runs or the debug Start button is pressed. After that the debug
	/// gate at the top of OnGUI no longer shows.
	/// </summary>
	private bool contentLoaded = false;
	/// <summary>
	/// Side length of each arrow button. Touch also adds it to navRight to widen the arrow hit
	/// band.
	/// </summary>
	private	int arrowSize = 32;
	
	//offsets
	public int landscapeOffset;
	/// <summary>
	/// quickviewsOffset is added to the right edge of the arrow hit band in Touch; Awake sets it to
	/// the tab width. landscapeOffset is 27 in landscape with quickviews on, otherwise 0, and OnGUI
	/// recomputes it every pass.
	/// </summary>
	public int quickviewsOffset;
	
	//scripts
	private ReferenceManager referenceManager;
	/// <summary>
	/// Awake fills all of these from components on this same GameObject, except
	/// objectInspectionScript, which comes from the object named Main Camera.
	/// </summary>
	private Main_VB mainScriptReference;
	private TimelineManagerFunctions timelineManagerFunctionsReference;
	private ObjectInspectionCamera objectInspectionScript;
	private GUIFunctions guiFunctionsReference;
	private CameraFunctions cameraFunctionsReference;
	private CannedAnimationFunctions cannedAnimationFunctionsReference;
	private VisibilityFunctions visibilityFunctionsReference;
	private SelectionFunctions selectionFunctionsReference;
	private UtilityFunctions utilityFunctionsReference;
	private SearchFunctions searchFunctionsReference;
	private XMLFunctions xmlFunctionsReference;
		
	//add ability to group hide/show
	private Array disabledObjects;
	
	//our GUITextures
	//bottom bar icon textures
	public Texture2D definitionTex;
	public Texture2D toolsTex;
	public Texture2D viewsTex;
	public Texture2D drawTex;
	public Texture2D screenshotTex;
	public Texture2D quizTex;
	public Texture2D helpTex;
	public Texture2D searchTex;
	
	/// <summary>
	/// Highlighted button textures. Update shows the On versions of definition, tools and search
	/// while no quickview tab is open, and the plain versions while one is.
	/// </summary>
	public Texture2D definitionTexOn;
	public Texture2D toolsTexOn;
	public Texture2D viewsTexOn;
	public Texture2D drawTexOn;
	public Texture2D screenshotTexOn;
	public Texture2D quizTexOn;
	public Texture2D helpTexOn;
	public Texture2D searchTexOn;
	
	/// <summary>
	/// Panel flags. OnGUI draws only the first set flag in the order tools, draw, screenshot, quiz,
	/// definition, help, search type. toggleButtons clears all but one of them. searchFlag instead
	/// controls the desktop text field.
	/// </summary>
	private bool menuFlag = false;
	public bool quickviewsFlag = false;
	private bool definitionFlag = false;
	private bool homeFlag = false;
	private bool toolsFlag = false;
	private bool drawFlag = false;
	private bool screenshotFlag = false;
	public bool quizFlag = false;
	private bool helpFlag = false;
	private bool searchFlag = false;
	private bool searchTypeFlag = false;
	private bool popupFlag = false;
	
	/// <summary>
	/// Chooses the landscape layouts in help, definition, thumbnails and tabs. It is separate from
	/// ppOrientation, which Update reads from PlayerPrefs and which drives the hit-test heights.
	/// </summary>
	public bool landscapeFlag = false;
		
	/// <summary>
	/// Start overwrites these by looking up the children of the GUI object, so values set in the
	/// inspector are replaced.
	/// </summary>
	public GUITexture definitionTexture;
	public GUITexture toolsTexture;
	public GUITexture viewsTexture;
	public GUITexture drawTexture;
	public GUITexture screenshotTexture;
	public GUITexture quizTexture;
	public GUITexture helpTexture;
	public GUITexture searchTexture;
	
	public GUITexture logoTexture;
	public GUITexture bottomBarTexture;
	public GUITexture topBarTexture;
	
	
	/// <summary>
	/// Assigned to GUI.skin at the top of every OnGUI. Each named style used here, such as
	/// whiteBox, resultsText, breadcrumbBG or blueBox, must exist in this skin.
	/// </summary>
	public GUISkin vbSkin;
	
	//tools menu
	private string transparentSolidLabel = "Transparent";
	private string hideShowLabel = "Hide";
	private string controlLabel = "Joystick Control";
	
	//camera menu
	private string autoCameraLabel = "Auto Off";
	
	//joystick
	private GameObject joy;
	
	//Breadcrumb trail
	private GameObject lastBreadcrumbObj;
	/// <summary>
	/// Chain from the selected object up to the child just below the Anatomy root. Index 0 is the
	/// selected object. The list is rebuilt only when the selected object differs from
	/// lastBreadcrumbObj.
	/// </summary>
	private Array ancestorList;
	
	//Quickview variables and logic
	private string gender = "female";
	/// <summary>
	/// Awake replaces these arrays. systems gets two entries, and displayMenu uses each entry whole
	/// for GameObject.Find and without its last seven characters as a button label. systemFlags
	/// gets three entries; only the first systems.Length are read, and each records whether that
	/// system was last shown.
	/// </summary>
	private string[] systems = new string[11];
	private bool[] systemFlags = new bool[11];
	
	/// <summary>
	/// Tables of quickviews for each body region, keyed by quickview ID with QuickviewObject
	/// values. Awake creates empty tables and Start replaces them with the ViewLoader's tables.
	/// Update's _choseQV branch looks a view up here by region name.
	/// </summary>
	public Hashtable headViews, neckViews, shoulderViews, handViews, spineViews, thoraxViews, 
						abdomenViews, hipViews, pelvisViews, legViews, footViews = null;
						
	/// <summary>
	/// Shown as a button in the top bar. Tapping it restarts quickviewsTimeline, which takes the
	/// view back to its first state.
	/// </summary>
	public string quickviewsFullName = "";
	private string quickviewsTimeline = "";
	
	/// <summary>
	/// Name of the open tab, such as head, neck or regional, or empty while a view is running. It
	/// starts as head, so until a view runs, Update keeps the scene's culling mask at zero and
	/// closes the tools, definition and search panels.
	/// </summary>
	public string quickviewsSelection = "head";
	/// <summary>
	/// Tab that was open before the last view started. When the selection is empty, the tab
	/// highlight falls back to it. switchQuickviews checks it to decide whether tapping the open
	/// tab closes it.
	/// </summary>
	public string lastQuickviewsSelection = "";
	
	/// <summary>
	/// rowCount is the number of thumbnails in a row. qvStart is the first index shown. qvEnd is 1
	/// on page one of a list longer than 36 and 0 otherwise.
	/// </summary>
	private int rowCount = 6;
	private int qvStart = 0;
	private int qvEnd = 0;
	
	//Quickviews tabs
	//Portrait Tabs
	public Texture2D Head_tab;
	public Texture2D Neck_tab;
	public Texture2D Spine_tab;
	public Texture2D Shoulder_tab;
	public Texture2D Abdomen_tab;
	public Texture2D Thorax_tab;
	public Texture2D Hand_tab;
	public Texture2D Hip_tab;
	public Texture2D Leg_tab;
	public Texture2D Foot_tab;
	
	public Texture2D Head_tab_on;
	public Texture2D Neck_tab_on;
	public Texture2D Spine_tab_on;
	public Texture2D Shoulder_tab_on;
	public Texture2D Abdomen_tab_on;
	public Texture2D Thorax_tab_on;
	public Texture2D Hand_tab_on;
	public Texture2D Hip_tab_on;
	public Texture2D Leg_tab_on;
	public Texture2D Foot_tab_on;
	
	//Landscape Tabs
	public Texture2D Head_tab_land;
	public Texture2D Neck_tab_land;
	public Texture2D Spine_tab_land;
	public Texture2D Shoulder_tab_land;
	public Texture2D Abdomen_tab_land;
	public Texture2D Thorax_tab_land;
	public Texture2D Hand_tab_land;
	public Texture2D Hip_tab_land;
	public Texture2D Leg_tab_land;
	public Texture2D Foot_tab_land;
	
	public Texture2D Head_tab_land_on;
	public Texture2D Neck_tab_land_on;
	public Texture2D Spine_tab_land_on;
	public Texture2D Shoulder_tab_land_on;
	public Texture2D Abdomen_tab_land_on;
	public Texture2D Thorax_tab_land_on;
	public Texture2D Hand_tab_land_on;
	public Texture2D Hip_tab_land_on;
	public Texture2D Leg_tab_land_on;
	public Texture2D Foot_tab_land_on;
	
	private bool loading;
	/// <summary>
	/// Set in Update when a single touch begins over the top or bottom bar. It keeps the toolbar
	/// tap handling running on later frames until the finger lifts.
	/// </summary>
	private bool touchingGUI;
	
	/// <summary>
	/// Both are read from PlayerPrefs at the start of every Update. loadContent of -1 enables the
	/// debug Start gate in OnGUI. ppOrientation of 2 or more selects the landscape screen height
	/// (768 instead of 1024) in the hit tests.
	/// </summary>
	private int loadContent;
	private int ppOrientation;
	
	//search
	private string searchString = "";

	private Rect searchRect;
	/// <summary>
	/// Whether the results panel is drawn. Update hides it when a touch or click lands outside it.
	/// </summary>
	private bool showSearchResults = false;
	private Rect searchResultsRect;
	/// <summary>
	/// Height of the visible results panel. touchingSearchResults and Touch use it with
	/// searchResultsRect.y to test whether a touch lands on the panel.
	/// </summary>
	private float searchResultsHeight = 0;
	private int searchResultsWidth = 394;
	
	/// <summary>
	/// Text of the last submitted search. The keyboard path compares it with searchString to decide
	/// between running a new search and reshowing the old results.
	/// </summary>
	private string lastSearchString = "";
	private string removeSpacesString = "";
	/// <summary>
	/// When true, the next OnGUI pass treats searchString as submitted and then clears this flag.
	/// While it is true, searchFlag is not cleared on devices.
	/// </summary>
	private bool kbWasOpened = false;
	/// <summary>
	/// Grows by one dot every 0.15 seconds while a search runs, and goes back to three dots at 32
	/// characters.
	/// </summary>
	private string searchingIndicator = "";
	private float lastSearchTime;
	/// <summary>
	/// addedDisplay holds the name of the last object added from the results. OnGUI shows a notice
	/// for it for 3 seconds after addedTime, and the breadcrumb stays hidden during that time.
	/// </summary>
	private float addedTime = 0;
	private string addedDisplay = "";
	private int resultsPage = 0;
	private bool stringTooSmall = false;
	
	/// <summary>
	/// Row height and rows per page of the results panel. Before any results arrive the panel is 44
	/// × 15 = 660 pixels tall.
	/// </summary>
	private int searchItemHeight = 44;
	private int resultsPerPage = 14;
	/// <summary>
	/// Remembers that a search was running while touchingSearchResults was asked. The first call
	/// after the touches end then still reports true.
	/// </summary>
	private bool touchWhileSearching;
	
	private bool showSearchAZIndex = false;
	/// <summary>
	/// Screen rect of the A–Z column, kept for hit tests. It is only set while the index is drawn.
	/// </summary>
	private Rect AZIndexRect;
	
	//Used for scrolling the ScrollView
	private Vector2 searchScrollPosition = Vector2.zero;
	
	//help menu
	private string activeHelpTab = "use_views";
	
	/// <summary>
	/// Culling mask saved before Update sets the camera mask to zero while a tab is open. A value
	/// of -1 means no mask has been saved yet.
	/// </summary>
	public int lastCullingMask = -1;
	public bool quizzingMode;
	/// <summary>
	/// Last quizzing state seen by OnGUI. A mismatch with quizzingMode triggers the viewport layout
	/// again, because quizzing drops the top-bar inset.
	/// </summary>
	private bool lastQuizzingMode;
		
	/// <summary>
	/// When true, displayDraw shows the erase warning with Cancel and OK instead of the drawing
	/// tools.
	/// </summary>
	public bool showingDrawPopupWarning = false;
	
	public bool joystickOn;
	
	//screenshot screen
	private bool tookScreenshot;
	/// <summary>
	/// tookScreenshot and tookEmailingScreenshot are raised by the capture buttons. Update clears
	/// them when the matching finished flag in PlayerPrefs turns 1. screenshotMessage and
	/// screenshotMessageTime then drive the 3.5-second saved notice.
	/// </summary>
	private bool screenshotMessage;
	private float screenshotMessageTime;
	private bool tookEmailingScreenshot;
	
	/// <summary>
	/// Finds the ReferenceManager on RefMan, caches the sibling components, gives the tables and
	/// arrays empty values, and sets the toolbar sizes and starting flags before Start runs.
	/// </summary>
	public void Awake () 
	{
		referenceManager = (ReferenceManager) GameObject.Find("RefMan").GetComponent("ReferenceManager");
		
		// Replaces the eleven-slot arrays from the field initializers with shorter ones.
		systems = new string[]{"Muscular System#dummy~1000276", "Skeletal System#dummy~000755"};
		systemFlags = new bool[]{true, true, true};
		
		// Empty tables, so region lookups made before Start replaces them find no entry instead of
		// a null table.
		headViews = new Hashtable(); 
		shoulderViews = new Hashtable();
		neckViews = new Hashtable();
		hipViews = new Hashtable();
		pelvisViews = new Hashtable();
		abdomenViews = new Hashtable();
		spineViews = new Hashtable();
		handViews = new Hashtable();
		thoraxViews = new Hashtable();
		legViews = new Hashtable();
		footViews = new Hashtable();

		disabledObjects = new Array();
		ancestorList = new Array();
		
		GameObject mainCamera = GameObject.Find("Main Camera");
		touchingGUI = false;
		
		topBarHeight = 43;
		bottomBarHeight = 59;
		
		quickviewsOffset = 35;
		
		// Update has not run yet, so ppOrientation still holds its default of 0 here. Only
		// testLandscape can pick the landscape widths at this point.
		if(ppOrientation >= 2 || testLandscape)
		{
			quickviewsTabWidth = 62;
			quickviewsOffset = 62;
			landscapeOffset = 27;
		}
		else
		{
			quickviewsTabWidth = 35;
			quickviewsOffset = 35;
			landscapeOffset = 0;
		}
		
		timelineManagerFunctionsReference = (TimelineManagerFunctions) this.GetComponent("TimelineManagerFunctions");
		objectInspectionScript = (ObjectInspectionCamera) mainCamera.GetComponent("ObjectInspectionCamera");
		guiFunctionsReference = (GUIFunctions) this.GetComponent("GUIFunctions");
		cameraFunctionsReference = (CameraFunctions) this.GetComponent("CameraFunctions");
		cannedAnimationFunctionsReference = (CannedAnimationFunctions) this.GetComponent("CannedAnimationFunctions");
		visibilityFunctionsReference = (VisibilityFunctions) this.GetComponent("VisibilityFunctions");
		selectionFunctionsReference = (SelectionFunctions) this.GetComponent("SelectionFunctions");
		utilityFunctionsReference = (UtilityFunctions) this.GetComponent("UtilityFunctions");
		searchFunctionsReference = (SearchFunctions)this.GetComponent("SearchFunctions");
		xmlFunctionsReference = (XMLFunctions)this.GetComponent("XMLFunctions");
		mainScriptReference = (Main_VB)this.GetComponent("Main_VB");
		
		//set up our Rects
		toolsRect = new Rect(0, 0, 0, 0);
		drawRect = new Rect(0, 0, 0, 0);
		screenshotRect = new Rect(0, 0, 0, 0);
		quizRect = new Rect(0, 0, 0, 0);
		menuRect = new Rect(0, 0, 0, 0);
		quickviewsRect = new Rect(0, 0, 0, 0);
		// displayDefinition sets definitionRect each time it draws. The x of 1025 only matters
		// until then.
		definitionRect = new Rect(0 + 1025, 0, 0, 0); 
		popupRect = new Rect(0, 0, 0, 0);
		helpRect = new Rect(0, 0, 0, 0);
		searchTypeRect = new Rect(0, 0, 0, 0);
		
		GameObject loadBarObj = GameObject.Find("systemLoadBarFill");
		
		quickviewsFlag = false;
		
		// Starting both equal means the quiz flag alone does not force a layout pass; lastHeight
		// still does.
		quizzingMode = false;
		lastQuizzingMode = quizzingMode;
	
		showingDrawPopupWarning = false;
		
		joystickOn = true;
		
		tookScreenshot = false;
		tookEmailingScreenshot = false;
		screenshotMessage = false;
	}
	
	/// <summary>
	/// Finds the GUITextures by their paths under GUI, puts the plain icons on the definition,
	/// tools and search buttons, hides the header, and takes the region tables from the ViewLoader.
	/// Awake must have set referenceManager first.
	/// </summary>
	public void Start () 
	{
		logoTexture = GameObject.Find("GUI/logo").guiTexture;
		topBarTexture = GameObject.Find("GUI/top_bar").guiTexture;
		bottomBarTexture = GameObject.Find("GUI/bottom_bar").guiTexture;
		definitionTexture = GameObject.Find("GUI/definition").guiTexture;
		viewsTexture = GameObject.Find("GUI/views").guiTexture;
		drawTexture = GameObject.Find("GUI/draw").guiTexture;
		screenshotTexture = GameObject.Find("GUI/screenshot").guiTexture;
		quizTexture = GameObject.Find("GUI/quiz").guiTexture;
		toolsTexture = GameObject.Find("GUI/tools").guiTexture;
		helpTexture = GameObject.Find("GUI/help").guiTexture;
		searchTexture = GameObject.Find("GUI/search").guiTexture;
		
		definitionTexture.texture = definitionTex;
		toolsTexture.texture = toolsTex;
		searchTexture.texture = searchTex;
				
		searchString = "";
		lastSearchString = searchString;
		
		kbWasOpened = false;
		
		// Hides the top bar and logo. Update turns them back on once the timeline manager reports
		// it is initialized.
		toggleHeader(false);
		
		// The region tables are ViewLoader's, read from the same quickview files.
		ViewLoader loader = referenceManager.quickviewLoader();
		// The empty tables made in Awake are dropped here in favour of the loader's tables.
		headViews = loader.headViews;
		neckViews = loader.neckViews;
		shoulderViews = loader.shoulderViews;
		handViews = loader.handViews;
		spineViews = loader.spineViews;
		thoraxViews = loader.thoraxViews;
		abdomenViews = loader.abdomenViews;
		hipViews = loader.hipViews;
		pelvisViews = loader.pelvisViews;
		legViews = loader.legViews;
		footViews = loader.footViews;
		
		// Seeds the same three PlayerPrefs keys an external chooser would set. The first
		// initialized Update then runs its _choseQV branch and executes the head view if headViews
		// holds that ID.
		if(testDesktop)
		{
			PlayerPrefs.SetInt("_choseQV", 1);
			PlayerPrefs.SetString("_chosenRegionID", "head");
			PlayerPrefs.SetString("_chosenQVID", "headexpressionmouth1");
		}
	}
	
	/// <summary>
	/// Moves the results scroll position by adjustment and clamps it at zero. For example, y 20
	/// with adjustment -50 ends at 0.
	/// </summary>
	public void incrementSearchScroll(float adjustment)
	{
		searchScrollPosition.y = searchScrollPosition.y + adjustment;
	
		if(searchScrollPosition.y < 0) searchScrollPosition.y = 0;
	}
	
	/// <summary>
	/// Starts a chosen view. It loads its timeline, remembers the open tab as
	/// lastQuickviewsSelection, shows its name in the top bar and clears quickviewsSelection, so
	/// the next Update restores the culling mask and the toolbar icons. It matches the thumbnail
	/// tap in showThumbs.
	/// </summary>
	public void executeView(QuickviewObject qvObj)
	{
		quickviewsTimeline = qvObj.timeline;
		timelineManagerFunctionsReference.initTimeline(quickviewsTimeline);
		lastQuickviewsSelection = quickviewsSelection;
		quickviewsFullName = qvObj.name;
		quickviewsSelection = "";
		logoTexture.enabled = true;
	}
	
	public void Update () 
	{
		// Read every frame so that changes made by other code through PlayerPrefs take effect on
		// the next frame.
		loadContent = PlayerPrefs.GetInt("_load_content");
		ppOrientation = PlayerPrefs.GetInt("Orientation");
	
		// Nothing below runs until the timeline manager is initialized. Until then the else branch
		// keeps the camera full screen and the toolbar hidden.
		if(timelineManagerFunctionsReference.initialized == true)
		{	
			if(quickviewsSelection == "regional") logoTexture.enabled = false;
			else if(!logoTexture.enabled) logoTexture.enabled = true;
			
			topBarTexture.enabled = true;
		
			/*** Update our Rects with positions from visible buttons ***/
			toolsRect = new Rect(toolsTexture.pixelInset.x - 208 + 25, Screen.height - bottomBarHeight - 238, 417, 238);
			// Each panel is centred on its button's pixelInset.x + 25 and sits on the bottom bar
			// in top-down GUI coordinates. With the tools button at x 300, toolsRect spans x 117
			// to 534 and starts 59 + 238 pixels above the bottom of the screen.
			drawRect = new Rect(drawTexture.pixelInset.x - 175 + 25, Screen.height - bottomBarHeight - 160, 350, 160);
			screenshotRect = new Rect(screenshotTexture.pixelInset.x - 90 + 25, Screen.height - bottomBarHeight - 160, 180, 160);
			quizRect = new Rect(quizTexture.pixelInset.x - 208 + 25, Screen.height - bottomBarHeight - 238, 417, 238);
			popupRect = new Rect((Screen.width - popupWidth) / 2, (Screen.height - popupHeight) / 2, popupWidth, popupHeight);
			// The search type window is offset so its right edge falls 89.6 pixels right of the
			// button's x.
			searchTypeRect = new Rect(searchTexture.pixelInset.x - 134.4f, Screen.height - bottomBarHeight - 168, 224, 168);
			
			// While a tab is open, the tools, definition and search panels are closed and their
			// icons shown unlit.
			if(quickviewsSelection != "")
			{
				//we want to be sure to close out other popups if quickviews open..
				toolsFlag = false;
				toolsTexture.texture = toolsTex;
				
				definitionFlag = false;
				definitionTexture.texture = definitionTex;
				
				searchFlag = false;
				searchTexture.texture = searchTex;
				
				
				// The mask is saved only while it is non-zero. Later frames with the mask already
				// at 0 therefore leave the saved value alone.
				if(mainScriptReference.mainCamera.camera.cullingMask != 0)
				{
					lastCullingMask = mainScriptReference.mainCamera.camera.cullingMask;
					mainScriptReference.mainCamera.camera.cullingMask = 0;
				}
			}
			else 
			{
				toolsTexture.texture = toolsTexOn;
				definitionTexture.texture = definitionTexOn;
				
				searchTexture.texture = searchTexOn;
				
				// Restores the saved mask once the selection clears. -1 means no mask was ever
				// saved, so nothing is restored.
				if(lastCullingMask != -1)
				{
					if(mainScriptReference.mainCamera.camera.cullingMask != lastCullingMask) 
						mainScriptReference.mainCamera.camera.cullingMask = lastCullingMask;
				}
			}
			
			//closing result window if user touches outside of the window
			if(showSearchResults)
			{
				// touchingSearchResults also returns true while a search runs, and on the first
				// frame after a touch ends during a search. In those cases the panel stays open.
				if(!touchingSearchResults())
				{
				
					//closing result window if user touches outside of the window
					if(Input.touchCount > 0 || Input.GetMouseButton(0)) showSearchResults = false;
				}
	
			}
			else if(stringTooSmall)
			{
				if(!touchingSearchResults())
				{
					if(Input.touchCount > 0 || Input.GetMouseButton(0)) stringTooSmall = false;
				}
			}
			
			// Screen y counts up from the bottom here. In portrait a touch at y 1000 is at least
			// 1024 - 43 = 981, so it marks touchingGUI as a top-bar touch.
			if(Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase  == TouchPhase.Began)
				{
					float inputY = Input.GetTouch(0).position.y;
					if((ppOrientation < 2) && (inputY <= bottomBarHeight || inputY >= 1024 - topBarHeight) ||
					(ppOrientation >= 2) && (inputY <= bottomBarHeight || inputY >= 768 - topBarHeight)) 
					{
						touchingGUI = true;
					}
				}
			}
			
			// The label names the opposite of the current onRails state.
			if(timelineManagerFunctionsReference.onRails)
			    autoCameraLabel = "Auto Off";
		  	else
			    autoCameraLabel = "Auto On";		 	
	
			// Toolbar taps act on release: a single touch in the Ended phase, or a mouse-up. The
			// action runs only when neither a search nor quizzing mode is active.
			if(touchingGUI || Input.GetMouseButtonUp(0))
			{
				if(!quizzingMode)
				{
				// Once no finger is down and there is no mouse release, the toolbar touch is over.
				if(Input.touchCount == 0 && !Input.GetMouseButtonUp(0)) touchingGUI = false;
				
				else if ((Input.touchCount == 1 && ((Input.touches[0]).phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0)))
				{
					if(!searchFunctionsReference.isSearching())
					{
						Vector2 touchLocation = new Vector2();
						
						if(Input.touchCount != 0) touchLocation = Input.touches[0].position;
						else touchLocation = Input.mousePosition;
					
						// Both orientation branches use the same test: the release must be at or
						// below bottomBarHeight.
						if((ppOrientation < 2) && (touchLocation.y <= bottomBarHeight) ||
						(ppOrientation >= 2) && (touchLocation.y <= bottomBarHeight))
						{
							// While drawing is on, every bottom-bar release only raises the erase
							// warning. Leaving draw mode goes through OK in displayDraw.
							if(drawFlag == true)
							{
								//don't do anything; hard to click 'cancel' without affecting this button
								showingDrawPopupWarning = true;
							}
							else
							{
							//definition
							if(touchLocation.x >= definitionTexture.pixelInset.x && 
							touchLocation.x <= (definitionTexture.pixelInset.x + definitionTexture.pixelInset.width)
							&& quickviewsSelection == "")
							{
								// Buttons are tested left to right by their pixelInset x span, and
								// only the first match acts. Every button except Help also needs
								// quickviewsSelection to be empty.
								definitionFlag = !definitionFlag;
								toggleButtons("definition");
								popupFlag = false;
							}
							//tools
							else if(touchLocation.x >= toolsTexture.pixelInset.x && 
							touchLocation.x <= (toolsTexture.pixelInset.x + toolsTexture.pixelInset.width)
							&& quickviewsSelection == "")
							{
								toolsFlag = !toolsFlag;
								toggleButtons("tools");
								popupFlag = false;
							}
							//QuickViews
							else if(touchLocation.x >= viewsTexture.pixelInset.x && 
							touchLocation.x <= (viewsTexture.pixelInset.x + viewsTexture.pixelInset.width) 
							&& quickviewsSelection == "")
							{
								// There is no views flag, so toggleButtons closes every panel. The
								// request itself is raised through the _showViews PlayerPrefs key.
								toggleButtons("views");
								PlayerPrefs.SetInt("_showViews", 1);
							}
							//Draw
							else if(touchLocation.x >= drawTexture.pixelInset.x && 
							touchLocation.x <= (drawTexture.pixelInset.x + drawTexture.pixelInset.width) 
							&& quickviewsSelection == "")
							{
								drawFlag = !drawFlag;
								// The telestrater is activated whenever drawFlag is on and
								// deactivated whenever it is off.
								referenceManager.telestrater().setActive(drawFlag);
								Debug.Log(drawRect);
								toggleButtons("draw");
								popupFlag = false;
							}
							//Screenshot
							else if(touchLocation.x >= screenshotTexture.pixelInset.x && 
							touchLocation.x <= (screenshotTexture.pixelInset.x + screenshotTexture.pixelInset.width) 
							&& quickviewsSelection == "")
							{
								screenshotFlag = !screenshotFlag;
								toggleButtons("screenshot");
								popupFlag = false;
							}
							//Quiz
							else if(touchLocation.x >= quizTexture.pixelInset.x && 
							touchLocation.x <= (quizTexture.pixelInset.x + quizTexture.pixelInset.width) 
							&& quickviewsSelection == "")
							{
								quizFlag = !quizFlag;
								toggleButtons("quiz");
								popupFlag = false;
							}
							//Help
							else if(touchLocation.x >= helpTexture.pixelInset.x && 
							touchLocation.x <= (helpTexture.pixelInset.x + helpTexture.pixelInset.width))
							{
								// Help clears every panel flag, helpFlag included, and raises
								// _showHelp in PlayerPrefs. Unlike the other buttons, it works
								// while a tab is open.
								toggleButtons("views");
								PlayerPrefs.SetInt("_showHelp", 1);
							}
							//Search
							else if(touchLocation.x >= searchTexture.pixelInset.x && 
							touchLocation.x <= (searchTexture.pixelInset.x + searchTexture.pixelInset.width)
							&& quickviewsSelection == "")
							{
								// Opens or closes the window that chooses between keyword search
								// and the full index.
								searchTypeFlag = !searchTypeFlag;
								toggleButtons("search");
								popupFlag = false;
							}
							}
					}
				}
				}
				}
			}
			
			// The save button sets _saveScreen. When _saveScreenshotFinished comes back as 1, the
			// notice timer starts, and both the local flag and the key are reset so the notice
			// starts only once.
			if(tookScreenshot && PlayerPrefs.GetInt("_saveScreenshotFinished") == 1)
			{
				screenshotMessage = true;
				screenshotMessageTime = Time.time;
				
				tookScreenshot = false;
				PlayerPrefs.SetInt("_saveScreenshotFinished", 0);
			}
			
			// Same handshake for emailing, without a notice.
			if(tookEmailingScreenshot && PlayerPrefs.GetInt("_emailScreenshotFinished") == 1)
			{
				tookEmailingScreenshot = false;
				PlayerPrefs.SetInt("_emailScreenshotFinished", 0);
			}
			
			if(PlayerPrefs.GetInt("_playTutorialMovie") == 1)
			{
				PlayerPrefs.SetInt("_playTutorialMovie", 0);
			}
				

			string region;
			string qvID;
			
			// The flag and the ID are cleared before the lookup, so each request runs once. The
			// region is matched in lower case against fixed names that differ from the tab names:
			// back maps to spineViews, and shoulder and arm maps to shoulderViews. An unknown
			// region or a missing ID runs nothing, but the last log line still prints.
			if(PlayerPrefs.GetInt("_choseQV") == 1)
			{
				print("Choosing a QV...");
				PlayerPrefs.SetInt("_choseQV", 0);

				region = PlayerPrefs.GetString("_chosenRegionID");
				qvID = PlayerPrefs.GetString("_chosenQVID");
				PlayerPrefs.SetString("_chosenQVID", "");
				
				Debug.Log("Region: " + region + " QV: " + qvID);
				
				if(region.ToLower() == "head")
				{
					if(headViews.ContainsKey(qvID)) 
					{	
						Debug.Log("HEAD");
						executeView(headViews[qvID] as QuickviewObject);
	
					}
				}
				else if(region.ToLower() == "shoulder and arm")
				{
					if(shoulderViews.ContainsKey(qvID)) 
					{	
						Debug.Log("SHOULDER");
						executeView(shoulderViews[qvID] as QuickviewObject);
	
					}
				}
				else if(region.ToLower() == "neck")
				{
					if(neckViews.ContainsKey(qvID)) 
					{	
						Debug.Log("NECK");
						executeView(neckViews[qvID] as QuickviewObject);
	
					}
				}
				else if(region.ToLower() == "hip")
				{
					if(hipViews.ContainsKey(qvID))
					{
						Debug.Log("HIP");
						executeView(hipViews[qvID] as QuickviewObject);
	
					}
				}
				else if(region.ToLower() == "pelvis")
				{
					if(pelvisViews.ContainsKey(qvID))
					{
						Debug.Log("PELVIS");
						executeView(pelvisViews[qvID] as QuickviewObject);
					}
				}
				else if(region.ToLower() == "abdomen")
				{
					if(abdomenViews.ContainsKey(qvID))
					{
						Debug.Log("ABDOMEN");
						executeView(abdomenViews[qvID] as QuickviewObject);
	
					}
				}
				else if(region.ToLower() == "back")
				{
					if(spineViews.ContainsKey(qvID))
					{
						Debug.Log("SPINE/BACK");
						executeView(spineViews[qvID] as QuickviewObject);
	
					}
				}
				else if(region.ToLower() == "forearm and hand")
				{
					if(handViews.ContainsKey(qvID))
					{
						Debug.Log("FOREARM/HAND");
						executeView(handViews[qvID] as QuickviewObject);

					}
				}
				else if(region.ToLower() == "foot")
				{
					if(footViews.ContainsKey(qvID))
					{
						Debug.Log("FOOT");
						executeView(footViews[qvID] as QuickviewObject);

					}
				}
				else if(region.ToLower() == "thorax")
				{
					if(thoraxViews.ContainsKey(qvID))
					{
						Debug.Log("THORAX");
						executeView(thoraxViews[qvID] as QuickviewObject);
					}
				}
				else if(region.ToLower() == "leg")
				{
					if(legViews.ContainsKey(qvID))
					{
						Debug.Log("LEG");
						executeView(legViews[qvID] as QuickviewObject);

					}
				}
				
				Debug.Log(qvID + " was chosen");
			}
		}
		else
		{
			
			// Before initialization the camera fills the screen and the bottom toolbar is hidden
			// on every frame.
			mainScriptReference.mainCamera.camera.rect = new Rect(0, 0, 1, 1);
			toggleControls(false);
		}
	}
	
	/// <summary>
	/// Draws the GUI each frame. Before content loads, it shows only the debug gate. After
	/// initialization it handles pin labels, viewport layout, the one open panel, the arrow pad,
	/// selection buttons, search state and the breadcrumb, in that drawing order.
	/// </summary>
	public void OnGUI()
	{
		GUI.skin = vbSkin;
		
		// While _load_content is -1, the Start button appears only while the G key is held. It
		// sets _load_content to 0 and ends the gate.
		if(loadContent == -1 && !contentLoaded)
		{
			if(Input.GetKey("g"))
			{
				if(GUI.Button(new Rect(11, 89, 128, 32), "Start"))
				{
					PlayerPrefs.SetInt("_load_content", 0);
					contentLoaded = true;
				}
			}
		}
		else if (timelineManagerFunctionsReference.initialized == true)
		{
			contentLoaded = true;
	
			// Drawn first, so the bars and panels drawn later cover the pin labels.
			referenceManager.pinManager().drawActivePinLabels();
			
			if(!quizzingMode)
				GUI.Box(new Rect(0, 0, Screen.width, topBarHeight), "", "whiteBox");
			
			if(lastHeight != Screen.height || lastWidth != Screen.width || 
				quickviewsFlag != lastQuickviewsFlag || quickviewsTabWidth != lastQuickviewsTabWidth ||
				quizzingMode != lastQuizzingMode)
			{
				lastHeight = Screen.height;
				lastWidth = Screen.width;
				lastQuickviewsFlag = quickviewsFlag;
				lastQuickviewsTabWidth = quickviewsTabWidth;
				lastQuizzingMode = quizzingMode;
	
				float left = 0;
				float joystickX = 76;
				
				float top = 0;
				
				Debug.Log("Quizzing: " + quizzingMode);
				
				if(quizzingMode == true)
				{
					top = 0;
				}
				else
				{
					// Viewport fractions: topBarHeight / Screen.height, with float.Parse turning
					// the int into a float. For a 1024-pixel screen, top is 43/1024 ≈ 0.042 and
					// bottom 59/1024 ≈ 0.058, so the camera rect is y 0.058, height ≈ 0.900.
					top =  topBarHeight / float.Parse(Screen.height+"");
				}
	
				float bottom = (bottomBarHeight/float.Parse(Screen.height+""));
				
				mainScriptReference.mainCamera.camera.rect = new Rect(left, bottom, 1-left, 1-(top+bottom));
				
				// Places the joystick at screen point (76, Screen.height - 170), about 170 pixels
				// below the top, at depth 5 through the GUI camera.
				mainScriptReference.p = new Vector3(joystickX, Screen.height - 170, 5);
				mainScriptReference.q = mainScriptReference.GUICamera.camera.ScreenToWorldPoint(mainScriptReference.p);
				
				mainScriptReference.joystick.transform.position = mainScriptReference.q;
				
				// Scales the joystick against the starting screen height. With initScreenHeight
				// 1024 and a 768-pixel screen, the scale is 0.225 × 1024 / 768 = 0.3.
				float movingScale = (0.225f * mainScriptReference.initScreenHeight/Screen.height);
				mainScriptReference.joystick.transform.localScale = new Vector3(movingScale, movingScale, movingScale);
				
				//hacking reset of wheel for size
				mainScriptReference.wheel.guiTexture.pixelInset = new Rect(15, Screen.height - mainScriptReference.wheel.guiTexture.pixelInset.height - 168, 120, 120);
			}
			
			// Window ID 0 is shared by tools, draw, screenshot and search type, which is possible
			// only because the else-if chain draws one of them. The draw window is hidden while a
			// capture is pending or the saved notice is up. Quiz draws through the quiz manager,
			// not a window.
			if(toolsFlag) toolsRect = GUI.Window(0, toolsRect, displayTools , "", "toolsBG");
			else if(drawFlag)
			{
				if(!tookScreenshot && !screenshotMessage && !tookEmailingScreenshot) 
					drawRect = GUI.Window(0, drawRect, displayDraw , "", "drawBG");
			}
			else if(screenshotFlag) screenshotRect = GUI.Window(0, screenshotRect, displayScreenshot , "", "screenshotBG");
			else if(quizFlag) referenceManager.quizManager().showQuizThumbs();
			else if(definitionFlag) definitionRect = GUILayout.Window(1, definitionRect, displayDefinition, "", "noBG");
			else if(helpFlag) helpRect = GUI.Window(3, helpRect, displayHelp, "", "noBG");
			else if(searchTypeFlag) searchTypeRect = GUI.Window(0, searchTypeRect, displaySearchType , "", "searchBG");
			
			//checking for orientation and adjusting accordingly
			if((ppOrientation >= 2 && quickviewsFlag == true) || testLandscape) landscapeOffset = 27;
			else landscapeOffset = 0;
			
			// The arrow pad and the selection buttons show only when the main script is ready, no
			// tab is open and the quiz panel is closed.
			if(mainScriptReference.readyForGUI && 
				quickviewsSelection == "" && quizFlag != true)
			{
				//up
				if(!screenshotMode && joystickOn)
				{
					// RepeatButton returns true on every frame it is held. The drag also needs the
					// mouse inside the screen, the left button held and no camera animation, and
					// it moves at twice dragBodySpeed. Up and down sit at x 62, left at 11 and
					// right at 108, forming a cross from y 104 to 234.
					if(GUI.RepeatButton(new Rect(0 + 62, navTop, arrowSize, arrowSize), new GUIContent("", "Up Arrow"), "arrowUp"))
					{
						if(Input.mousePosition.x >= 0 && Input.mousePosition.x <= Screen.width && 
						Input.mousePosition.y >= 0 && Input.mousePosition.y <= Screen.height)
						{
							if(Input.GetMouseButton(0) && !cameraFunctionsReference.animating) 
							{
								guiFunctionsReference.dragBody(0, mainScriptReference.dragBodySpeed*2);
							}
						}
					}
					
					//down		
					if(GUI.RepeatButton(new Rect(0 + 62, 202, arrowSize, arrowSize), new GUIContent("", "Down Arrow"), "arrowDown"))
					{
						if(Input.mousePosition.x >= 0 && Input.mousePosition.x <= Screen.width && 
						Input.mousePosition.y >= 0 && Input.mousePosition.y <= Screen.height)
						{
							if(Input.GetMouseButton(0) && !cameraFunctionsReference.animating) 
							{
								guiFunctionsReference.dragBody(0, -mainScriptReference.dragBodySpeed*2);
							}
						}
					}
					
					//left
					if(GUI.RepeatButton(new Rect(0 + 11, 155, arrowSize, arrowSize), new GUIContent("", "Left Arrow"), "arrowLeft"))
					{
						if(Input.mousePosition.x >= 0 && Input.mousePosition.x <= Screen.width && 
						Input.mousePosition.y >= 0 && Input.mousePosition.y <= Screen.height)
						{
							if(Input.GetMouseButton(0) && !cameraFunctionsReference.animating) 
							{
								guiFunctionsReference.dragBody(-mainScriptReference.dragBodySpeed*2, 0);
							}
						}
					}
					
					//right
					if(GUI.RepeatButton(new Rect(0 + 108, 155, arrowSize, arrowSize), new GUIContent("","Right Arrow"), "arrowRight"))
					{
						if(Input.mousePosition.x >= 0 && Input.mousePosition.x <= Screen.width && 
						Input.mousePosition.y >= 0 && Input.mousePosition.y <= Screen.height)
						{
							if(Input.GetMouseButton(0) && !cameraFunctionsReference.animating) 
							{
								guiFunctionsReference.dragBody(mainScriptReference.dragBodySpeed*2, 0);
							}
						}
					}
				}
				else
				{
					// Turned off here on every pass while the pad is hidden. The Joystick On
					// button in displayTools turns them back on.
					mainScriptReference.joystick.renderer.enabled = false;
					mainScriptReference.wheel.guiTexture.enabled = false;
				}
				
				if(selectionFunctionsReference.lastSelectedObject != null)
				{ 
					// Touch(true) is evaluated only after a click, because && short-circuits.
					// Passing true leaves the arrow band out of the test; these buttons sit inside
					// that band.
					if(GUI.Button(new Rect(20, 250, 108, 32), "Show" ) && !Touch(true))
					{
						guiFunctionsReference.solidSelectedObjects();
						guiFunctionsReference.showSelectedObjects();
					}
					
					if(GUI.Button(new Rect(20, 282, 108, 32), "Fade") && !Touch(true))
					{
						guiFunctionsReference.showSelectedObjects();
						guiFunctionsReference.transparentSelectedObjects();
						
					}
					
					if(GUI.Button(new Rect(20, 314, 108, 32), "Hide" ) && !Touch(true))
					{
						guiFunctionsReference.hideSelectedObjects();
						referenceManager.pinManager().hidePinsForSelected();
					}
					
					// navBottom tracks the lowest stacked button so Touch can size the arrow band.
					// With an object selected outside screenshot mode it ends at 346 + 32 + 32 =
					// 410. With nothing selected it ends at 250 + 32 = 282.
					navBottom = 346;
					
					// The else belongs to the inner if, so in quizzing mode the whole pin button
					// pair is skipped and navBottom stays at 346.
					if(!quizzingMode)
					if(referenceManager.pinManager().areSelectionsPinsOn())
					{
						if(GUI.Button(new Rect(20, navBottom, 108, 32), "Hide Pins")) 
						{
							referenceManager.pinManager().hidePinsForSelected();
						}
						
						navBottom += 32;
					}
					else
					{
						if(GUI.Button(new Rect(20, navBottom, 108, 32), "Show Pins")) 
						{
							Debug.Log("Hit button");
							referenceManager.pinManager().showPinsForSelected();
						}
						
						navBottom += 32;
					}
				}
				else
				{
					navBottom = 250;
				}
				
				if(!screenshotMode)
				{
					if(referenceManager.textureSwapper().usingAltTextures == true)
					{
						if(GUI.Button(new Rect(20, navBottom, 108, 32), "Landmarks Off") && !Touch(true))
							referenceManager.textureSwapper().swapMaps(false);
					}
					else
					{
						if(GUI.Button(new Rect(20, navBottom, 108, 32), "Landmarks On") && !Touch(true))
							referenceManager.textureSwapper().swapMaps(true);
					}
					
					navBottom += 32;
				}
				
				if(screenshotMessage)
				{
					// The notice appears from 0.5 to 3.5 seconds after the save finished and is
					// cleared after 3.5. During the first half second nothing happens.
					if(Time.time - screenshotMessageTime < 3.5f && Time.time - screenshotMessageTime > 0.5f)
					{
						string screenshotString = "Screenshot saved to Photos.";
						Vector2 screenshotSize = GUI.skin.GetStyle("addedObject").CalcSize(new GUIContent(screenshotString));
						// The box width is the measured text plus 10, placed at the right edge 50
						// pixels above the bottom bar.
						GUI.Box(new Rect(Screen.width - (screenshotSize.x + 10), Screen.height - (bottomBarHeight + screenshotSize.y + 50), screenshotSize.x + 10, screenshotSize.y * 2), screenshotString, "addedObject");
					}
					else
					{
						if(Time.time - screenshotMessageTime >= 3.5f) screenshotMessage = false;
					}
				}
						
				if(mainScriptReference.shiftDown == true) GUI.Label(new Rect((Screen.width-137)/2, 0, 137, topBarHeight), "Multiple Select On", "topBarTextRed");
				
				//threw view name in here as it's easiest way to know when to dismiss it
				if(!quizzingMode)
					if(GUI.Button(new Rect(10, 0, 300, topBarHeight), quickviewsFullName, "topBarText")) timelineManagerFunctionsReference.initTimeline(quickviewsTimeline);
				
				// The added notice lasts 3 seconds. After that addedDisplay is emptied, which lets
				// the breadcrumb draw again.
				if(addedDisplay != "" && !(Time.time - addedTime >= 3 ) ) displayAddedObject(addedDisplay);
				else addedDisplay = "";
				
				// Top padding, in pixels, of the text within each result row.
				int dropHeight = 14;
				
				// Only desktop testing shows a typed field. On devices searchFlag is dropped at
				// once unless the keyboard path is pending.
				if(searchFlag == true)
				{
					if(testDesktop)
					{
						GUI.Box(searchRect, "");
						
						searchString = GUI.TextField(new Rect(searchRect.x + 18 , searchRect.y - 1, searchRect.width - 36, searchRect.height), searchString, "searchText");
						
						if(!searchFunctionsReference.isSearching())
						{
							searchingIndicator = "";
					
							searchRect = new Rect(Screen.width - 308, 5, 296, 32);
							
							// A search needs at least 3 characters once spaces are removed. For
							// example, "a b" becomes "ab" and shows the too-short message, while
							// "arm" searches.
							if(GUI.Button(new Rect(searchRect.x - 40, 5, 40, 32), "Search"))
							{
								lastSearchString = searchString;
								removeSpacesString = searchString.Replace(" ", "") ;
				
								if(removeSpacesString.Length > 2)
								{
									searchFunctionsReference.search(searchString);
				
									showSearchResults = true;
									stringTooSmall = false;
								}
								else
								{
									showSearchResults = false;
									stringTooSmall = true;
								}
							}
					
							// The first Close hides the results, and a second Close clears the
							// text.
							if(GUI.Button(new Rect(searchRect.x + searchRect.width - 33, 5, 40, 32), "Close"))
							{
								if(showSearchResults == true)
									showSearchResults = false;
								else
									searchString = "";	
							}
						}
					}
					else if(!kbWasOpened) searchFlag = false;
				}
				
				if(kbWasOpened == true)
				{
					// New text or a gender change runs a fresh search. The same text reshows the
					// previous results without searching again.
					if(lastSearchString != searchString || searchFunctionsReference.changedGender == true)
					{
						kbWasOpened = false;
				
						lastSearchString = searchString;
						removeSpacesString = searchString.Replace(" ", "") ;
		
						if(removeSpacesString.Length > 2)
						{
							searchFunctionsReference.search(searchString);
							showSearchResults = true;
							stringTooSmall = false;
						}
						else
						{
							showSearchResults = false;
							stringTooSmall = true;
						}
					}
					else if(lastSearchString == searchString)
					{
						kbWasOpened = false;
	
						lastSearchString = searchString;
						removeSpacesString = searchString.Replace(" ", "") ;
		
						if(removeSpacesString.Length > 2)
						{
							showSearchResults = true;
							stringTooSmall = false;
						}
						else
						{
							showSearchResults = false;
							stringTooSmall = true;
						}
					}
				}
				
				
				// Default panel sized for a full page: 660 pixels tall, right edge 21 pixels from
				// the screen edge. On a 1024-pixel screen it starts at y 1024 - 660 - 59 = 305.
				searchResultsRect = new Rect(Screen.width - (searchResultsWidth + 21), 
											Screen.height - (searchItemHeight*(resultsPerPage+1)) -  bottomBarHeight,
											searchResultsWidth, searchItemHeight*(resultsPerPage+1));
				searchResultsHeight = searchResultsRect.height;
				
				if(searchFunctionsReference.isSearching())
				{
					// "Searching..." is 12 characters, so after 20 dots, about 3 seconds, it
					// reaches 32 and starts over.
					if(searchingIndicator == "")
					{
						lastSearchTime = Time.time;
						searchingIndicator = "Searching...";
					}
					else if(Time.time - lastSearchTime >= .15f)
					{
						lastSearchTime = Time.time;
						if(searchingIndicator.Length < 32) searchingIndicator = searchingIndicator + ".";
						else searchingIndicator = "Searching...";
					}
					
					// A single row above the bottom bar, with 1-pixel blueBox borders on the left,
					// right and top.
					GUI.Box(new Rect(searchResultsRect.x, Screen.height - bottomBarHeight - searchItemHeight, searchResultsRect.width, searchItemHeight), "", "breadcrumbBG");
					GUI.Label(new Rect(searchResultsRect.x + 5, Screen.height - bottomBarHeight - searchItemHeight + dropHeight, searchResultsRect.width, searchItemHeight), searchingIndicator, "resultsText" );
					GUI.Box(new Rect(searchResultsRect.x - 1, Screen.height - bottomBarHeight - searchItemHeight, 1, searchItemHeight),"" , "blueBox");
					GUI.Box(new Rect(searchResultsRect.x + searchResultsRect.width, Screen.height - bottomBarHeight - searchItemHeight, 1, searchItemHeight),"" , "blueBox");
					GUI.Box(new Rect(searchResultsRect.x - 1, Screen.height - bottomBarHeight - searchItemHeight, searchResultsRect.width + 2, 1),"" , "blueBox");
				
					resultsPage = 0; //always start a new search on the first page
				}
				
				if(stringTooSmall)
				{
					GUI.Box(new Rect(searchResultsRect.x, Screen.height - bottomBarHeight - searchItemHeight, searchResultsRect.width, searchItemHeight), "", "breadcrumbBG");
					GUI.Label(new Rect(searchResultsRect.x + 5, Screen.height - bottomBarHeight - searchItemHeight + dropHeight, searchResultsRect.width, searchItemHeight),"Please provide a search string of at least 3 characters.", "resultsText" );
					searchResultsHeight = searchItemHeight;
						
					//making border
					GUI.Box(new Rect(searchResultsRect.x - 1, Screen.height - bottomBarHeight - searchItemHeight, 1, searchResultsHeight),"" , "blueBox");
					GUI.Box(new Rect(searchResultsRect.x + searchResultsRect.width, Screen.height - bottomBarHeight - searchItemHeight, 1, searchResultsHeight),"" , "blueBox");
					GUI.Box(new Rect(searchResultsRect.x - 1, Screen.height - bottomBarHeight - searchItemHeight, searchResultsRect.width+2, 1),"" , "blueBox");
				}
				
				// The results panel shows only once the search is done. Its height depends on the
				// count, and only rows near the scroll position are laid out.
				if(showSearchResults == true && !searchFunctionsReference.isSearching())
				{
					
					Array results = searchFunctionsReference.getLatestResults();
					string resultsDirectoryString = "";
					
					//References to what object we're adding/selecting, if any
					int objForQuery = -1;
					
					if(results != null)
					{
						//get our results height
						if(results.length <= resultsPerPage)
						{
							// Up to 14 results give n × 44 + 14, so 3 results give 146. Zero
							// results give 14, equal to dropHeight, which is then raised to one
							// 44-pixel row for the empty message.
							searchResultsHeight = (results.length * searchItemHeight) + dropHeight;
							if(searchResultsHeight == dropHeight) searchResultsHeight = searchItemHeight;
						}
						else 
						{
							//check to see if we're on the last page
					        int activeRows = 0;
							// With more than 14 results and resultsPage at 0, the first test
							// holds, so the panel is 15 rows = 660 pixels tall.
							if(results.length >= (resultsPerPage * (resultsPage+1) )) activeRows = resultsPerPage+1;
							else activeRows = (results.length % resultsPerPage)+1;
								
							searchResultsHeight = activeRows*searchItemHeight;
						}
												
						// Rebuilt with the real height so the panel's bottom rests on the bottom
						// bar.
						searchResultsRect = new Rect(Screen.width - (searchResultsWidth + 21), Screen.height - searchResultsHeight - bottomBarHeight, searchResultsWidth, searchResultsHeight);
						
						//Begin our ScrollView, same as a Vector2 in Flex
						searchScrollPosition = GUI.BeginScrollView(searchResultsRect, searchScrollPosition, new Rect(0, 0, searchResultsWidth, searchResultsHeight * Mathf.Ceil( (float)results.length/resultsPerPage ) ) );
						
						if(results.length > 0)
						{	
							//Draw our Box
							GUI.Box(new Rect(0, 0, searchResultsRect.width, Mathf.Max((results.length * searchItemHeight) + 30, searchResultsHeight * Mathf.Ceil( (float)results.length/resultsPerPage )) ), "", "breadcrumbBG");
							
							// Estimates the row under the scroll offset and lays out only rows
							// within 28 of it. For 100 results scrolled to 880, 880 / 4400 × 99 =
							// 19.8 gives 19, so rows 0 to 47 are drawn. Rows keep their absolute y
							// of j × 44.
							int currentResult = (int)Mathf.Floor(searchScrollPosition.y/(results.length * searchItemHeight) * (results.length - 1));
							int firstResult = Mathf.Clamp(currentResult - resultsPerPage*2, 0,results.length - 1);
							int lastResult = Mathf.Clamp(currentResult + resultsPerPage*2, 0, results.length - 1);
							
							for(int i = firstResult; i <= lastResult; i++)
							{
								int j = i;
								
								GameObject go = null;
								bool visible = true;
								
								//test to see if it's one of the added objects is in current quickview
								go = xmlFunctionsReference.gamObjHash[((results[i] as ResultObject).val)] as GameObject;
								
								if(go == null)
								{
									visible = false;
								}
								else if(go.transform.renderer == null) //then it's a group and we have to check the children..
								{
									int children = utilityFunctionsReference.findGroupVisibility(go);
									
									if(children == 0)
									{
										//check to see if it was an added object
										if(visibilityFunctionsReference.addedObjects[go.transform.GetInstanceID()] == null) visible = false;
									}
								}
								else
								{
									visible = go.transform.renderer.enabled;
								}
								
								GUI.Label(new Rect(230, j*searchItemHeight + dropHeight, 100, searchItemHeight), (results[i] as ResultObject).system, "resultsText"); 
								
								string resultName = (results[i] as ResultObject).origStr;							

								// Long names are capped at 220 pixels wide and wrapped, so the
								// height grows to fit and the name does not run into the system
								// column at x 230.
								Vector2 itemDimensions = GUI.skin.GetStyle("resultsText").CalcSize(new GUIContent(resultName));
								if(itemDimensions.x > 220) 
								{
									itemDimensions.x = 220;
									itemDimensions.y = GUI.skin.GetStyle("resultsText").CalcHeight(new GUIContent(resultName), 220);
								}
																
								//unclickable because it's already there..
								if(!visible)
								{
									//ADD BUTTON
									if(GUI.Button(new Rect(5, j*searchItemHeight + dropHeight, itemDimensions.x, itemDimensions.y), resultName, "resultsText") ||
									GUI.Button(new Rect(searchResultsRect.width - 69, j*searchItemHeight + dropHeight, 32, searchItemHeight), "Add", "resultsText"))
									{
										// Adding shows the object, closes the panel and starts the
										// 3-second added notice.
										visibilityFunctionsReference.showObjectByID((results[i] as ResultObject).val.ToString());
										showSearchResults = false;
										
										addedTime = Time.time;
										addedDisplay = (results[i] as ResultObject).origStr;
									}
								}
								//CLICKABLE, done in by sections so select has rounded corners..
								else 
								{
									if(GUI.Button(new Rect(5, j*searchItemHeight + dropHeight, itemDimensions.x, itemDimensions.y), resultName, "resultsText") ||
									GUI.Button(new Rect(searchResultsRect.width - 81, j*searchItemHeight + dropHeight, 42, searchItemHeight), "Select", "resultsText"))
									{
										// Unless multiple select is on, earlier selections are
										// dropped. Setting lastSelectedObject makes the breadcrumb
										// and definition follow the new choice.
										if(!mainScriptReference.shiftDown)
										{
											selectionFunctionsReference.deselectAll("placeholder");
										}
									
										visibilityFunctionsReference.showObjectByID((results[i] as ResultObject).val.ToString());
										selectionFunctionsReference.selectObjectByID((results[i] as ResultObject).val.ToString());
										
										selectionFunctionsReference.lastSelectedObject = (xmlFunctionsReference.gamObjHash[((results[i] as ResultObject).val)] as GameObject);
										showSearchResults = false;
									}
								}
								
								//GO TO
								GUI.Label(new Rect(searchResultsRect.width - 43, j*searchItemHeight - 1 + dropHeight, 4, searchItemHeight), "|", "resultsText" );
								if(GUI.Button(new Rect(searchResultsRect.width - 37, j*searchItemHeight + dropHeight, 37 , searchItemHeight), "Go To", "resultsText"))
								{
									// Go To clears the selection whether or not the object was
									// visible, then selects it, prepares visibility for the zoom,
									// shows it and zooms to it.
									selectionFunctionsReference.deselectAll("placeholder");
									selectionFunctionsReference.selectObjectByID((results[i] as ResultObject).val.ToString());
									visibilityFunctionsReference.setZoomVisibility();
									visibilityFunctionsReference.showObjectByID((results[i] as ResultObject).val.ToString());
									visibilityFunctionsReference.zoomObjectByID((results[i] as ResultObject).val.ToString());
									selectionFunctionsReference.lastSelectedObject = (xmlFunctionsReference.gamObjHash[((results[i] as ResultObject).val)] as GameObject);
									showSearchResults = false;
								}
								
							}
						}
						else 
						{	
							GUI.Box(new Rect(0, 0, searchResultsRect.width, searchItemHeight), "", "breadcrumbBG");
							GUI.Label(new Rect(5, (0 + dropHeight), searchResultsRect.width, searchItemHeight), "Your search returned 0 results.", "resultsText");
						}
						
						GUI.EndScrollView();
						
						if(showSearchAZIndex == true)
						{
							Array alphabetArray = new Array (new string[]{"0","A","B","C","D","E","F","G","H","I","J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z"});
							
							// Index rows are the panel height / 27, clamped between 20 and 25. A
							// 660-pixel panel gives about 24.4; a 146-pixel panel gives 20, and
							// the column then reaches above the panel because its bottom lines up
							// with the panel bottom.
							float indexItemHeight = Mathf.Max(Mathf.Min(searchResultsRect.height / 27, 25), 20);
							
							int indexTop = (int)(searchResultsRect.y + searchResultsRect.height - (indexItemHeight * alphabetArray.length));
							
							GUI.Box(new Rect(searchResultsRect.x + searchResultsRect.width + 1, indexTop, 20, indexItemHeight * alphabetArray.length), "", "breadcrumbBG");
									
							for(int i = 0; i < alphabetArray.length; i++)
							{
								// Jumps to the first result whose first letter, in lower case,
								// compares at or after the chosen letter, or to the last result if
								// none does. With results starting a, a, b, c, choosing B scrolls
								// to 2 × 44 = 88.
								if(GUI.Button(new Rect(searchResultsRect.x + searchResultsRect.width + 1, indexTop + indexItemHeight*i, 20, 20), "  " + alphabetArray[i],  "resultsText") )
								{
									int item = 0;
									int resultIndex = -1;
									string checkingString = "";
									
									//cycle forward, stop when we fall before alphabet string
									for(item = 0; item < results.length; item++)
									{
										checkingString = (results[item] as ResultObject).origStr.Substring(0, 1).ToLower();
										
										if(System.String.Compare(checkingString, (alphabetArray[i] as string).ToLower()) >= 0)
										{
											resultIndex = item;
											break;
										}
									}
									
									
									if(resultIndex == -1) resultIndex = results.length - 1;
									
									searchScrollPosition.y = resultIndex*searchItemHeight;
								}
							}
							
							//line at top
							GUI.Box(new Rect(searchResultsRect.x + searchResultsRect.width, indexTop + 1, 1, indexItemHeight * alphabetArray.length), "", "blueBox");
							GUI.Box(new Rect(searchResultsRect.x + searchResultsRect.width, indexTop + 1, 20, 1), "", "blueBox");
							
							// Saved so touchingSearchResults and Touch count the A–Z column as
							// part of the panel.
							AZIndexRect = new Rect(searchResultsRect.x + searchResultsRect.width + 1, indexTop, 20, indexItemHeight * alphabetArray.length);
						}
						//Border around results
						GUI.Box(new Rect(searchResultsRect.x -  1, searchResultsRect.y, 1, searchResultsHeight), "", "blueBox");
						GUI.Box(new Rect(searchResultsRect.x + searchResultsRect.width, searchResultsRect.y, 1, searchResultsHeight), "", "blueBox");
						GUI.Box(new Rect(searchResultsRect.x - 1, Screen.height - bottomBarHeight - searchResultsHeight, searchResultsRect.width + 2, 1), "", "blueBox");
					}
				}
				
				//only display this when we're not searching or showing the current search results
				if(!showSearchResults && !searchFunctionsReference.isSearching() && addedDisplay == "" && !stringTooSmall && !quizzingMode)
					displayBreadcrumb(selectionFunctionsReference.lastSelectedObject);
					
			}//end loaded check
			
			//when Quickviews are closing, refill with white since the GUI don't no how to do it..
			if(quickviewsFlag == true && genderChanged) 
			{
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - bottomBarHeight - topBarHeight), "", "whiteBox");
				genderChanged = false;
			}
			
		}//end timelineManagerFunctionsReference.initialized == true
	
	}
	
	/// <summary>
	/// Help window contents. The page width is 962, 1024, 733 or 768 depending on landscapeFlag and
	/// quickviewsFlag. Clear buttons over the title image switch activeHelpTab, and the window is
	/// re-anchored to the bottom bar from the height of the measured text.
	/// </summary>
	public void displayHelp(int windowID)
	{
		//analog to column widths for the images above - display as appropriate
		float helpPageWidth = 0;
		string helpDefinitionStyle = "";
		
		string helpString = ""; //the actual content
		float helpHeight = 0;
		
		//left edge of the help page
		float helpOffset = 0;
		
		//indent content for ScrollView
		float scrollIndent = 6;
		
		Rect closeRect, useViewsRect, adjustViewsRect, selectStructuresRect, showFadeHideRect,
			viewDefinitionsRect, searchStructuresRect, troubleshootRect, playTutorialRect;
		
		// Each layout has its own close button position and seven title hit rects at y 31, each
		// shifted right by scrollIndent.
		if(landscapeFlag == true)
		{
			if(quickviewsFlag == true) //then shifted right..
			{
				helpPageWidth = 1024 - 62;
				helpDefinitionStyle = "definitionLandText";
				//help exit button
				closeRect = new Rect(919, 0, 45, 30);
				
				helpOffset = quickviewsTabWidth;
				
				//title bar icons
				useViewsRect = new Rect(0 + scrollIndent, 31, 137, 30);
				adjustViewsRect = new Rect(137 + scrollIndent, 31, 138, 30);
				selectStructuresRect = new Rect(275 + scrollIndent, 31, 139, 30);
				showFadeHideRect = new Rect(414 + scrollIndent, 31, 138, 30);
				viewDefinitionsRect = new Rect(552 + scrollIndent, 31, 137, 30);
				searchStructuresRect = new Rect(689 + scrollIndent, 31, 136, 30);
				troubleshootRect = new Rect(825 + scrollIndent, 31, 137, 30);
				
				//play tutorial
				playTutorialRect = new Rect(helpRect.width - 115, helpRect.height - 40, 108, 35);
			}
			else
			{
				helpPageWidth = 1024;
				helpDefinitionStyle = "definitionLandTextLong";
				closeRect = new Rect(981, 0, 45, 30);
				
				useViewsRect = new Rect(0+scrollIndent, 31, 149, 30);
				adjustViewsRect = new Rect(149+scrollIndent, 31, 146, 30);
				selectStructuresRect = new Rect(295+scrollIndent, 31, 146, 30);
				showFadeHideRect = new Rect(441+scrollIndent, 31, 148, 30);
				viewDefinitionsRect = new Rect(589+scrollIndent, 31, 146, 30);
				searchStructuresRect = new Rect(735+scrollIndent, 31, 146, 30);
				troubleshootRect = new Rect(881+scrollIndent, 31, 143, 30);
				
				//play tutorial
				playTutorialRect = new Rect(helpRect.width - 115, helpRect.height - 40, 108, 35);
			}
		}
		else
		{
			if(quickviewsFlag == true) //then shifted right..
			{
				helpPageWidth = 768 - 35;
				helpDefinitionStyle = "definitionPortText";
				//help exit button
				closeRect = new Rect(689, 0, 45, 30);
				
				helpOffset = quickviewsTabWidth;
				
				//title bar icons
				useViewsRect = new Rect(0 + scrollIndent, 31, 78, 30);
				adjustViewsRect = new Rect(78 + scrollIndent, 31, 91, 30);
				selectStructuresRect = new Rect(169 + scrollIndent, 31, 111, 30);
				showFadeHideRect = new Rect(280 + scrollIndent, 31, 111, 30);
				viewDefinitionsRect = new Rect(391 + scrollIndent, 31, 108, 30);
				searchStructuresRect = new Rect(499 + scrollIndent, 31, 122, 30);
				troubleshootRect = new Rect(621 + scrollIndent, 31, 112, 30);
				
				//play tutorial
				playTutorialRect = new Rect(helpRect.width - 115, helpRect.height - 40, 108, 35);
			}
			else
			{
				helpPageWidth = 768;
				helpDefinitionStyle = "definitionPortTextLong";
				closeRect = new Rect(725, 0, 45, 30);
				
				useViewsRect = new Rect(0+scrollIndent, 31, 92, 30);
				adjustViewsRect = new Rect(92+scrollIndent, 31, 92, 30);
				selectStructuresRect = new Rect(184+scrollIndent, 31, 117, 30);
				showFadeHideRect = new Rect(301+scrollIndent, 31, 118, 30);
				viewDefinitionsRect = new Rect(419+scrollIndent, 31, 113, 30);
				searchStructuresRect = new Rect(532+scrollIndent, 31, 119, 30);
				troubleshootRect = new Rect(651+scrollIndent, 31, 117, 30);
				
				//play tutorial
				playTutorialRect = new Rect(helpRect.width - 115, helpRect.height - 40, 108, 35);
			}
		}
		
		// The text is chosen by activeHelpTab. Any unrecognized tab falls back to a shorter
		// version of the introduction.
		if(activeHelpTab == "use_views") helpString = "Using Views to Get Started\n\nTo start your exploration of the human body, choose a View from the hundreds of thumbnail images organized regionally and by anatomical system. Tap on any thumbnail to launch a View, showing the region or anatomical structures of immediate interest. From there you can further adjust the View to see it from any angle and with any anatomical structures showing, faded, or hidden.\n\nThere are 11 tabs on the left margin of the screen: a Regional tab and 10 anatomical system tabs (e.g. Skeletal, Digestive, Circulatory.) You can use these tabs to quickly find the View that is the best starting point for your study.\n\nChoose the Regional tab when you want to view a particular section of the body (e.g., head, shoulder, hip). A menu of thumbnails appears, allowing you to locate the desired region and choose which level of dissection (e.g., skeletal only, skeletal and circulatory, etc.) you want to view. Tap on the thumbnail to launch the model you want to view in detail.\n\nChoose a system tab (e.g. Skeletal, Digestive, Circulatory) when you want to view an anatomical system in its entirety, specific organs, or the complex interplay of structures in an area. Each of these system tabs includes Views showing whole systems and relevant structures (including cross-sections of major organs), as well as areas where the chosen system has notable interconnections with other systems.\n\nIf you want to switch the gender of the model after you have launched the app, you may tap the Home icon and then tap on either the “Female” or the “Male” button. Alternatively, if you are in a View, tapping on the Actions icon will open a window containing a “Switch Gender” button that will return you to the thumbnail page, but with the opposite gender's Views now available. A “Switch Gender” button is also available on the main Reproductive and Urinary system tabs.\n\nTo view a tutorial video, tap on the “Tutorial” button at the right.";
		else if(activeHelpTab == "adjust_views") helpString = "Adjusting the View\n\nPan:  Swipe three fingertips across the screen to pan in any direction. You can also use the arrows on the virtual joystick to pan up, down, left or right.\n\nZoom in: Place the tips of your thumb and forefinger on the screen and move them apart to enlarge the structures within the view.\n\nZoom out: Place the tips of your thumb and forefinger on the screen and move them together, as if you are pinching, to increase the scope of the view.\n\nCenter:  To center the View on an anatomical structure, tap twice quickly, with one fingertip, on that structure.\n\nRotate or tilt:  Place one fingertip on the screen, then slowly drag your finger in the desired direction to tilt or rotate the model. You can also use the virtual joystick to rotate or tilt the model. To change the axis of rotation, tap twice quickly on any area of the model; that area becomes the new axis of rotation.\n\nRefresh position:  This button, in the Actions menu, moves the body back to the size and angle of the originally selected View. If you have changed the appearance of any of the structures (for example, hidden or faded them), those changes remain in place.\n\nRefresh view: Tap the name of the View located at the top left corner or the screen to return it to its initial state. Alternatively, you can tap the “Refresh View” button in the Actions menu.\n\nTo view a tutorial video, tap on the “Tutorial” button at the right.";
		else if(activeHelpTab == "select_structures") helpString = "Selecting Anatomical Structures\n\nSelecting a single anatomical structure: To select an anatomical structure, tap it once. The structure turns blue and a breadcrumb trail appears at the top of the screen, displaying hierarchical information about the structure, including its name (highlighted as the last term to the right). A second selection overrides the first selection (unless in Multiple Select mode; see below), so that only one structure at a time appears in blue. To deselect a selected structure, tap on it once.\n\nSelecting multiple anatomical structures: To select multiple anatomical structures, select the first structure you want to select, and then tap the “Multiple Select” button under the joystick.  The indicator at the top of the screen changes to “Multiple Select On.” Alternatively, you can tap on the “Multiple Select” button in the Actions menu. The Multiple Select mode allows you to select as many structures as you wish by tapping each structure once. All remain blue, but only the most recently selected structure selected is displayed in the breadcrumb trail at the top of the screen. To deselect any selected structure, tap on it once.\n\nSelecting an anatomical grouping: When any anatomical structure is selected, a breadcrumb trail appears at the top of the screen displaying hierarchical information about the structure, including that structure’s system (e.g., Skeletal System). To select any of the larger groupings, tap once on the desired name in the breadcrumb trail. The associated anatomical structures are added to the model if necessary, selected and displayed in blue.\n\nDeselecting structures: If Multiple Select mode is on, deselect a single structure by tapping on it again, or deselect all structures by tapping the “Deselect All” button under the joystick or in the Actions menu. If Single Select mode is on, tap on a white area of the screen to deselect a single structure, or tap on the selected structure itself.\n\nTo view a tutorial video, tap on the “Tutorial” button at the right.";
		else if(activeHelpTab == "show_fade_hide") helpString = "Showing, Hiding, and Fading Structures\n\nMaking structure(s) transparent: After selecting a structure, tap the “Fade” button under the virtual joystick to make it transparent. You can also use the “Fade” button in the Actions menu. To make all the structures around a selected structure transparent, go to the Actions menu and tap “Fade Others.” If no structure is selected, the “Fade Others” button makes all of the structures on screen transparent.\n\nHiding structure(s): After selecting a structure, tap the “Hide” button under the joystick to make it invisible. You can also use the “Hide” button in the Actions menu. To make all the structures around a selected structure invisible, go to the Actions menu and tap “Hide Others.”\n\nShowing hidden structure(s):  Immediately after selecting and hiding a structure, you can restore the structure to the View by tapping the “Show” button in the top left corner of the screen or in the Actions menu.\n\nIf you have performed other actions after hiding a structure (and it is therefore no longer selected), you can show all faded or hidden structures in the original View (along with any others you may have added to it) by tapping the “Show All” button in the Actions menu.\n\nSee the “Search Structures” tab for instructions on showing structures identified by name.\n\nToggling between show, fade and hide for selected structure(s): After selecting one or more structures, use two fingertips to tap once anywhere on the screen. The structures toggle from fully shown, to faded, to hidden, back to shown with each two-fingered tap.\n\nTo view a tutorial video, tap on the “Tutorial” button at the right.";
		else if(activeHelpTab == "view_definitions") helpString = "Viewing Definitions of Anatomical Structures\n\nTo view the definition of a structure, select the structure by tapping it once, then tap on the Definition icon at the bottom of the screen. A window opens showing the definition. The window remains open if you select a different structure, and the definition for the most recently selected structure is displayed.\n\nTo view a definition for a grouping of structures or a system, tap on a structure within that grouping. Then, tap on the name of the grouping in the breadcrumb trail at the top of the screen, and tap on the “Definition” icon at the bottom of the screen. A window opens showing the definition.\n\nTo close the definition window at any time, tap the “Done” button in the top right corner of the window or tap the “Definition” icon again.\n\nTo view a tutorial video, tap on the “Tutorial” button at the right.";
		else if(activeHelpTab == "search_structures") helpString = "Searching for Anatomical Structures\n\nTo search for an anatomical structure, tap on the Search”icon located at the bottom right of the screen. A keyboard appears. Type three or more letters of the structure you are searching for, then tap the “Done” button or the ”Return” button. A box appears above the search bar containing the search results, including the names of all relevant anatomical structures and the system to which each belongs.\n\nEach search result also displays the words “Add/Go To” or “Select/Go To” at the far right. Tapping on the word “Add” adds the structure to the View. Tapping on the word “Select” highlights the structure in the current View in blue. You may need to reposition your view to see the selected structure if it is outside your current frame or obscured by other anatomy. Tapping on the name of the structure in the search results is another way to add or select the structure to the View.\n\nTo automatically generate a new view featuring a structure you found via the search tool, tap on the words “Go To” in the search results. The app selects (or adds and selects) the structure, hides or fades obscuring structures, and repositions the image so that you can clearly see the desired structure.\n\nTo view a tutorial video, tap on the “Tutorial” button at the right.";
		else if(activeHelpTab == "troubleshoot") helpString = "Troubleshooting\n\n1. I'm having trouble occasionally with the app slowing down or crashing on my iPad.  What can I do?\n\nThis app combines high-definition, 3D graphics with extensive, interactive functionality.  Both are demanding of the iPad's memory and processor. Quitting other apps, power-cycling your device, or resetting your device should improve functionality.\n\nTo quit other apps, double-click the Home button on the bottom of your iPad to reveal all running apps. Then, tap and hold on one of the app icons in the bottom bar. When the red circle with the minus sign appears, tap that circle to quit the app. When you're done quitting all running apps, click the Home button twice to go back to your home screen.\n\nTo power-cycle your device, press and hold the Sleep/Wake button on top of your iPad until the “slide to power off” arrow appears.  Slide the arrow to the left.  After waiting a few seconds, press and hold the Sleep/Wake button to power on your iPad again.\n\nTo reset your device, press and hold the Sleep/Wake button and the Home button at the same time for at least ten seconds, until the Apple logo appears.\n\n2. When I search for “knee,” the only search returns are “Patella (knee cap)” and “Ligaments of the Knee.” How do I view the entire knee?\n\nUse the regional tab to access groups of structures that form a region or a joint. In the regional tab, there are views for shoulder, knee, elbow (cubital fossa), ankle and other regions of the body.\n\nThe search function returns results for over 2,500 individual structures, like patella, not for body regions or joints made from more than one structure.\n\n3. It can take a long time to add an entire group of structures.  Is there a faster way?\n\nUse the breadcrumb trail located below the View title at the top of the screen. For example, to add all the structures of the axial skeleton to View 10 in the skeletal tab, click on axial in the breadcrumb trail. To add the complete skeleton, click on Skeletal System.";
		else helpString = "Using Views to Get Started\n\nTo start your exploration of the human body, choose a View from the hundreds of thumbnail images organized regionally and by anatomical system. Tap on any thumbnail to launch a View, showing the region or anatomical structures of immediate interest. From there you can further adjust the View to see it from any angle and with any anatomical structures showing, faded, or hidden.\n\nThere are 11 tabs on the left margin of the screen: a Regional tab and 10 anatomical system tabs (e.g. Skeletal, Digestive, Circulatory.) You can use these tabs to quickly find the View that is the best starting point for your study.\n\nChoose the Regional tab when you want to view a particular section of the body (e.g., head, shoulder, hip). A menu of thumbnails appears, allowing you to locate the desired region and choose which level of dissection (e.g., skeletal only, skeletal and circulatory, etc.) you want to view. Tap on the thumbnail to launch the model you want to view in detail.\n\nChoose a system tab (e.g. Skeletal, Digestive, Circulatory) when you want to view an anatomical system in its entirety, specific organs, or the complex interplay of structures in an area. Each of these system tabs includes Views showing whole systems and relevant structures (including cross-sections of major organs), as well as areas where the chosen system has notable interconnections with other systems.\n\nTo view a tutorial video, tap on the “Tutorial” button at the right.";
		
		// Window height is the wrapped text height at the page width plus bottomBarHeight.
		helpHeight = GUI.skin.GetStyle("helpText").CalcHeight(new GUIContent(helpString), helpPageWidth) + bottomBarHeight;
		
		helpRect = new Rect(0 + helpOffset - scrollIndent, Screen.height - bottomBarHeight - helpHeight, helpPageWidth + scrollIndent, helpHeight);
		
		//draw our tutorial image, making sure to stagger it appropriately..
		GUILayout.Box(Resources.Load("help/" + helpPageWidth + "/" + activeHelpTab) as Texture2D, GUILayout.Width(helpPageWidth));
		
		//from left to right
		//first row
		if(GUI.Button(useViewsRect, "", "noBG")) activeHelpTab = "use_views";
		if(GUI.Button(adjustViewsRect, "", "noBG")) activeHelpTab = "adjust_views";
		if(GUI.Button(selectStructuresRect, "", "noBG")) activeHelpTab = "select_structures";
		if(GUI.Button(showFadeHideRect, "", "noBG")) activeHelpTab = "show_fade_hide";
		if(GUI.Button(viewDefinitionsRect, "", "noBG")) activeHelpTab = "view_definitions";
		if(GUI.Button(searchStructuresRect, "", "noBG")) activeHelpTab = "search_structures";
		if(GUI.Button(troubleshootRect, "", "noBG")) activeHelpTab = "troubleshoot";
		
		GUILayout.Box(helpString, "helpText", GUILayout.Width(helpPageWidth));
		
		if(activeHelpTab != "troubleshoot")
		if(GUI.Button(playTutorialRect, "Play Tutorial"))
		{
		}
		
		// Closing unloads unused assets and runs a collection to release the loaded help image.
		if(GUI.Button(closeRect, "", "noBG"))
		{
			Debug.Log("help menu closed");
			helpFlag = false;
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		
		//black everything outside help
		if(GUI.Button(new Rect(0, 0, helpPageWidth, helpHeight), "", "noBG"))
		{
		}
	}

	/// <summary>
	/// Shows "&lt;name&gt; added to view." at the right edge above the bottom bar, its height
	/// fitted to the text wrapped at 394 pixels plus 14. Nothing is drawn while results are
	/// showing.
	/// </summary>
	public void displayAddedObject(string objName)
	{
		int addedHeight = 0;
		string addedString = objName + " added to view.";
		
		float addedWidth = searchResultsWidth;
		
		if(!showSearchResults)
		{
			addedHeight = (int)(GUI.skin.GetStyle("addedObject").CalcHeight(new GUIContent(addedString), addedWidth) + 14);
			GUI.Box(new Rect(Screen.width - addedWidth, Screen.height - bottomBarHeight - addedHeight, addedWidth, addedHeight), addedString, "addedObject");
		}
	}
	
	/// <summary>
	/// Same placement and sizing as displayAddedObject, with a fixed message.
	/// </summary>
	public void displayScreenshotTaken()
	{
		int screenshotHeight = 0;
		string screenshotString = "Screenshot saved to Photos.";
		
		float screenshotWidth = searchResultsWidth;
		
		if(!showSearchResults)
		{
			screenshotHeight = (int)(GUI.skin.GetStyle("addedObject").CalcHeight(new GUIContent(screenshotString), screenshotWidth) + 14);
			GUI.Box(new Rect(Screen.width - screenshotWidth, Screen.height - bottomBarHeight - screenshotHeight, screenshotWidth, screenshotHeight), screenshotString, "addedObject");
		}
	}
	
	/// <summary>
	/// Draws the ancestry of obj as clickable names under the top bar and wraps into more rows when
	/// the text grows too wide. A null obj clears the cache and draws nothing.
	/// </summary>
	public void displayBreadcrumb(GameObject obj)
	{
		//display each layer above, with links to that slide
		int breadcrumbWidth = 0;
		int secondRowWidth = 0; //width from sub system (Skeletal System >) onward
		int lastElementWidth = 0; //width of actual name of element
	
		GameObject currentObject = null; //our incrementing object..
		string breadcrumbString = "";
		
		int rowCounter = 1; //count how many rows we have
		
		int indent = 5;
		
		float breadcrumbBGXPos = 0;
		
		// When quickviewsFlag is false, the offset quickviewsTabWidth - breadcrumbBGXPos comes to
		// 0. When it is true, the trail starts at the tab width, for example 35 in portrait.
		if(quickviewsFlag == true) breadcrumbBGXPos = 0;
		else breadcrumbBGXPos = quickviewsTabWidth;
		
		if(obj != null)
		{
			currentObject = obj;
			
			if(obj != lastBreadcrumbObj) //we've cycled on to a new object
			{
				ancestorList = new Array();
				//clear away the last one
				
				while((currentObject.transform.parent).name != "Anatomy")
				{
					ancestorList[ancestorList.length] = currentObject;
					currentObject = (currentObject.transform.parent).gameObject;
				}
				
				lastBreadcrumbObj = obj;
			}
			
			//backmost layer for contrast..
			GUI.Box(new Rect(quickviewsTabWidth - breadcrumbBGXPos, topBarHeight, Screen.width, breadcrumbHeight), "", "breadcrumbBG");
			
			//push it down...
			GUILayout.Space(topBarHeight);
			GUILayout.BeginHorizontal();
			
			//create a starting spot..
			GUILayout.Space(quickviewsTabWidth - breadcrumbBGXPos + indent);
			
			//populate with contents..
			for(var i = ancestorList.length-1; i >= 0; i--)
			{
				string ancestorName = (ancestorList[i] as GameObject).name;
				// Display names are cut at the first # and have brackets turned into parentheses,
				// so "Femur [left]#abc" shows as "Femur (left)".
				if(ancestorName.IndexOf("#") != -1) ancestorName = ancestorName.Substring(0, ancestorName.IndexOf("#"));
				ancestorName = ancestorName.Replace("[", "(");
				ancestorName = ancestorName.Replace("]", ")");
				
				if(i != 0)
				{
					breadcrumbString = breadcrumbString + ancestorName + " > ";
					breadcrumbWidth = (int)GUI.skin.GetStyle("breadcrumbText").CalcSize(new GUIContent(breadcrumbString)).x;
					//test the width..might need to add a row
				}
				else 
				{
					secondRowWidth = (int)GUI.skin.GetStyle("breadcrumbText").CalcSize(new GUIContent(breadcrumbString)).x;
					lastElementWidth = (int)GUI.skin.GetStyle("boldBreadcrumbText").CalcSize(new GUIContent(ancestorName)).x;
					breadcrumbString = breadcrumbString + ancestorName; //add on last element; 
					breadcrumbWidth = secondRowWidth + lastElementWidth;
				}
					
							if( i != 0 )
							{
								// Wraps when the measured text passes Screen.width - (tab width +
								// 10); for 768 and 35 that is 723. A new horizontal row starts,
								// the background extends one row down, and the measured text
								// restarts from this name.
								if(breadcrumbWidth > Screen.width - (quickviewsTabWidth + indent*2))
								{
									//starts a new set of horizontal controls
									GUILayout.EndHorizontal();
									GUILayout.BeginVertical();
									GUILayout.EndVertical();
									GUILayout.BeginHorizontal();
									
									//extend the background..
									GUI.Box(new Rect(quickviewsTabWidth - breadcrumbBGXPos, topBarHeight + breadcrumbHeight*rowCounter, Screen.width, breadcrumbHeight), "", "breadcrumbBG");
									//push along..
									rowCounter++;
									GUILayout.Space(quickviewsTabWidth - breadcrumbBGXPos + indent);
									
									//reset..
									breadcrumbString = ancestorName + " > ";
								}
									
								// Tapping a group name shows and selects that group and makes it
								// the current object, which rebuilds the trail on the next pass.
								if(GUILayout.Button(ancestorName, "breadcrumbText", GUILayout.MinHeight(breadcrumbHeight), GUILayout.ExpandWidth(false)))
								{
									visibilityFunctionsReference.showObjectByID((ancestorList[i] as GameObject).transform.GetInstanceID().ToString());
									selectionFunctionsReference.selectObjectByID((ancestorList[i] as GameObject).transform.GetInstanceID().ToString());
									selectionFunctionsReference.lastSelectedObject = ancestorList[i] as GameObject;
								}
						
								//spacers
								GUILayout.Space(4);
								GUILayout.Label( ">", "breadcrumbText", GUILayout.ExpandWidth(false));
								GUILayout.Space(4);
							}
							//The last one
							else
							{	
								// The selected object is drawn bold. Its wrap test uses the width
								// before it plus its own width.
								if(breadcrumbWidth > Screen.width - (quickviewsTabWidth + indent*2))
								{
									GUILayout.EndHorizontal();
									GUILayout.BeginVertical();
									GUILayout.EndVertical();
									GUILayout.BeginHorizontal();
									
									GUI.Box(new Rect(quickviewsTabWidth - breadcrumbBGXPos, topBarHeight + breadcrumbHeight*rowCounter, Screen.width, breadcrumbHeight), "", "breadcrumbBG");
									rowCounter++;
									GUILayout.Space(quickviewsTabWidth - breadcrumbBGXPos + indent);
									
									breadcrumbString = "";
								}
								
								if(GUILayout.Button(ancestorName, "boldBreadcrumbText", GUILayout.MinHeight(breadcrumbHeight), GUILayout.ExpandWidth(false)))
								{
									visibilityFunctionsReference.showObjectByID((ancestorList[i] as GameObject).transform.GetInstanceID().ToString());
									selectionFunctionsReference.selectObjectByID((ancestorList[i] as GameObject).transform.GetInstanceID().ToString());
									selectionFunctionsReference.lastSelectedObject = ancestorList[i] as GameObject;
								}
								
							}
				}
				
				GUILayout.EndHorizontal();
				
				// Touch reads this to size the breadcrumb hit band.
				breadcrumbRows = rowCounter;
		}
		else
		{
			//no breadcrumbs to display, clear away the contents..
			ancestorList = new Array();
			lastBreadcrumbObj = null;
		}
	}
	
	/// <summary>
	/// System toggle window, drawn only when loadContent is 0. A system not on layer 0 is first
	/// moved back to layer 0. After that, each press hides or shows it and flips its systemFlags
	/// entry.
	/// </summary>
	public void displayMenu(int windowID)
	{		
		if(loadContent == 0)
		{
			
			GameObject obj = null;
			
			GUI.Box(new Rect(0, 0, 155, 10), "", "infoTop"); 
			GUI.Box(new Rect(0, 10, 155, 400), "", "infoBg"); 
			
			for(var i = 0; i < systems.Length; i++)
			{
				if(GUI.Button(new Rect(13, 8 + (i*37), 128, 32), systems[i].Substring(0, systems[i].Length - 7)))
				{
					obj = GameObject.Find(systems[i]);
					
					if(obj != null) 
					{
						//we need to restore the object first..
						if(obj.transform.gameObject.layer != 0)
						{
							utilityFunctionsReference.setLayer(obj.transform.gameObject, 0);
						}
						else
						{
							//turn off visibility..
							if(systemFlags[i] == true)
							{
								visibilityFunctionsReference.hideObjectByID(obj.transform.GetInstanceID().ToString());
								systemFlags[i] = false;
							}
							else
							{
								visibilityFunctionsReference.showObjectByID(obj.transform.GetInstanceID().ToString());
								systemFlags[i] = true;
							}
						}
					}
				}
			}
			
			GUI.Box(new Rect(0, 410, 155, 29), "", "infoBottom"); 
		}
	}
	
	//call this where we actually display quickviews 
	public void switchQuickviews(string system)
	{
		// Every panel is closed and unused assets freed before a tab opens or closes. Tapping a
		// different tab opens it. Tapping the open tab closes it only if a view has run before. At
		// startup, with head open and no previous view, tapping head leaves it open.
		toggleButtons("none");
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
			
		if(quickviewsSelection != system) quickviewsSelection = system;
		else if(lastQuickviewsSelection != "") 
		{
			//we're endtoggling, expect to see something when they come back..
			quickviewsSelection = "";
		}
	}
	
	public void showThumbs(List<QuickviewObject> views, string imagePath)
	{
		int columnSpace = 0; //horizontal space between thumbnails
		int rowDown = 0;
		int first = 0;
		
		// Landscape uses wider column gaps and a smaller first-row drop than portrait.
		if(landscapeFlag == true || testLandscape)
		{
			columnSpace = 75;
			rowDown = 11;
			first = 6;
		}
		else
		{
			columnSpace = 43;
			rowDown = 49;
			first = rowDown;
		}
		
		// Lists over 36 are split into two pages. qvStart 36 shows page 2. qvEnd 1 ends the
		// page-1 range after its 36th item; page 2 shows the rest, which assumes at most 72 entries.
		if(views.Count > 36) //totally arbitrary at the moment
		{
			if(qvStart == 0)
			{
				if(GUI.Button(new Rect(Screen.width - 30, (Screen.height - 75) / 2, 30, 75), "", "quickviewsNext") || 
					GUI.Button(new Rect(Screen.width - 120, 0, 100, topBarHeight), "Go to Page 2 >", "topBarText"))
				{
					print("NEXT!");
					qvStart = 36;
				}
				
				qvEnd = 1;
			}
			else
			{
				if(GUI.Button(new Rect(Screen.width - 30, (Screen.height - 75) / 2, 30, 75), "", "quickviewsPrev") || 
					GUI.Button(new Rect(Screen.width - 131, 0, 110, topBarHeight), "< Back to Page 1", "topBarText"))
				{
					print("PREV!");
					qvStart = 0;
				}
				
				qvEnd = 0;
			}
		}
		else
		{
			qvStart = 0;
			qvEnd = 0;
		}
		
		// With 50 views on page one, the bound is 50 - 1 × (50 - 36) = 36, so items 0 to 35 show.
		// Page two starts at 36 with qvEnd 0 and shows 36 to 49.
		for(var i = qvStart; i < views.Count - (qvEnd*(views.Count - 36)); i++)
		{
			if(i == qvStart)
			{
				//push down
				GUILayout.BeginVertical();
				GUILayout.Space(topBarHeight);
				GUILayout.EndVertical();
			}
				
			//push repeatedly to left if we're at the start of a row
			if( (i) % rowCount == 0)
			{	
				//ok to insert a vertical space
				if(i != qvStart)
				{
					//push down the first time, otherwise skip it
					GUILayout.BeginVertical();
					GUILayout.Space(rowDown);
					GUILayout.EndVertical(); 
				}
				else
				{
					//move down for the top row since we aren't getting images
					GUILayout.BeginVertical();
					GUILayout.Space(first);
					GUILayout.EndVertical();
				}
				
				GUILayout.BeginHorizontal();
				GUILayout.Space(columnSpace + quickviewsTabWidth);
				
			}
			//otherwise..
			else GUILayout.Space(columnSpace);
			
			//insert an intermittent space for the pretty alignment..
			//always draw this button
			
			string numeral = "";
			// Images are named by imagePath plus the 1-based index padded to two digits: i = 4
			// loads 05 and i = 11 loads 12. If none is found, the path is retried without "Male_".
			if(i >= 9) numeral = imagePath + (i+1);
			else numeral = imagePath + "0" + (i+1);
			
			Texture2D thumbnail = Resources.Load(numeral) as Texture2D;
			
			if(thumbnail == null)
			{
				numeral = numeral.Replace("Male_", "");
				thumbnail = Resources.Load(numeral) as Texture2D;
			}
			
			// A tap is ignored while it lands on the open help window. Otherwise it runs the same
			// steps as executeView.
			if(GUILayout.Button(new GUIContent((i+1) + ". " + views[i].name.ToString(), thumbnail), "quickviewsThumb", GUILayout.Width(72), GUILayout.Height(100)))
			{
				if(!touchingHelp())
				{
				quickviewsTimeline = views[i].timeline;
				timelineManagerFunctionsReference.initTimeline(quickviewsTimeline);
				lastQuickviewsSelection = quickviewsSelection;
				quickviewsFullName = views[i].name;
				quickviewsSelection = "";
				logoTexture.enabled = true;
				}
			}
			
			//if we've displayed enough buttons down and across, reset home
			if( (i) % rowCount == (rowCount - 1) || i == views.Count - 1)
			{
					GUILayout.EndHorizontal();
			}
			
			thumbnail = null;
		}
	}
	
	/// <summary>
	/// Draws the region tabs and sets the tab column width and height for the current orientation.
	/// A tab's on-state image is drawn over it while it is selected, or while nothing is selected
	/// and it was the last tab used. The open tab then gets a background over the content area.
	/// </summary>
	public void displayQuickviewTabs()
	{
		int start = 0;
		int buttonSize = 84;
		
		if(landscapeFlag == true || testLandscape)
		{
			quickviewsTabWidth = 62;
			quickviewsTabHeight = 666;
			
			GUI.BeginGroup(new Rect(0, topBarHeight, quickviewsTabWidth, quickviewsTabHeight));
			
			//go all the way to the top of the screen
			//166px is the rule..
			
			start = 0;
			
			// Landscape uses two columns of 133-pixel tabs: head, neck, shoulder, hand and spine
			// at x 29, then thorax, abdomen, hip, leg and foot at x 0. Coordinates are relative to
			// the group.
			int horStart = 29;
			
			//width of tabs background
			buttonSize = 133;
		
			//quickviews background
			GUI.Box(new Rect(0, 0, quickviewsTabWidth, quickviewsTabHeight), "", "quickviewsBG");
			
			//right justify by 28 pixels
			if(GUI.Button(new Rect(horStart, start, 35, buttonSize), Head_tab_land, "noBG")) switchQuickviews("head");
			if(quickviewsSelection == "head" || (quickviewsSelection == "" && lastQuickviewsSelection == "head" )) 
				GUI.Box(new Rect(horStart, start, 35, buttonSize), Head_tab_land_on, "noBG");
			
			start += buttonSize;
	
			if(GUI.Button(new Rect(horStart, start, 35, buttonSize), Neck_tab_land, "noBG")) switchQuickviews("neck");
			if(quickviewsSelection == "neck" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "neck" )) 
				GUI.Box(new Rect(horStart, start, 35, buttonSize), Neck_tab_land_on, "noBG");
			
			start += buttonSize;
			
			//102 darker, lighter 135
			if(GUI.Button(new Rect(horStart, start, 35, buttonSize), Shoulder_tab_land, "noBG")) switchQuickviews("shoulderArm");
			if(quickviewsSelection == "shoulderArm" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "shoulderArm" )) 
				GUI.Box(new Rect(horStart, start, 35, buttonSize), Shoulder_tab_land_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(horStart, start, 35, buttonSize), Hand_tab_land, "noBG")) switchQuickviews("forearmHand");
			if(quickviewsSelection == "forearmHand" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "forearmHand" ))
				GUI.Box(new Rect(horStart, start, 35, buttonSize), Hand_tab_land_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(horStart, start, 35, buttonSize), Spine_tab_land, "noBG")) switchQuickviews("spineBack");
			if(quickviewsSelection == "spineBack" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "spineBack" )) 
				GUI.Box(new Rect(horStart, start, 35, buttonSize), Spine_tab_land_on, "noBG");
				
			//get new col
			start = 0;
			horStart = 0;
			
			if(GUI.Button(new Rect(horStart, start, 35, buttonSize), Thorax_tab_land, "noBG")) switchQuickviews("thorax");
			if(quickviewsSelection == "thorax" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "thorax" )) 
				GUI.Box(new Rect(horStart, start, 35, buttonSize), Thorax_tab_land_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(horStart, start, 35, buttonSize), Abdomen_tab_land, "noBG")) switchQuickviews("abdomen");
			if(quickviewsSelection == "abdomen" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "abdomen" )) 
				GUI.Box(new Rect(horStart, start, 35, buttonSize), Abdomen_tab_land_on, "noBG");
			
			start += buttonSize;
			
			//102 darker, lighter 135
			if(GUI.Button(new Rect(horStart, start, 35, buttonSize), Hip_tab_land, "noBG")) switchQuickviews("hipArea");
			if(quickviewsSelection == "hipArea" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "hipArea" )) 
				GUI.Box(new Rect(horStart, start, 35, buttonSize), Hip_tab_land_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(horStart, start, 35, buttonSize), Leg_tab_land, "noBG")) switchQuickviews("leg");
			if(quickviewsSelection == "leg" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "leg")) 
				GUI.Box(new Rect(horStart, start, 35, buttonSize), Leg_tab_land_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(horStart, start, 35, buttonSize), Foot_tab_land, "noBG")) switchQuickviews("foot");
			if(quickviewsSelection == "foot" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "foot" )) 
				GUI.Box(new Rect(horStart, start, 35, buttonSize), Foot_tab_land_on, "noBG");
			
			start += 84;
			
			GUI.EndGroup();
		}
		else
		{
			quickviewsTabWidth = 35;
			quickviewsTabHeight = 922;
			
			GUI.BeginGroup(new Rect(0, topBarHeight, quickviewsTabWidth, quickviewsTabHeight));
			
			//go all the way to the top of the screen
			GUI.Box(new Rect(0, 0, quickviewsTabWidth, quickviewsTabHeight), "", "quickviewsBG");
			
			start = 0;
			// Portrait stacks all ten tabs in one column, 84 pixels each.
			buttonSize = 84;
			
			if(GUI.Button(new Rect(0, start, 35, buttonSize), Head_tab, "noBG")) switchQuickviews("head");
			if(quickviewsSelection == "head" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "head" )) 
				GUI.Box(new Rect(0, start, 35, buttonSize), Head_tab_on, "noBG");
			
			start += buttonSize;
	
			if(GUI.Button(new Rect(0, start, 35, buttonSize), Neck_tab, "noBG")) switchQuickviews("neck");
			if(quickviewsSelection == "neck" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "neck" )) 
				GUI.Box(new Rect(0, start, 35, buttonSize), Neck_tab_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(0, start, 35, buttonSize), Shoulder_tab, "noBG")) switchQuickviews("shoulderArm");
			if(quickviewsSelection == "shoulderArm" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "shoulderArm" )) 
				GUI.Box(new Rect(0, start, 35, buttonSize), Shoulder_tab_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(0, start, 35, buttonSize), Hand_tab, "noBG")) switchQuickviews("forearmHand");
			if(quickviewsSelection == "forearmHand" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "forearmHand" ))
				GUI.Box(new Rect(0, start, 35, buttonSize), Hand_tab_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(0, start, 35, buttonSize), Spine_tab, "noBG")) switchQuickviews("spineBack");
			if(quickviewsSelection == "spineBack" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "spineBack" )) 
				GUI.Box(new Rect(0, start, 35, buttonSize), Spine_tab_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(0, start, 35, buttonSize), Thorax_tab, "noBG")) switchQuickviews("thorax");
			if(quickviewsSelection == "thorax" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "thorax" )) 
				GUI.Box(new Rect(0, start, 35, buttonSize), Thorax_tab_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(0, start, 35, buttonSize), Abdomen_tab, "noBG")) switchQuickviews("abdomen");
			if(quickviewsSelection == "abdomen" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "abdomen" )) 
				GUI.Box(new Rect(0, start, 35, buttonSize), Abdomen_tab_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(0, start, 35, buttonSize), Hip_tab, "noBG")) switchQuickviews("hipArea");
			if(quickviewsSelection == "hipArea" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "hipArea" )) 
				GUI.Box(new Rect(0, start, 35, buttonSize), Hip_tab_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(0, start, 35, buttonSize), Leg_tab, "noBG")) switchQuickviews("leg");
			if(quickviewsSelection == "leg" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "leg")) 
				GUI.Box(new Rect(0, start, 35, buttonSize), Leg_tab_on, "noBG");
			
			start += buttonSize;
			
			if(GUI.Button(new Rect(0, start, 35, buttonSize), Foot_tab, "noBG")) switchQuickviews("foot");
			if(quickviewsSelection == "foot" ||  (quickviewsSelection == "" && lastQuickviewsSelection == "foot" )) 
				GUI.Box(new Rect(0, start, 35, buttonSize), Foot_tab_on, "noBG");
			
			start += buttonSize;
			
			GUI.EndGroup();
		}
		
		// Every named tab gets the same background. regional, an empty selection or any other
		// value draws none.
		switch (quickviewsSelection)
		{
			//x, y, width, height
			case "head":
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - (topBarHeight + bottomBarHeight)), "", "quickviewsBG");
				break;
			case "neck":
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - (topBarHeight + bottomBarHeight)), "", "quickviewsBG");
				break;
			case "shoulderArm":
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - (topBarHeight + bottomBarHeight)), "", "quickviewsBG");
				break;
			case "forearmHand":
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - (topBarHeight + bottomBarHeight)), "", "quickviewsBG");
				break;
			case "spineBack":
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - (topBarHeight + bottomBarHeight)), "", "quickviewsBG");
				break;
			case "thorax":
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - (topBarHeight + bottomBarHeight)), "", "quickviewsBG");
				break;
			case "abdomen":
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - (topBarHeight + bottomBarHeight)), "", "quickviewsBG");
				break;
			case "hipArea":
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - (topBarHeight + bottomBarHeight)), "", "quickviewsBG");
				break;
			case "leg":
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - (topBarHeight + bottomBarHeight)), "", "quickviewsBG");
				break;
			case "foot":
				GUI.Box(new Rect(quickviewsTabWidth, topBarHeight, Screen.width - quickviewsTabWidth, Screen.height - (topBarHeight + bottomBarHeight)), "", "quickviewsBG");
				
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Drawing tools window, or the erase warning while showingDrawPopupWarning is set. OK closes
	/// drawing and deactivates the telestrater; Cancel only dismisses the warning.
	/// </summary>
	public void displayDraw(int windowID)
	{		
		if(showingDrawPopupWarning)
		{
			GUI.Label(new Rect(25, 30, 315, 20), "This action will permanently erase your drawing.", "breadcrumbText" );
			GUI.Label(new Rect(90, 50, 200, 20), "Would you like to go ahead?", "breadcrumbText" );
			
			if(GUI.Button(new Rect(30, 75, 100, 30), "Cancel"))
				showingDrawPopupWarning = false;
			
			if(GUI.Button(new Rect(230, 75, 100, 30), "OK"))
			{
				showingDrawPopupWarning = false;
				drawFlag = false;
				referenceManager.telestrater().setActive(drawFlag);
			}
		}
		else
		{
			// A highlight box one pixel larger on each side sits behind whichever tool is active.
			if(referenceManager.telestrater().isUsingMarker())
				GUI.Box(new Rect(14, 38, 47, 52), "", "blueBox");
			else if(referenceManager.telestrater().isUsingEraser())
				GUI.Box(new Rect(79, 38, 47, 52), "", "blueBox");
		
			if(GUI.Button(new Rect(15, 39, 45, 50), "", "markerButton"))
				referenceManager.telestrater().useMarker();
			if(GUI.Button(new Rect(80, 39, 45, 50), "", "eraserButton"))
				referenceManager.telestrater().useEraser();	
			if(GUI.Button(new Rect(145, 39, 45, 50), "", "eraseAllButton"))
				referenceManager.telestrater().eraseAll();
			
			// Email and save only raise a PlayerPrefs request and a local flag. Update waits for
			// the matching finished key before clearing the flag.
			if(GUI.Button(new Rect(210, 39, 71, 50), "", "emailButton"))
			{
				tookEmailingScreenshot = true;
				PlayerPrefs.SetInt("_emailScreen", 1);
			}
			
			if(GUI.Button(new Rect(290, 39, 50, 50), "", "saveButton"))
			{
				tookScreenshot = true;
				PlayerPrefs.SetInt("_saveScreen", 1);
			}
			
			// The close corner raises the erase warning instead of closing right away.
			if(GUI.Button(new Rect(drawRect.width - 65, 0, 65, 30), "", "noBG")) showingDrawPopupWarning = true;
		}
	}
	
	/// <summary>
	/// Same capture requests as the draw window, but each one also closes this window, so it is not
	/// in the capture.
	/// </summary>
	public void displayScreenshot(int windowID)
	{
		if(GUI.Button(new Rect(20, 39, 71, 50), "", "emailButton"))
		{
			tookEmailingScreenshot = true;
			screenshotFlag = false;
			PlayerPrefs.SetInt("_emailScreen", 1);
		}
		
		if(GUI.Button(new Rect(100, 39, 50, 50), "", "saveButton"))
		{
			screenshotFlag = false;
			tookScreenshot = true;
			PlayerPrefs.SetInt("_saveScreen", 1);
		}
		
		if(GUI.Button(new Rect(screenshotRect.width - 65, 0, 65, 30), "", "noBG")) screenshotFlag = false;
		
	}
	
	public void displayQuiz(int windowID)
	{
		GUI.Label(new Rect(10, 39, 300, 35), "Is the kneebone connected to the neck bone?");
		
		if(GUI.Button(new Rect(360, 0, 45, 30), "", "noBG")) quizFlag = false;
	}
	
	/// <summary>
	/// Keyword search opens the search field path; the full index fills the panel alphabetically.
	/// Either choice closes this window.
	/// </summary>
	public void displaySearchType(int windowID)
	{
		
		if(GUI.Button(new Rect((searchTypeRect.width - 150) / 2, 39, 150, 32), "Search by Keyword"))
		{
			searchFlag = true;
			showSearchAZIndex = false;
			searchTypeFlag = false;
		}
		
		if(GUI.Button(new Rect((searchTypeRect.width - 150) / 2, 75, 150, 32), "Full Index"))
		{
			// The full index reuses the results panel and turns on the A–Z column. lastSearchString is
			// cleared so the keyboard path treats any later text as new.
			searchFunctionsReference.returnAlphabeticalIndex();
			
			showSearchAZIndex = true;
			showSearchResults = true;
			stringTooSmall = false;
			
			searchTypeFlag = false;
			
			lastSearchString = "";	
		}
		
		if(GUI.Button(new Rect(searchTypeRect.width - 65, 0, 65, 30), "", "noBG")) searchTypeFlag = false;
	}
	
	//display in popup reduces code cruft because it doesn't have to run all the checks..
	public void displayTools(int windowID)
	{
		// Each selection action closes the window and restores the plain tools icon. The joystick
		// toggle and Clear All Pins leave it open.
		if(GUI.Button(new Rect(10, 39, 108, 32), "Show" ))
		{
			guiFunctionsReference.solidSelectedObjects();
			guiFunctionsReference.showSelectedObjects();
			
			toolsFlag = false;
			toolsTexture.texture = toolsTex;		
		}
		
		if(GUI.Button(new Rect(148, 39, 108, 32), "Fade"))
		{
			guiFunctionsReference.showSelectedObjects();
			guiFunctionsReference.transparentSelectedObjects();
			
			toolsFlag = false;
			toolsTexture.texture = toolsTex;		
		}
		
		if(GUI.Button(new Rect(286, 39, 108, 32), "Hide" ))
		{
			guiFunctionsReference.hideSelectedObjects();
			
			toolsFlag = false;
			toolsTexture.texture = toolsTex;		
		}
		
		if(GUI.Button(new Rect(10, 75, 108, 32), "Show All"))
		{
		 	guiFunctionsReference.showAllActive("unity"); //remove any that shouldn't be there
			referenceManager.pinManager().clearAllShownPins();
			
			toolsFlag = false;
			toolsTexture.texture = toolsTex;		
		}
		
		if(GUI.Button(new Rect(148, 75, 108, 32), "Fade Others" ))
		{
			guiFunctionsReference.transparentOthers("unity");
			
			toolsFlag = false;
			toolsTexture.texture = toolsTex;		
		}
		
		if(GUI.Button(new Rect(286, 75, 108, 32), "Hide Others" ))
		{	
			//if we're hiding others, save selected pins..
			if(referenceManager.pinManager().areSelectionsPinsOn())
			{
				referenceManager.pinManager().clearAllShownPins();
				guiFunctionsReference.hideOthers("unity");
				referenceManager.pinManager().showPinsForSelected();
			}
			else
			{
				referenceManager.pinManager().clearAllShownPins();
				guiFunctionsReference.hideOthers("unity");
			}
			

			toolsFlag = false;
			toolsTexture.texture = toolsTex;		
		}
	
		// Refresh Position calls resetView and Refresh View calls resetAll. Both also clear and
		// hide every pin.
		if(GUI.Button(new Rect(10, 111, 108, 32), "Refresh Position"))
		{
			guiFunctionsReference.resetView("unity");
			referenceManager.pinManager().clearAllShownPins();
			referenceManager.pinManager().hideAllPins();

			toolsFlag = false;
			toolsTexture.texture = toolsTex;		
		}
		
		if(GUI.Button(new Rect(148, 111, 108, 32), "Refresh View"))
		{
			guiFunctionsReference.resetAll("unity"); //complete reset
			referenceManager.pinManager().clearAllShownPins();
			referenceManager.pinManager().hideAllPins();
			
			toolsFlag = false;
			toolsTexture.texture = toolsTex;		
		}
		
		if(joystickOn)
		{
			if(GUI.Button(new Rect(286, 111, 108, 32), "Joystick Off" ))
			{
				joystickOn = false;
				mainScriptReference.joystick.renderer.enabled = false;
				mainScriptReference.wheel.guiTexture.enabled = false;
			}
		}
		else
		{
			if(GUI.Button(new Rect(286, 111, 108, 32), "Joystick On" ))
			{
				joystickOn = true;
				mainScriptReference.joystick.renderer.enabled = true;
				mainScriptReference.wheel.guiTexture.enabled = true;
			}
		}
			
		if(GUI.Button(new Rect(10, 147, 108, 32), "Deselect All")) 
		{	
			selectionFunctionsReference.deselectAll("");
			toolsFlag = false;
			toolsTexture.texture = toolsTex;
		}
		
		// shiftDown is the main script's multiple-select state. This button flips it, and the
		// label names the mode it would switch to.
		if(mainScriptReference.shiftDown == false)
		{
			if(GUI.Button(new Rect(148, 147, 108, 32), "Multiple Select" ))
			{
				mainScriptReference.shiftDown = true;

				toolsFlag = false;
				toolsTexture.texture = toolsTex;		
			}
		}
		else
		{
			if(GUI.Button(new Rect(148, 147, 108, 32), "Single Select" ))
			{
				mainScriptReference.shiftDown = false;

				toolsFlag = false;
				toolsTexture.texture = toolsTex;
			}
		}
		
		if(GUI.Button(new Rect(286, 147, 108, 32), "Clear All Pins" ))
		{
			referenceManager.pinManager().clearAllShownPins();
		}
		
		if(GUI.Button(new Rect(360, 0, 45, 30), "", "noBG"))
		{
			Debug.Log("tools menu closed");
			toolsFlag = false;
		}
	}

	/// <summary>
	/// Popup close button. A popup taller than 660 pixels moves it up from 46 to 37 pixels above
	/// the bottom. Close sets the size to zero, so Update builds an empty popupRect.
	/// </summary>
	public void displayPopup(int windowID)
	{	
		int yOffset = 46;
		
		//if we're on a shorter screen, push this up 9px so we fit..
		if(popupHeight > 660) yOffset = 37;
		
		if(GUI.Button(new Rect( (popupWidth - 128) / 2, popupHeight - yOffset, 128, 32 ), "Close" )){
			popupBool = false; 

			popupWidth = 0;
			popupHeight = 0;
			popupStyle = "";
		}
	}

	/// <summary>
	/// Definition window for the last selected object. It uses the same four-way width choice as
	/// help, looks the text up by the object's ID in definitionsHash, and re-anchors the window to
	/// the bottom bar from the measured height.
	/// </summary>
	public void displayDefinition(int windowID)
	{
		string id = "";
		string dataText = "";
		
		string structureName = "";

		float defaultWidth = 0;
		float helpHeight = 0;
		
		string structureStyle = "";
		
		string headerStyle = "";
		
		float priorWidth = 0;
		
		Rect doneRect = new Rect(0, 0, 0, 0);
		

		if(landscapeFlag == true)
		{
		
			if(quickviewsFlag == true) //then shifted right..
			{
				defaultWidth = 1024 - quickviewsTabWidth;
				structureStyle = "definitionLandText";
				headerStyle = "definitionLandHeader";
				//help exit button
				doneRect = new Rect(906, 0, 45, 30);
				
				priorWidth = quickviewsTabWidth;
			}
			else
			{
				defaultWidth = 1024;
				structureStyle = "definitionLandTextLong";
				headerStyle = "definitionLandHeaderLong";
				doneRect = new Rect(968, 0, 45, 30);
			}	
		}
		else
		{
			if(quickviewsFlag == true) //then shifted right..
			{
				defaultWidth = 768 - quickviewsTabWidth;
				structureStyle = "definitionPortText";
				headerStyle = "definitionPortHeader";
				//help exit button
				doneRect = new Rect(676, 0, 45, 30);
				
				priorWidth = quickviewsTabWidth;
			}
			else
			{
				defaultWidth = 768;
				structureStyle = "definitionPortTextLong";
				headerStyle = "definitionPortHeaderLong";
				doneRect = new Rect(712, 0, 45, 30);
			}
		}

		if(selectionFunctionsReference.lastSelectedObject != null) 
		{ 
			id = utilityFunctionsReference.getID(selectionFunctionsReference.lastSelectedObject.gameObject);
			structureName = selectionFunctionsReference.lastSelectedObject.name;
			// The name is cleaned the same way as in the breadcrumb.
			if(structureName.IndexOf("#") != -1) structureName = structureName.Substring( 0, structureName.IndexOf("#"));
			structureName = structureName.Replace("[", "(" );
			structureName = structureName.Replace("]", ")" );
			
			//try to make a lookup; if it doesn't exist, default
			 if(referenceManager.systemLoader().definitionsHash[id] != null)
			 {
			 	 dataText = referenceManager.systemLoader().definitionsHash[id] as string;
			 }
			 else
			 {
				 dataText =  "No definition available.";
			 }
		
			float yOffset = bottomBarHeight;
			
			//scrolling version
			helpHeight = GUI.skin.GetStyle(structureStyle).CalcHeight(new GUIContent(dataText), defaultWidth) + yOffset;
			definitionRect = new Rect(0 + priorWidth, Screen.height - bottomBarHeight - helpHeight, defaultWidth, helpHeight);
			
			GUILayout.Box(structureName, headerStyle, GUILayout.Width(defaultWidth));
			GUILayout.Box(dataText, structureStyle, GUILayout.Width(defaultWidth));
		
			//close version
			if(GUI.Button(doneRect, "", "noBG"))
			{
				Debug.Log("close definition!");
				definitionFlag = false;
			}
		}
		else
		{
			//scrolling version
			helpHeight = GUI.skin.GetStyle(structureStyle).CalcHeight(new GUIContent(dataText), defaultWidth) + bottomBarHeight;
			
			definitionRect = new Rect(0 + priorWidth, Screen.height - bottomBarHeight - helpHeight, defaultWidth, helpHeight);
			
			GUILayout.Box("No structure selected.", headerStyle, GUILayout.Width(defaultWidth));
			GUILayout.Box("Select a structure to view its definition.", structureStyle, GUILayout.Width(defaultWidth));
		
			//close version
			if(GUI.Button(doneRect, "", "noBG"))
			{
				Debug.Log("close definition!");
				definitionFlag = false;
			}
		}
		
		//black everything outside help
		if(GUI.Button(new Rect(0, 0, defaultWidth, helpHeight), "", "noBG")){}
	}
	
	/// <summary>
	/// Tells Update whether a touch is over the results panel or the A–Z column. It also answers
	/// true while a search runs and once right after the touches end, which keeps the panel open
	/// then.
	/// </summary>
	public bool touchingSearchResults()
	{
		Vector3 touchLocation;
		
		if(Input.touchCount == 1)
			touchLocation = Input.touches[0].position;
		else 
			touchLocation = Input.mousePosition;
		
		//if we were touching before and now we aren't, return true
		if(touchWhileSearching == true && Input.touchCount == 0) 
		{
			 touchWhileSearching = false;
			 return true;
		} 
		//if we're doing a search, the user definitely isn't touching..
		else if(searchFunctionsReference.isSearching() == true)
		{
			touchWhileSearching = true;
			return true;
		}
		
		if(showSearchResults)
		{
			//check results group
			if(touchLocation.x >= searchResultsRect.x && 
			touchLocation.x <= (searchResultsRect.x + searchResultsRect.width) &&
			//in pixel coords
			touchLocation.y <= Screen.height - searchResultsRect.y && 
			touchLocation.y > Screen.height - (searchResultsRect.y + searchResultsHeight) )
			{
				return true;
			}
			
			//also include group (A-Z) index
			if(showSearchAZIndex)
			{
				if(touchLocation.x >= AZIndexRect.x && 
				touchLocation.x <= (AZIndexRect.x + AZIndexRect.width) &&
				//in pixel coords
				touchLocation.y <= Screen.height - AZIndexRect.y && 
				touchLocation.y > Screen.height - (AZIndexRect.y + AZIndexRect.height) )
				{
					return true;
				}
			}
		}
				
		return false;
	}
	
	/// <summary>
	/// True when help is open and the touch is inside its x span, anywhere from its top edge down
	/// to the bottom of the screen.
	/// </summary>
	public bool touchingHelp()
	{
		Vector3 touchLocation;
		
		if(Input.touchCount >= 1)
			touchLocation = Input.touches[0].position;
		else 
			touchLocation = Input.mousePosition;
		
		if(helpFlag)
		{
			if(touchLocation.x >= helpRect.x && 
			touchLocation.x <= (helpRect.x + helpRect.width) &&
			touchLocation.y <= Screen.height - helpRect.y)
			{
				return true;
			}
		}
		
		return false;
	}
	
	//excludeNav TRUE: touch excludes nav menu button area
	//excludeNav FALSE: touch includes nav menu button area
	//going to use this to help figure out if we're touching GUI or 3D
	public bool Touch(bool excludeNav)
	{
	    // With no touch and no held mouse button, nothing counts as GUI. Checks run from the top
	    // down, and the first area that matches returns true.
	    if(Input.touchCount >= 1 || Input.GetMouseButton(0))
		{
			Vector3 touchLocation;
			
			if(Input.touchCount == 1)
				touchLocation = Input.touches[0].position;
			else 
				touchLocation = Input.mousePosition;
	   
	   		//while the telestrater is active, every touch belongs to the GUI
	   		if(referenceManager.telestrater().telestraterIsActive()) return true;
	   		
			//i need to be sure in landscape mode not to grab these buttons from the bottom toolbar
		    if (touchLocation.y < Screen.height - topBarHeight) 
		   	{
				// The breadcrumb band sits under the top bar and is breadcrumbRows rows tall. It
				// counts only while an object is selected.
				if (touchLocation.y >= Screen.height - topBarHeight - breadcrumbHeight*breadcrumbRows) 
				{
					//don't grab breadcrumb touch if we don't have an item selected
					if(selectionFunctionsReference.lastSelectedObject != null) return true;
				} 
				else 
				{
				    		if((ppOrientation < 2) && touchLocation.y >= 1024 - topBarHeight ||
					    	(ppOrientation >= 2) && touchLocation.y >= 768 - topBarHeight) 
					      	return true;
					
					//no touching in quickviews..
					if(quickviewsSelection != "") return true; 
					
					// The leftmost 32 pixels and the bottom bar always count as GUI.
					if(touchLocation.x <= 32) 
						return true;
					
					
					//bottom of the screen - use a variety of conditions and rects
			  		if (touchLocation.y <= bottomBarHeight) 
					   	return true;
					   
					//navigation arrows..
				    if (touchLocation.y <= (Screen.height - navTop) 
				    &&  touchLocation.y >=(Screen.height - navBottom)
					&& !excludeNav)
					{
						// On a 1024-pixel portrait screen with navBottom 410, the arrow band
						// covers y 614 to 920 and x 0 to 167 (100 + 32 + 0 + 35).
						if(touchLocation.x >= landscapeOffset &&
						   touchLocation.x <= navRight + arrowSize + landscapeOffset + quickviewsOffset)
					    	return true;
					}
				}
				
				if(showSearchResults)
				{
					//check results group
					if(touchLocation.x >= searchResultsRect.x && 
					touchLocation.x <= (searchResultsRect.x + searchResultsRect.width) &&
					//in pixel coords
					touchLocation.y <= Screen.height - searchResultsRect.y && 
					touchLocation.y > Screen.height - (searchResultsRect.y + searchResultsHeight) )
					{
						return true;
					}
					
					//also include group (A-Z) index
					if(showSearchAZIndex)
					{
						if(touchLocation.x >= AZIndexRect.x && 
						touchLocation.x <= (AZIndexRect.x + AZIndexRect.width) &&
						//in pixel coords
						touchLocation.y <= Screen.height - AZIndexRect.y && 
						touchLocation.y > Screen.height - (AZIndexRect.y + AZIndexRect.height) )
						{
							return true;
						}
					}
				}
				
				// The quiz manager is given top-down coordinates.
				if(referenceManager.quizManager().touchingQuizPanel(new Vector2(touchLocation.x, Screen.height - touchLocation.y) ))  return true;
				
				// Open window rects are tested only against their top edge, so each counts down to
				// the screen bottom. An open quiz panel makes any touch count.
				if(toolsFlag)
				if(touchLocation.x >= toolsRect.x && 
				touchLocation.x <= (toolsRect.x + toolsRect.width) &&
				touchLocation.y <= Screen.height - toolsRect.y)
				{
					return true;
				}
				
				if(helpFlag)
				if(touchLocation.x >= helpRect.x && 
				touchLocation.x <= (helpRect.x + helpRect.width) &&
				touchLocation.y <= Screen.height - helpRect.y)
				{
					return true;
				}
				
				if(definitionFlag)
				if(touchLocation.x >= definitionRect.x && 
				touchLocation.x <= (definitionRect.x + definitionRect.width) &&
				touchLocation.y <= Screen.height - definitionRect.y)
				{
					return true;
				}
				
				if(drawFlag)
				if(touchLocation.x >= drawRect.x && 
				touchLocation.x <= (drawRect.x + drawRect.width) &&
				touchLocation.y <= Screen.height - drawRect.y)
				{
					return true;
				}
				
				if(screenshotFlag)
				if(touchLocation.x >= screenshotRect.x && 
				touchLocation.x <= (screenshotRect.x + screenshotRect.width) &&
				touchLocation.y <= Screen.height - screenshotRect.y)
				{
					return true;
				}
				
				if(quizFlag) return true;
				
				if(searchTypeFlag)
				if(touchLocation.x >= searchTypeRect.x && 
				touchLocation.x <= (searchTypeRect.x + searchTypeRect.width) &&
				touchLocation.y <= Screen.height - searchTypeRect.y)
				{
					return true;
				}
				
				if(popupFlag)
				if(touchLocation.x >= popupRect.x && 
				touchLocation.x <= (popupRect.x + popupRect.width) &&
				touchLocation.y <= Screen.height - popupRect.y)
				{
					return true;
				}
			}
			//top bar
			else return true;
		}
		
		return false;
	}
		
	/// <summary>
	/// Shows or hides the top bar and logo together.
	/// </summary>
	public void toggleHeader(bool inValue)
	{
		topBarTexture.enabled = inValue;
		logoTexture.enabled = inValue;
	}
	
	/// <summary>
	/// Shows or hides the bottom bar and all eight toolbar buttons at once.
	/// </summary>
	public void toggleControls(bool inValue)
	{	
		bottomBarTexture.enabled = inValue;
		
		definitionTexture.enabled = inValue;
		toolsTexture.enabled = inValue;
		viewsTexture.enabled = inValue;
		drawTexture.enabled = inValue;
		screenshotTexture.enabled = inValue;
		quizTexture.enabled = inValue;
		helpTexture.enabled = inValue;
		searchTexture.enabled = inValue;
	}
	
	/// <summary>
	/// Clears every panel flag except the one named, so "none" or "views" clear them all. Leaving
	/// draw deactivates the telestrater, and leaving help frees assets. searchTypeFlag and
	/// popupFlag are not changed here.
	/// </summary>
	public void toggleButtons(string inValue)
	{
		if(inValue != "definition") definitionFlag = false;
		if(inValue != "tools") toolsFlag = false;
		if(inValue != "draw") {
			drawFlag = false;
			referenceManager.telestrater().setActive(drawFlag);
		}
		if(inValue != "screenshot") screenshotFlag = false;
		if(inValue != "quiz") quizFlag = false;
		if(inValue != "help") 
		{
			helpFlag = false;
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		if(inValue != "search") searchFlag = false;
	}
	
	public void setDefinitions(bool onOrOff)
	{
		definitionFlag = onOrOff;
	}
	
	//close the quiz popup whenever quizzing mode changes
	public void enableQuizzingMode(bool onOrOff)
	{
		// Either way the quiz panel closes. The change also makes OnGUI redo the viewport layout,
		// because quizzing drops the top-bar inset.
		quizzingMode = onOrOff;
		
		if(onOrOff == true)
		{
			if(quizFlag == true)
				quizFlag = false;
		}
		else
		{
			if(quizFlag == true)
				quizFlag = false;
		}
	}
}
