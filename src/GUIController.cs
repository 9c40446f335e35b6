/*
 * Draws and runs the whole on-screen interface of a 3D viewer with Unity's immediate-mode GUI: a
 * home screen of start tiles, top and bottom bars, popups, a breadcrumb, search results, and
 * store, contact and help panels. Unity calls Awake, Start, Update and OnGUI. OnGUI lays out each
 * frame in a fixed order and stores the rectangles it drew, which checkTouch and
 * checkTouchingSearchResults later read so the scene can ignore clicks that land on the interface.
 * The single string activePopup, changed mostly through toggleButtons, decides which popup
 * drawPopupContent shows. Most actions go to other components reached through the
 * ReferenceManager, and nothing is drawn or updated until setContentWasLoaded has been called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class GUIController : MonoBehaviour
{    
	private bool testDesktop = true;
	
	/// <summary>
	/// When this equals true, the first home tile loads the quickview maker view instead of opening
	/// a viewlist.
	/// </summary>
	private bool quickviewMakerMode;
	
	//NEW DIMENSIONS - 768 x 1024 (standard for iPad 2 & 3 and all desktops)
	private int intendedDimension1 = 768;
	/// <summary>
	/// The two design dimensions carry no orientation. Awake and Update give the larger one to the
	/// width in landscape and to the height in portrait.
	/// </summary>
	private int intendedDimension2 = 1024;
	
	private string iPadOrientation;
	
	/// <summary>
	/// Design-space size for the current orientation: 1024x768 in landscape or 768x1024 in
	/// portrait. It is recomputed on every resize.
	/// </summary>
	public float standardWidth;
	public float standardHeight;
	
	/// <summary>
	/// Actual screen size divided by the design size. For example, a 1920x1080 landscape window
	/// gives 1.875 by 1.40625.
	/// </summary>
	public float scaleRatioX;
	public float scaleRatioY;
	
	/// <summary>
	/// Pixel heights of the bars. They set the camera viewport in adjustCameraWindowSize and place
	/// popups and messages just above the bottom bar.
	/// </summary>
	public float bottomBarHeight = 59;
	public float topBarHeight = 50;
	private float arrowSize = 32;
	/// <summary>
	/// displayBreadcrumb rewrites breadcrumbRows on each pass. checkTouch treats breadcrumbHeight
	/// times breadcrumbRows below the top bar as interface.
	/// </summary>
	public int breadcrumbHeight = 32;
	public int breadcrumbRows = 1;
	
	/// <summary>
	/// Screen size seen at the last layout pass. Update compares against these values to spot a
	/// resize.
	/// </summary>
	private float lastHeight;
	private float lastWidth;
	
	/// <summary>
	/// Stays false until setContentWasLoaded runs. While it is false, Update returns at once and
	/// OnGUI draws nothing.
	/// </summary>
	private bool contentLoaded = false;
	
	private bool onHomeScreen = false;
	
	public bool screenshotMode = false;

	public bool quizzingMode = false;
	
	public bool boneAttachmentsMode = false;
	
	/// <summary>
	/// Gate the contents of the nav column, the bottom bar and the top bar. toggleControls always
	/// sets all three together.
	/// </summary>
	private bool navActive;
	private bool bottomActive;
	private bool topActive;
	
	/// <summary>
	/// Number of the viewlist last opened from a home tile; it is passed to openViewlist.
	/// </summary>
	public int lastChosenView;
	
	private string selectedHelpTopic;
	public bool helpFlag = false;
	
	private bool storeFlag = false;
	
	private List<HelpItem> currentHelpPage;
	
	/// <summary>
	/// Holds the previous quizzingMode so that Update redoes the layout when quiz mode flips, just
	/// as it does on a resize.
	/// </summary>
	private bool lastQuizzingMode = false;
	private bool lastScreenshotMode = false;
	
	/// <summary>
	/// While this is true, drawDrawing shows an erase warning instead of its tools. The Home and
	/// menu buttons check it before acting.
	/// </summary>
	public bool showingDrawPopupWarning = false;
	
	/// <summary>
	/// Turned off when drawing starts and back on when the drawing warning is confirmed. OnGUI
	/// draws the arrows, slider and controls only while it is on.
	/// </summary>
	public bool joystickOn;
	
	/// <summary>
	/// Holds LIGHT or DARK. drawTopBar flips it and loads the matching skin set.
	/// </summary>
	private string skinMode;
	
	/// <summary>
	/// Set by a save button. Update then captures the screen on one pass and reports the result on
	/// a later pass.
	/// </summary>
	private bool tookScreenshot = false;
	
	/// <summary>
	/// When set, alertNotifications shows the screenshot message between 0.5 and 3.5 seconds after
	/// screenshotMessageTime.
	/// </summary>
	private bool screenshotMessage = false;
	private float screenshotMessageTime;
	
	private bool tookEmailingScreenshot = false;
	
	public bool showViewlistMenu = false;
	
	public GUISkin standardSkin;
	public GUISkin bottomBarSkin;
	
	public GUISkin popupsSkin;
	public GUISkin topAreaSkin;
	public GUISkin searchSkin;
	
	public GUISkin homescreenSkin;
	
	public GUISkin arrowSkin;
	
	public GUISkin quizSkin;
	
	public GUISkin viewlistSkin;
	
	public GUISkin helpSkin;
	
	public Texture2D inactiveDefinition;
	public Texture2D inactiveTools;
	public Texture2D inactiveDrawing;
	public Texture2D inactiveScreenshot;
	public Texture2D inactiveSearch;
	public Texture2D inactiveActions;
	
	private GameObject lastBreadcrumbObj = null;
	private UnityScript.Lang.Array ancestorList = null;
	
	/// <summary>
	/// Name of the open popup (DEFINITIONS, ACTION_INFO, ACTIONS, DRAW, SCREENSHOT, SEARCH, MORE or
	/// CONTACT), or empty when none is open. drawPopupContent dispatches on it, and checkTouch
	/// tests only that popup's rect.
	/// </summary>
	private string activePopup = string.Empty;
	
	/// <summary>
	/// When true, OnGUI draws the animation bar instead of the normal bottom bar, even outside
	/// animation mode.
	/// </summary>
	public bool showActionsForBottomBar = false;
	
	//Popup rects...
	private Rect arrowRect, sliderRect, controlRect, bottomBarRect, topBarRect, definitionRect, actionsRect, drawRect, screenshotRect, quizRect, menuRect, 
					quickviewsRect, popupRect, helpRect, searchTypeRect, viewlistRect, storeRect, moreRect, contactRect;
	
	/// <summary>
	/// Text in the search field. A newline typed into it acts as the submit key.
	/// </summary>
	private string searchString = string.Empty;
	private Rect searchRect = new Rect();
	public bool showSearchResults = false;
	private Rect searchResultsRect = new Rect();
	/// <summary>
	/// Visible height of the results panel. checkTouchingSearchResults uses it for the panel's hit
	/// area.
	/// </summary>
	private float searchResultsHeight = 0;
	/// <summary>
	/// Width in pixels of the results panel and of the added-object message.
	/// </summary>
	private int searchResultsWidth = 416;
	private bool searchFlag = false;
	
	private string lastSearchString = string.Empty;
	
	private string removeSpacesString = string.Empty;
	
	private bool kbWasOpened = false;
	
	//For display while XMLLoader is busy
	private string searchingIndicator = string.Empty;
	/// <summary>
	/// Time the last dot was added to the Searching indicator.
	/// </summary>
	private float lastSearchTime = 0;
	
	//Handling the added message...
	private float addedTime = 0;
	/// <summary>
	/// Name of the object just added from search. It stays non-empty for three seconds after
	/// addedTime, and during that time the search popup and the breadcrumb stay hidden.
	/// </summary>
	private string addedDisplay = string.Empty;
	
	//For loading multiple pages of results
	private int resultsPage = 0;
	
	/// <summary>
	/// Set when a search is tried with fewer than three non-space characters. A prompt then
	/// replaces the results until the next click outside them.
	/// </summary>
	private bool stringTooSmall = false;
	
	/// <summary>
	/// Row height of one search result. Awake shrinks it on screens shorter than the design height.
	/// </summary>
	private int searchItemHeight = 44;
	
	/// <summary>
	/// Scroll position of the viewlist menu. It is reset whenever the pane changes.
	/// </summary>
	private Vector2 viewScroll = Vector2.zero;
	
	/// <summary>
	/// Rows the results panel shows before it scrolls. The same count also sets the window used to
	/// skip drawing off-screen rows.
	/// </summary>
	private int resultsPerPage = 14;
	
	private ReferenceManager refMan;
	
	/// <summary>
	/// Latch set while a search runs. checkTouchingSearchResults reports one more touch after the
	/// search ends.
	/// </summary>
	private bool touchWhileSearching = false;
	
	/// <summary>
	/// Offsets that center the home-screen image. drawHomeScreen recomputes them on each pass.
	/// </summary>
	private float xOffset = 0.0f;
	private float yOffset = 0.0f;
	
	private float imageWidth = 0.0f;
    private float imageHeight = 0.0f;
	
	/// <summary>
	/// True while browsing by name, which adds the A–Z strip next to the results. AZIndexRect holds
	/// that strip's area for hit tests.
	/// </summary>
	private bool showSearchAZIndex = false;
	private Rect AZIndexRect;
	
	/// <summary>
	/// Scroll position of the results list. It is reset to the top for each new search or browse.
	/// </summary>
	private Vector2 searchScrollPosition = Vector2.zero;
	
	
	//---------------------------------------------------
	// Mac App Store
	//---------------------------------------------------
	private bool macAppStore = true;
	
	/// <summary>
	/// Whether the rate prompt may show in this session. Any of the prompt's three buttons clears
	/// it.
	/// </summary>
	private bool rateDialog = false;
	private int opensBeforeDialog = 9; //get a 10th open before showing the dialog
	/// <summary>
	/// Launch count read back from PlayerPrefs in Awake.
	/// </summary>
	private int applicationOpens = 0;
	
	/// <summary>
	/// Computes the design size and scale ratios for the starting orientation, resets the mode
	/// flags, loads the light skins and counts this launch. Awake runs before Start, so refMan is
	/// ready for Start's calls.
	/// </summary>
	public void Awake()
	{
		// Finds the shared ReferenceManager once by object name. Every other method reaches the
		// rest of the app through it.
		refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
		
		//Determine orientation, height and width based on Unity's Screen class...
		if(Screen.width >= Screen.height)
		{
			//Landscape
			standardWidth = Mathf.Max(intendedDimension1, intendedDimension2);
			standardHeight = Mathf.Min(intendedDimension1, intendedDimension2);
		}
		else
		{
			//Portrait
			standardWidth = Mathf.Min(intendedDimension1, intendedDimension2);
			standardHeight = Mathf.Max(intendedDimension1, intendedDimension2);
		}
		
		// A square screen counts as landscape. For example, a 1920x1080 window gets a 1024x768
		// design size and ratios of 1.875 and 1.40625.
		scaleRatioX = (float)Screen.width / standardWidth;
		scaleRatioY = (float)Screen.height / standardHeight;
		
		// Short screens scale the result row height down. A 600-pixel-tall landscape window gives
		// 44 * 600 / 768 - 1 = 33.375, which is truncated to 33. Taller screens keep 44.
		if(Screen.height < standardHeight)
		{
			searchItemHeight = (int)((float)searchItemHeight * ((float)Screen.height / standardHeight) - 1);
		}
			
		lastChosenView = 1;
		
		selectedHelpTopic = string.Empty;
		
		showActionsForBottomBar = false;
		
		contentLoaded = false;

		onHomeScreen = false;
		
		quizzingMode = false;
		lastQuizzingMode = false;
		
		screenshotMode = false;
		
		boneAttachmentsMode = false;
		
		lastScreenshotMode = false;
	
		// Starts in the light theme. These skins must match skinMode, because drawTopBar reads
		// skinMode to decide which set to load next.
		skinMode = "LIGHT";
		
		bottomBarSkin = (GUISkin)Resources.Load("BottomBarItems_Light");
		popupsSkin = (GUISkin)Resources.Load("Popups_Light");
		topAreaSkin = (GUISkin)Resources.Load ("TopArea_Light");
		searchSkin = (GUISkin)Resources.Load("SearchSkin_Light");
		arrowSkin = (GUISkin)Resources.Load("ArrowsSkin_Light");
		quizSkin = (GUISkin)Resources.Load("QuizSkin_Light");
		
		// The home and help skins have a single version, and the theme toggle does not swap them.
		homescreenSkin = (GUISkin)Resources.Load("HomescreenSkin");
		
		helpSkin = (GUISkin)Resources.Load("HelpSkin");
		
		
		//---------------------------------------------------
		// Mac App Store
		//---------------------------------------------------
		if(macAppStore)
		{
			PlayerPrefs.SetInt("showRateDialog", -1);
			
			// PlayerPrefs.GetInt returns 0 for a missing key, so the first launch stores 1 and
			// each later launch adds one. After nine stored opens, the tenth launch reaches 10,
			// which is more than opensBeforeDialog.
			if(PlayerPrefs.GetInt("applicationOpens") != 0)
			{
				PlayerPrefs.SetInt("applicationOpens", (PlayerPrefs.GetInt("applicationOpens") + 1));
				applicationOpens = PlayerPrefs.GetInt("applicationOpens");
			}
			else
			{
				PlayerPrefs.SetInt("applicationOpens", 1);
				applicationOpens = 1;
			}
			
			if(PlayerPrefs.GetInt("showRateDialog") == -1) rateDialog = false;
			else rateDialog = true;
		}
	}
	
	// Use this for initialization
	public void Start ()
	{
		// Runs once after Awake. It sets the light wheel texture to match the starting skin,
		// places the joystick and wheel, registers the telestration no-draw zones and enters the
		// home screen.
		refMan.main_VB().wheel.guiTexture.texture = (Texture)Resources.Load("textures/wheel_light");
		
		lastHeight = Screen.height;
		lastWidth = Screen.width;
		
		// All controls stay inactive until setContentWasLoaded turns them on.
		navActive = false;
		bottomActive = false;
		topActive = false;
		
		joystickOn = true;
		
		
		searchString = string.Empty;
		
		
		lastSearchString = searchString;
		
		
		kbWasOpened = false;
		
		
		//OffLimitZones for telestration...
		refMan.telestrater().addOffLimitZone("drawBubble", new Rect(drawRect.x, drawRect.y, drawRect.width, drawRect.height));
		// Both zones are registered from rects that no layout pass has set yet, so they start at
		// zero. updateOffLimitZone in Update and drawPopupContent keeps them current from then on.
		refMan.telestrater().addOffLimitZone("bottomBar", new Rect(bottomBarRect.x, bottomBarRect.y, bottomBarRect.width, bottomBarRect.height));
		
		// Telestrater colors follow the theme. drawTopBar calls this again on each toggle.
		refMan.telestrater().setColorMode(skinMode);
		
		lastHeight = Screen.height;
		lastWidth = Screen.width;
		
		//Zoom slider movement code...
		refMan.main_VB().p = new Vector3(76, Screen.height-199, 5);
		// p is a screen-pixel point 76 pixels from the left and 199 below the top (screen y grows
		// upward). The GUI camera turns it into the joystick's world position. Update repeats
		// these steps on every resize.
		refMan.main_VB().q = refMan.main_VB().GUICamera.camera.ScreenToWorldPoint(refMan.main_VB().p);
		refMan.main_VB().joystick.transform.position = refMan.main_VB().q;
		
		// The scale is inversely proportional to the screen height, so the joystick keeps the same
		// pixel size. With initScreenHeight 768, a 768-pixel screen gives 0.225 and a 1536-pixel
		// one gives 0.1125.
		float joystickSize = 0.225f * refMan.main_VB().initScreenHeight/ Screen.height;
		Vector3 joystickScale = refMan.main_VB().joystick.transform.localScale;
		joystickScale.x = joystickSize;
		joystickScale.y = joystickScale.x;
		joystickScale.z = joystickScale.x;
		refMan.main_VB().joystick.transform.localScale = joystickScale;
		
		// GUITexture pixelInset counts y from the bottom, so Screen.height - 318 keeps the
		// 120-pixel wheel a fixed distance below the top edge.
		refMan.main_VB().wheel.guiTexture.pixelInset = new Rect(16, Screen.height - 318, 120, 120);
		
		// Enters the home screen. OnGUI shows it once content is loaded and the timeline is ready.
		refMan.guiController().goToHomeScreen();
		
		// The coroutine runs on the external asset component, which owns it, rather than on this
		// object.
		refMan.externalAssetFunctions().StartCoroutine( refMan.externalAssetFunctions().loadOtherProductsAssets() );
	}
	
	/// <summary>
	/// Turns the three control groups on or off together. While they are off, drawArrows and
	/// drawControls draw nothing, and the bars draw only their backgrounds.
	/// </summary>
	public void toggleControls(bool entry)
	{
		navActive = entry;
		bottomActive = entry;
		topActive = entry;
	}
	
	/// <summary>
	/// Returns to the tile screen. It leaves quiz and bone attachment modes, turns landmark
	/// textures off, shows the system cursor and closes the store.
	/// </summary>
	public void goToHomeScreen()
	{
		onHomeScreen = true;
		quizzingMode = false;
		boneAttachmentsMode = false;
		
		refMan.textureSwapper().swapMaps(false);
		
		Screen.showCursor = true;
		
		storeFlag = false;
	}
	
	/// <summary>
	/// Every home tile except Help, and the store path, calls this. It frees assets that are no
	/// longer referenced, and it hides the system cursor again while a drawing session is open so
	/// that drawDrawing's custom pointer is the only one shown.
	/// </summary>
	public void leaveHomeScreen()
	{
		Resources.UnloadUnusedAssets();
		
		onHomeScreen = false;
		
		if(activePopup == "DRAW") Screen.showCursor = false;
	}
	
	/// <summary>
	/// Switching quiz mode off also clears showActionsForBottomBar, so OnGUI goes back to the
	/// normal bottom bar unless animation mode is on. Update notices the change through
	/// lastQuizzingMode and redoes the layout.
	/// </summary>
	public void enableQuizzingMode(bool onOrOff)
	{
		quizzingMode = onOrOff;
		if(!quizzingMode) showActionsForBottomBar = false;
	}
	
	/// <summary>
	/// Must be called once the content is ready. It unlocks Update and OnGUI, turns on all controls
	/// and shrinks the camera viewport to the band between the bars.
	/// </summary>
	public void setContentWasLoaded()
	{
		contentLoaded = true;
		toggleControls(true);
		
		adjustCameraWindowSize();
	}
	
	/// <summary>
	/// Only the lower bound is clamped here; the scroll view in displaySearchingItems receives the
	/// value as it is.
	/// </summary>
	public void incrementSearchScroll(float adjustment)
	{
		searchScrollPosition.y += adjustment;
		
		if(searchScrollPosition.y < 0) searchScrollPosition.y = 0;
	}
	
	//---------------------------------------------------------------------------------
	// drawHomeScreen
	//---------------------------------------------------------------------------------
	public void drawHomeScreen()
	{
		// galleryMode is the constant true compared with quickviewMakerMode, so the first tile
		// loads the maker view only when that mode is on.
		bool galleryMode = true;
	
		GUI.skin = homescreenSkin;
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "HomeScreenBackground");
		
		// The 1024x768 home image never grows past the screen and is centered in it. On a 1280x800
		// window the offsets are 128 and 16 and both ratios are 1. On 800x600 the image fills the
		// screen and both ratios are 0.78125.
		imageWidth = Mathf.Min(1024, Screen.width);
        imageHeight = Mathf.Min(768, Screen.height);
		
		xOffset = (Screen.width - imageWidth) / 2;
        yOffset = (Screen.height - imageHeight) / 2;
		
		float xSizeRatio = 1;
		float ySizeRatio = 1;
		
		ySizeRatio = imageHeight / 768f;
		xSizeRatio = imageWidth / 1024f;
		
		
		GUI.Box(new Rect(xOffset, yOffset, imageWidth, imageHeight), string.Empty, "Foreground");
		
		GUI.Box(new Rect((Screen.width * 0.75f), (Screen.height * 0.05f), 189, 43), (Texture)Resources.Load("textures/logo_musclepremium_en_hd"), "noBG");
		
		// The ad banner uses the smaller ratio so it keeps its 914:254 shape. It is right-aligned
		// inside the image, 100 pixels below the image's top. Its texture and link come from the
		// external asset component.
		if(GUI.Button(new Rect(Screen.width - xOffset - 914 * Mathf.Min(xSizeRatio, ySizeRatio), yOffset + 100, 914 * Mathf.Min(xSizeRatio, ySizeRatio), 254 * Mathf.Min(xSizeRatio, ySizeRatio)), refMan.externalAssetFunctions().adForMusclesTextureLandscape, "noBG"))
		{
			Application.OpenURL( refMan.externalAssetFunctions().adForMusclesLink );
		}
		
		
		// Nine tiles in three rows of three. 9 / 3 is integer division giving 3 columns, so each
		// column is a third of the image width.
		int itemsCount = 9;
		
		//Choose a starting view...
		float xSize = 256 * xSizeRatio;
		float ySize = 116 * ySizeRatio;
		
		int xItems = 3;
		
		// Each tile is centered in its column. With a 1024-wide image the column is about 341.3
		// pixels, so a 256-pixel tile starts about 42.7 pixels in.
		float columnWidth = imageWidth / (float)(itemsCount / xItems);
		
		
		float tileX = xOffset;
		// Tiles start halfway down the image, and each later row is 115 scaled pixels lower.
		float tileY = yOffset + imageHeight * 0.5f;
		
		// Each view tile stores its own view number in lastChosenView, opens that viewlist with
		// the menu shown, closes help and leaves the home screen. The Help and Store tiles behave
		// differently.
		if(GUI.Button(new Rect(tileX + ((columnWidth - xSize) / 2), tileY, xSize, ySize), string.Empty, "StudyMuscles"))
		{
			if(quickviewMakerMode == galleryMode)
			{
				refMan.quickviewLoader().loadQuickviewMakerView();
			}
			else
			{
				lastChosenView = 1;
				refMan.quickviewLoader().openViewlist(lastChosenView);
				showViewlistMenu = true;
			}
			leaveHomeScreen();
			helpFlag = false;
		}
		
		tileX += columnWidth;
		
		if(GUI.Button(new Rect(tileX + ((columnWidth - xSize) / 2), tileY, xSize, ySize), string.Empty, "Actions"))
		{
			
			lastChosenView = 6;
			
			refMan.quickviewLoader().openViewlist(lastChosenView);
			showViewlistMenu = true;
			
			//Stop with the help menu...
			helpFlag = false;
			
			leaveHomeScreen();
		}
		
		tileX += columnWidth;
		
		if(GUI.Button(new Rect(tileX + ((columnWidth - xSize) / 2), tileY, xSize, ySize), string.Empty, "MusclesAndActions"))
		{
			lastChosenView = 7;
			refMan.quickviewLoader().openViewlist(lastChosenView);
			showViewlistMenu = true;
			helpFlag = false;
			leaveHomeScreen();
		}
		
		tileX = xOffset;
		tileY += 115 * ySizeRatio;
		
		if(GUI.Button(new Rect(tileX + ((columnWidth - xSize) / 2), tileY, xSize, ySize), string.Empty, "ReferenceRegions"))
		{
			lastChosenView = 2;
			refMan.quickviewLoader().openViewlist(lastChosenView);
			showViewlistMenu = true;
			
			//Stop with the help menu...
			helpFlag = false;
			
			leaveHomeScreen();
		}
		
		tileX += columnWidth;
		
		if(GUI.Button(new Rect(tileX + ((columnWidth - xSize) / 2), tileY, xSize, ySize), string.Empty, "Attachments"))
		{
			lastChosenView = 5;
			refMan.quickviewLoader().openViewlist(lastChosenView);
			showViewlistMenu = true;
			
			//Stop with the help menu...
			helpFlag = false;
			
			leaveHomeScreen();
		}
		
		tileX += columnWidth;
		
		if(GUI.Button(new Rect(tileX + ((columnWidth - xSize) / 2), tileY, xSize, ySize), string.Empty, "TakeQuiz"))
		{
			lastChosenView = 3;
			refMan.quickviewLoader().openViewlist(lastChosenView);
			showViewlistMenu = true;
			
			//Stop with the help menu...
			helpFlag = false;
			
			//Disable the shift key...
			refMan.main_VB().shiftDown = false;
			
			leaveHomeScreen();
		}
		
		tileX = xOffset;
		tileY += 115 * ySizeRatio;
		
		if(GUI.Button(new Rect(tileX + ((columnWidth - xSize) / 2), tileY, xSize, ySize), string.Empty, "Index"))
		{
			lastChosenView = 4;
			refMan.quickviewLoader().openViewlist(lastChosenView);
			showViewlistMenu = true;
			
			//Stop with the help menu...
			helpFlag = false;
			
			leaveHomeScreen();
		}
		
		tileX += columnWidth;
		
		// The help tile keeps the home screen up, and OnGUI draws the help window on top of it.
		if(GUI.Button(new Rect(tileX + ((columnWidth - xSize) / 2), tileY, xSize, ySize), string.Empty, "AccessHelp"))
		{
			// Help toggles rather than only opening. Closing it clears the topic, page and scroll
			// and frees unused assets.
			helpFlag = !helpFlag;
			
			if(!helpFlag)
			{
				selectedHelpTopic = string.Empty;
				currentHelpPage = null;
				viewScroll = new Vector2(0, 0);
				
				Resources.UnloadUnusedAssets();
			}
		}
		
		tileX += columnWidth;
		
		if(GUI.Button(new Rect(tileX + ((columnWidth - xSize) / 2), tileY, xSize, ySize), string.Empty, "Store"))
		{
			// The store draws only after this coroutine marks it loaded; until then displayStore
			// draws nothing. The viewlist menu is closed so that it does not cover the store.
			refMan.externalAssetFunctions().StartCoroutine( refMan.externalAssetFunctions().loadStoreAssets() );
			
			storeFlag = true;
			showViewlistMenu = false;
			helpFlag = false;
			
			leaveHomeScreen();
		}
	}
	
	/// <summary>
	/// Draws the top pane of the viewlist stack inside drawRegion, which drawBottomBar placed above
	/// its menu button. Back pops a pane, Done closes any popup and the menu, and tapping a row
	/// either pushes a pane or loads a view.
	/// </summary>
	public void drawViewlistMenu(Rect drawRegion)
	{
		GUI.skin = viewlistSkin;
		List<NavPane> navPanes = refMan.quickviewLoader().getNavPanes();
		
		GUI.BeginGroup(drawRegion);
		
		NavPane pane = null;
		NavPane backButtonPane = null;
		
		// A null or empty stack draws only the empty group and logs it.
		if(navPanes != null && navPanes.Count > 0)
		{
			// The last list entry is the pane on top. The entry before it exists only after at
			// least one push, and the Back button appears only then.
			pane = navPanes[navPanes.Count - 1];
			backButtonPane = null;
			if(navPanes.Count > 1) backButtonPane = navPanes[navPanes.Count - 2];
			
			GUI.Box(new Rect(0,30, drawRegion.width, drawRegion.height - 79), string.Empty, "Bubble");
			// The pointer arrow moves 20 pixels left in animation mode. There the bottom bar has
			// nine slots instead of eight, so its menu button sits further left.
			if(refMan.animationMan().animationModeIsOn() == true)
			{
				GUI.Box(new Rect(110, drawRegion.height - 50, 36, 49), string.Empty, "BubbleArrow");
			}
			else
			{
				GUI.Box(new Rect(130, drawRegion.height - 50, 36, 49), string.Empty, "BubbleArrow");
			}
		
			GUI.Label(new Rect(0, 5, 400, 30), pane.header, "HeaderBar");
			
			if(backButtonPane != null && GUI.Button(new Rect(10, 8, 42, 26), "Back", "BarBtn"))
			{
				Debug.Log("BACK BUTTON PRESSED");
				// Every pane change resets viewScroll so the new pane opens at its top.
				viewScroll = Vector2.zero;
				refMan.quickviewLoader().previousViewlistPane();
			}
			
			if(GUI.Button(new Rect(drawRegion.width - 50, 8, 42, 26), "Done", "BarBtn"))
			{
				Debug.Log("DONE BUTTON PRESSED");
				// An empty string closes any popup. While drawing, it raises the erase warning
				// instead, but the menu still closes.
				toggleButtons(string.Empty);
				
				showViewlistMenu = false;
			}
			
			Rect scrollpanelRect = new Rect(2, 35, drawRegion.width-4, drawRegion.height - 49 - 25);
			
			// Content height is 78 pixels per option, matching the row buttons, so the view
			// scrolls once the options overflow the panel.
			viewScroll = GUI.BeginScrollView(scrollpanelRect, viewScroll, new Rect(0, 0, scrollpanelRect.width, pane.options.Count * 78));
			
			for (int i = 0; i < pane.options.Count; i++)
			{
				ViewlistObject option = pane.options[i];
				
				if(GUI.Button(new Rect(0,(i * 78), scrollpanelRect.width, 78),
					pane.options[i].name))
				{
					viewScroll = Vector2.zero;
					
					// An option with a file opens a child pane. Otherwise, an option with an ID
					// either builds a pane for that item with its actions (type
					// openToNewPaneWithActions) or loads the view and closes the menu. An option
					// with neither only resets the scroll.
					if(option.file != null && option.file != string.Empty)
					{
						refMan.quickviewLoader().nextViewlistPane(option);
					}
					else if (option.uID != null && option.uID != string.Empty)
					{
						if(option.type == "openToNewPaneWithActions") refMan.quickviewLoader().makeViewlistPaneForMuscleWithItsActions(option);
						else
						{
							refMan.quickviewLoader().loadViewWithID(option.uID);
							showViewlistMenu = false;
						}
					}
				}
				
				// The 72-pixel thumbnail is drawn after its row button, so it sits on top at the
				// row's left edge, 3 pixels down.
				GUI.Box(new Rect(1, (i * 78) + 3, 72, 72), pane.options[i].thumbImage, "noBG");
			}
			
			GUI.EndScrollView();
		}
		else
		{
			Debug.Log("No panes");
		}
					
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Draws the store grid above the bottom bar once the external asset component has loaded it.
	/// The grid size, content, centering flags and links all come from that component's arrays,
	/// indexed column first.
	/// </summary>
	public void displayStore(Rect drawRegion)
	{
		// The store skin is loaded by name on every pass, and standardSkin is restored at the end.
		GUI.skin = (GUISkin)Resources.Load("storeSkin");
		
		Rect storeCloseButton = new Rect();
		float currentWidth = 0;
		string headerStyle = string.Empty;
		
		int marginLR = 20;
		int marginTB = 20;
		
		int screenshotRatio = 1;
		
		int height = refMan.externalAssetFunctions().storeHeight;
		int contentRows = refMan.externalAssetFunctions().storeRowCount;
		int contentCols = refMan.externalAssetFunctions().storeColCount;
		
		// Screens wider than the design width use a ratio of 2, which halves each measured content
		// size. Other screens use sizes as measured.
		if(Screen.width > standardWidth)
		{
			screenshotRatio = 2;
		}
		else
		{
			screenshotRatio = 1;
		}
		
		if(Screen.width > Screen.height)
		{
			//Landscape...
			if(refMan.main_VB().mainCamera.camera.rect.x != 0)
			{
				currentWidth = 1024;
				headerStyle = "definitionHeader";
				storeCloseButton = new Rect(931, 2.5f, 42, 25);
			}
			else
			{
				currentWidth = 1024;
				headerStyle = "definitionHeader";
				storeCloseButton = new Rect(968, 2.5f, 42, 25);
			}
		}
		else
		{
			//Portait...
			if(refMan.main_VB().mainCamera.camera.rect.x != 0)
			{
				currentWidth = 768;
				headerStyle = "definitionHeader";
				storeCloseButton = new Rect(675, 2.5f, 42, 25);
			}
			else
			{
				currentWidth = 768;
				headerStyle = "definitionHeader";
				storeCloseButton = new Rect(712, 2.5f, 42, 25);
			}
		}
		
		// The close button sits 50 pixels from the right edge, and the panel spans the whole
		// screen width in either orientation.
		storeCloseButton = new Rect(Screen.width - 50, 3, 42, 25);
		
		currentWidth = Screen.width;
		
		if(refMan.externalAssetFunctions().storeLoaded)
		{
			// The group opens with the storeRect from the previous pass, because storeRect is
			// recomputed just below. Positions inside the group are relative to the panel's
			// top-left corner.
			GUI.BeginGroup(storeRect);
			
			GUIStyle headerGUIStyle = new GUIStyle(headerStyle);
			
			// The panel sits directly above the bottom bar. On a 768-pixel screen with a 400-pixel
			// store height, its top is at 768 - 59 - 400 = 309.
			storeRect = new Rect( (Screen.width / 2) - (currentWidth / 2), Screen.height - bottomBarHeight - height, currentWidth, height);
			
			// Cells share the width inside 20-pixel margins and the height below the 30-pixel
			// header. A 1280-wide screen with 4 columns gives (1280 - 40) / 4 = 310, and a
			// 400-pixel height with 2 rows gives (400 - 40 - 30) / 2 = 165.
			int widthCol = (int)(((currentWidth - marginLR*2)/contentCols));
			int heightRow = (int)(((height - marginTB * 2 - 30)/contentRows));
			
			GUI.Box(new Rect((0), (0), currentWidth, 30), "QuabeVo Store", headerGUIStyle);

			GUI.Box(new Rect(0, 30, currentWidth, (height)), string.Empty, "whiteBox");
			
			int l = 0;
			int i = 0;
			
			// contentRows + 1 horizontal rules bound the rows, so the loop runs up to and
			// including contentRows.
			for(l = 0; l <= contentRows; l++)
			{
				GUI.Box(new Rect((marginLR), (l * heightRow) + (marginTB) + 30,(widthCol * contentCols), 1), string.Empty, "blueBoxSolid");
			}
			
			for(i = 0; i <= contentCols; i++)
			{
				// The two outer vertical rules are always drawn. Inner ones are drawn only when
				// storeShowInnerLines is set.
				if(i == 0 || i == contentCols)
				{
					GUI.Box(new Rect((i * widthCol) + (marginLR), (marginTB) + 30, 1, (heightRow * contentRows)), string.Empty, "blueBoxSolid");
				}
				else
				{
					if(refMan.externalAssetFunctions().storeShowInnerLines)
					GUI.Box(new Rect((i * widthCol) + (marginLR), (marginTB) + 30, 1, (heightRow * contentRows)), string.Empty, "blueBoxSolid");
				}
			}
			
			int cellOffsetY = 0;
			int cellOffsetX = 0;
			
			
			for(i = 0; i < contentCols; i++)
			{
				for(l = 0; l < contentRows; l++)
				{
					// Empty cells are skipped entirely, so they get no click target either.
					if(refMan.externalAssetFunctions().storeContentArray[i, l] == null) continue;
					
					GUIStyle contentStyle = GUI.skin.GetStyle("storeContent");
					int contentWidth = (int)(contentStyle.CalcSize(refMan.externalAssetFunctions().storeContentArray[i, l]).x / screenshotRatio);
					int contentHeight = (int)(contentStyle.CalcSize(refMan.externalAssetFunctions().storeContentArray[i, l]).y / screenshotRatio);

					cellOffsetY = 0;
					cellOffsetX = 0;
					
					// Centered cells shift the image by half the spare width. With a 310-pixel
					// column and a 200-pixel image at ratio 1, that shift is 55 pixels.
					if(refMan.externalAssetFunctions().storeCenterArray[i, l] == true)
					{
						cellOffsetX = (widthCol - (contentWidth * screenshotRatio)) / 2;
						cellOffsetY = (heightRow - contentHeight * screenshotRatio) / 2 - (heightRow - contentHeight) / 2 / screenshotRatio;
					}
					
					GUI.Box(new Rect(((marginLR) + i * widthCol + cellOffsetX), (l * heightRow) + marginTB + ((heightRow - contentHeight) / 2) / screenshotRatio + 30 + cellOffsetY, widthCol - cellOffsetX, heightRow - ((heightRow - contentHeight) / 2)), refMan.externalAssetFunctions().storeContentArray[i, l], "storeContent");
					// An invisible button covers the whole cell and opens the cell's link, so a
					// click anywhere in the cell counts, not only on the image.
					if(GUI.Button(new Rect((marginLR) + i * widthCol, (l * heightRow) + marginTB + 30, widthCol, heightRow), string.Empty, "noBG"))
					{
						Application.OpenURL( refMan.externalAssetFunctions().storeActionArray[i, l] );
					}
				}
			}
			
			if(GUI.Button(storeCloseButton, string.Empty, "BlackDone"))
			{
				// Closing clears storeFlag and has the asset component unload the store assets, so
				// the next open loads them again.
				storeFlag = false;
				refMan.externalAssetFunctions().unloadStoreAssets();
			}
			
			// This empty full-panel button comes after the cell and close buttons. It therefore
			// takes only the clicks they miss, and keeps those clicks from reaching controls drawn
			// later in the same pass.
			if(GUI.Button(new Rect(0, 0, (int)currentWidth, (int)height), string.Empty, "noBG"))
			{

			}
			
			GUI.EndGroup();
		}
		
		GUI.skin = standardSkin;
	}
	
	/// <summary>
	/// Window callback for the full-screen help panel opened by OnGUI. The invisible buttons come
	/// before the backdrop so they receive clicks first. The full-screen button after them takes
	/// every other click, and the visible buttons drawn later at the same spots act only as their
	/// faces.
	/// </summary>
	public void drawHelp(int windowID)
	{	
		GUI.skin = helpSkin;
		
		// Close spot at the top-right corner of the 768x370 panel centered on the screen.
		if(GUI.Button(new Rect((Screen.width/2 + 348), (Screen.height /2 - 177), 22,22), "","noBG"))
		{
			helpFlag = false;
		}
		
		if(GUI.Button(new Rect((Screen.width/2 - 224), (Screen.height /2 + 66), 128, 32), string.Empty, "noBG"))
		{
			Debug.Log("VB1");
			Application.OpenURL("http://support.vendor.example/categories/20071167-Muscle-Premium-2-for-PC-or-Mac-Download-");
		}
		
		// The update button appears only when the version checker's status is not the
		// invalid-platform value. The check runs as a coroutine on that component, and its result
		// appears on later passes.
		if(refMan.versionChecker().status != refMan.versionChecker().STATUS_INVALIDPLATFORM)
		{
			if(GUI.Button(new Rect((Screen.width/2 - 224), (Screen.height /2 + 112), 128, 32), string.Empty, "noBG"))
			{
				refMan.versionChecker().StartCoroutine( refMan.versionChecker().check() );
			}
		}
		
		if(GUI.Button(new Rect((Screen.width/2 - 300), (Screen.height /2 - 115), 264, 84), string.Empty, "noBG"))
		{
			Debug.Log("VB2");
			Application.OpenURL("http://www.vendor.example");
		}
		
		GUI.Button(new Rect((0), (0), (Screen.width), (Screen.height)), "", "breadcrumbBG");
		GUI.Box(new Rect((Screen.width/2 - 384), (Screen.height /2 - 185), 768,370), "", "aboutBG");
		GUI.Button(new Rect((Screen.width/2 - 265), (Screen.height /2 - 53), 210, 20), "www.vendor.example", "aboutLinkText");
		
		GUI.Label(new Rect((Screen.width/2 - 265),(Screen.height /2 - 100),210,200), ("\n\n" + refMan.versionChecker().title + "\nVersion " + refMan.versionChecker().version + "\n\n©Example Media, Inc., 2007-2012.\nAll Rights Reserved"),"aboutText");
		GUI.Button(new Rect((Screen.width/2 + 348), (Screen.height /2 - 177), 22,22), "" ,"closeButton");
		GUI.Button(new Rect((Screen.width/2 - 224), (Screen.height /2 + 66),128,32), "Help","aboutLinkBtn");
		
		if(refMan.versionChecker().status != refMan.versionChecker().STATUS_INVALIDPLATFORM)
		{
			GUI.Button(new Rect((Screen.width/2 - 224), (Screen.height /2 + 112),128,32), "Check for Updates","aboutLinkBtn");
		}
		
		// The status lines reflect the version checker's current status; no line shows for any
		// other status.
		if(refMan.versionChecker().status == refMan.versionChecker().STATUS_CURRENT)
		{
			GUI.Label(new Rect((Screen.width/2 - 224), (Screen.height /2 + 145),160,32), "Your version is up-to-date.");
		} 
		
		if(refMan.versionChecker().status == refMan.versionChecker().STATUS_OUTOFSYNC)
		{
			GUI.Label(new Rect((Screen.width/2 - 236), (Screen.height /2 + 145),160,32), "Your version is out of sync.");
		}
	}
	
	/// <summary>
	/// Draws the four arrow buttons in a cross inside a 140-pixel square. Each one moves the body
	/// by twice dragBodySpeed along one axis, with up and right positive.
	/// </summary>
	public void drawArrows(Rect drawRegion)
	{
		GUI.BeginGroup(drawRegion);

		GUI.skin = arrowSkin;
		
		if(navActive)
		{
			// RepeatButton reports true on every pass while held, so the body keeps moving.
			// Movement also needs the pointer inside the screen, the left button down and no
			// camera animation running. The GUIContent carries the arrow's tooltip.
			if(GUI.RepeatButton(new Rect(51, 0, arrowSize, arrowSize), new GUIContent(string.Empty,"Up Arrow"), "ArrowUp"))
			{
				if(!(Input.mousePosition.x < 0) && !(Input.mousePosition.x > Screen.width) &&
					   !(Input.mousePosition.y < 0) && !(Input.mousePosition.y > Screen.height))
				if(Input.GetMouseButton(0) && !refMan.cameraFunctions().animating)
					refMan.guiFunctions().dragBody(0, refMan.main_VB().dragBodySpeed * 2);
			}
			
			if(GUI.RepeatButton(new Rect(51, 98, arrowSize, arrowSize), new GUIContent(string.Empty, "Down Arrow"), "ArrowDown"))
			{
				if(!(Input.mousePosition.x < 0) && !(Input.mousePosition.x > Screen.width) &&
					   !(Input.mousePosition.y < 0) && !(Input.mousePosition.y > Screen.height))
				if(Input.GetMouseButton(0) && !refMan.cameraFunctions().animating)
					refMan.guiFunctions().dragBody(0, -refMan.main_VB().dragBodySpeed * 2);
			}
			
			if(GUI.RepeatButton(new Rect(0, 51, arrowSize, arrowSize), new GUIContent(string.Empty,"Left Arrow"), "ArrowLeft"))
			{
				if(!(Input.mousePosition.x < 0) && !(Input.mousePosition.x > Screen.width) &&
					   !(Input.mousePosition.y < 0) && !(Input.mousePosition.y > Screen.height))
				if(Input.GetMouseButton(0) && !refMan.cameraFunctions().animating)
					refMan.guiFunctions().dragBody(-refMan.main_VB().dragBodySpeed * 2, 0);
			}
			
			if(GUI.RepeatButton(new Rect(98, 51, arrowSize, arrowSize), new GUIContent(string.Empty,"Right Arrow"), "ArrowRight"))
			{
				if(!(Input.mousePosition.x < 0) && !(Input.mousePosition.x > Screen.width) &&
					   !(Input.mousePosition.y < 0) && !(Input.mousePosition.y > Screen.height))
				if(Input.GetMouseButton(0) && !refMan.cameraFunctions().animating)
					refMan.guiFunctions().dragBody(refMan.main_VB().dragBodySpeed * 2, 0);
			}
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Zoom slider bound to the inspection camera's distance. The left end is distanceMax and the
	/// right end is distanceMin, so dragging toward the zoom-in icon on the right moves the camera
	/// closer.
	/// </summary>
	public void drawSlider(Rect drawRegion)
	{	
		GUI.skin = arrowSkin;
		
		// During a camera animation the slider is drawn but its return value is dropped, so it
		// follows the distance without being movable.
		if(refMan.cameraFunctions().animating)
		{
			GUI.HorizontalSlider(new Rect(drawRegion.x + (25), drawRegion.y, (83), 20), refMan.objectInspectionCamera().distance, refMan.objectInspectionCamera().distanceMax, refMan.objectInspectionCamera().distanceMin);
		}
		else
		{
			refMan.objectInspectionCamera().distance = GUI.HorizontalSlider(new Rect(drawRegion.x + (25), drawRegion.y, (83), 20), refMan.objectInspectionCamera().distance, refMan.objectInspectionCamera().distanceMax, refMan.objectInspectionCamera().distanceMin);
		}
		
		// A transparent box over the slider carries the Zoom slider tooltip.
		GUI.Box(new Rect(drawRegion.x + (25), drawRegion.y, (83), 20), new GUIContent(string.Empty, "Zoom slider"), GUIStyle.none);
		
		GUI.Box(new Rect(15, drawRegion.y, 12,24), string.Empty, "zoomOutIcon");
		GUI.Box(new Rect(123, drawRegion.y, 16,31), string.Empty, "zoomInIcon");
	}
	
	/// <summary>
	/// Stacks the selection, pin, subview, quiz and landmark buttons down a 108-pixel column,
	/// tracking the next free y in i. It then sets controlRect's height to that total so checkTouch
	/// claims only the occupied part.
	/// </summary>
	public void drawControls(Rect drawRegion)
	{
		bool testing = true;
		
		GUI.BeginGroup(drawRegion);
		
		GUI.skin = popupsSkin;
		
		float i = 0;
		if(navActive)
		{	
			i = 0;
			
			// Show, Fade and Hide need a selection and no animation, and they take the first 96
			// pixels. Show makes the selection solid and visible; Fade makes it visible and
			// transparent.
			if(refMan.selectionFunctions().lastSelectedObject != null && !refMan.animationMan().animationModeIsOn())
			{
				if(GUI.Button(new Rect(0, 0, 108, 32), "Show"))
				{
					refMan.guiFunctions().solidSelectedObjects();
					refMan.guiFunctions().showSelectedObjects();
				}
				
				if(GUI.Button(new Rect(0, 32, 108, 32), "Fade"))
				{
					refMan.guiFunctions().showSelectedObjects();
					refMan.guiFunctions().transparentSelectedObjects();
				}
				
				if(GUI.Button(new Rect(0, 64, 108, 32), "Hide"))
				{
					refMan.guiFunctions().hideSelectedObjects();	
					// Outside bone attachment mode, hiding also hides the pins of the hidden
					// selection.
					if(!boneAttachmentsMode) refMan.pinManager().hidePinsForSelected();
				}
				
				i = 96;
				
				// The pin button offers the opposite of the selection's current pin state. Quiz
				// mode leaves it out.
				if(!quizzingMode)
				{
					if(refMan.pinManager().areSelectionsPinsOn())
					{
						if(GUI.Button(new Rect(0, i, 108, 32), "Hide Pins"))
						{
							refMan.pinManager().hidePinsForSelected();
						}
						
						i = i + 32;
					}
					else
					{
						if(GUI.Button(new Rect(0, i, 108, 32), "Show Pins"))
						{
							Debug.Log("Hit button");
							refMan.pinManager().showPinsForSelected();
						}
						
						i = i + 32;
					}
				}
			}
			else if (refMan.animationMan().animationModeIsOn() == testing)
			{
				// In animation mode there is one button per subview of the current action, and the
				// current one uses the pressed style.
				List<ActionSubview> subviews = refMan.animationMan().getCurrentActionAnimationObject().subviews;
				
				int buttonHeight = 32;
				
				string buttonStyle = "Button";
				for(int l = 0; l < subviews.Count; l++)
				{
					
					if(l == refMan.animationMan().currentSubIndex) buttonStyle = "DownedThumbBtn";
					else buttonStyle = "ThumbBtn";
					
					// Height fits the wrapped name at 108 pixels plus 8, with a minimum of 32,
					// plus room for a thumbnail. A name 20 pixels tall gives 32; with a thumbnail
					// on a 900-pixel screen it gives 92. Screens under 768 pixels tall add 40
					// instead of 60.
					buttonHeight = (int)Mathf.Max(32, GUI.skin.GetStyle(buttonStyle).CalcHeight(new GUIContent(subviews[l].subviewName), 108) + 8);
					
					if(subviews[l].thumbnail != null)
					{
						if(Screen.height < 768) buttonHeight += 40;
						else buttonHeight += 60;
					}
					
					// These buttons are disabled while the contact popup is open, and GUI.enabled
					// is restored after each one.
					if(activePopup == "CONTACT") GUI.enabled = false;

					if(GUI.Button(new Rect(0, i, 108, buttonHeight), new GUIContent(subviews[l].subviewName, subviews[l].thumbnail), buttonStyle))
					{
						refMan.animationMan().switchToSubview(l);
					}
					
					
					i += buttonHeight;
					
					GUI.enabled = true;
				}
				
			}
			
			if(!screenshotMode)
			{
				if(!quizzingMode)
				{
					// The selected pin's panel stacks under the buttons above.
					i = refMan.pinManager().drawPinActions(new Vector2(0, i));
					
					// Clear All Pins appears only when some pin is on and animation is off. After
					// clearing, it also closes any popup.
					if(!refMan.pinManager().areAllPinsOff() && !refMan.animationMan().animationModeIsOn())
					{
						if(GUI.Button(new Rect(0, i, 108, 32), "Clear All Pins"))
						{
							refMan.pinManager().clearAllShownPins();
							
							
							toggleButtons(string.Empty);
						}
						
						i = i + 32;
					}
				}
				else
				{
					// In quiz mode, Refresh View clears the selection, reloads the chosen quiz's
					// timeline and resets pins, unless animation is on.
					if(GUI.Button(new Rect(0, i, 108, 32), "Refresh View"))
					{						
						if(!refMan.animationMan().animationModeIsOn())
						{
							refMan.selectionFunctions().deselectAll("placeholder");
							refMan.timelineManager().initTimeline(refMan.quizManager().chosenQuiz.timelineString);
							
							refMan.pinManager().setPins(false);
						}
					}
					
					i = i + 32;
				}
				
				// The landmark button offers the opposite of the current texture state and is
				// hidden during animation.
				if(!refMan.animationMan().animationModeIsOn())
				{
					if(refMan.textureSwapper().usingAltTextures == testing)
					{
						if(GUI.Button(new Rect(0, i, 108, 32), "Landmarks Off"))
						{
							refMan.textureSwapper().swapMaps(false);
						}
					}
					else
					{
						if(GUI.Button(new Rect(0, i, 108, 32), "Landmarks On"))
						{
							refMan.textureSwapper().swapMaps(true);
						}
					}
					
					i = i + 32;
				}
			}
		}
		
		GUI.EndGroup();
		
		// OnGUI resets controlRect to 400 pixels tall before each call, and here the height
		// becomes the stacked total. With a selection, pins off, drawPinActions adding nothing and
		// landmarks shown, that is 96 + 32 + 32 = 160.
		controlRect = new Rect(controlRect.x, controlRect.y, controlRect.width, i);
	}
	
	/// <summary>
	/// Central popup switch. While the drawing popup is open, any request only raises the erase
	/// warning and activePopup stays DRAW. Otherwise, requesting the open popup closes it and a
	/// different name replaces it: SEARCH followed by SEARCH leaves none, and an empty string
	/// always closes.
	/// </summary>
	public void toggleButtons(string input)
	{	
		if(activePopup == "DRAW")
		{
			showingDrawPopupWarning = true;
		}
		else
		{
			if(activePopup == input)
			{
				activePopup = string.Empty;
			}
			else activePopup = input;
		}
		
		// Opening any popup hides the viewlist menu; a close request leaves the menu as it is.
		if(input != string.Empty && showViewlistMenu == true)
		{
			showViewlistMenu = false;
		}
		
		// Drawing input is enabled only while DRAW is the open popup.
		refMan.telestrater().setActive(activePopup == "DRAW");
		
		// Entering drawing hides the joystick and wheel. The OK path of drawDrawing's warning
		// shows them again.
		if(activePopup == "DRAW")
		{
			joystickOn = false;
			refMan.main_VB().joystick.renderer.enabled = false;
			refMan.main_VB().wheel.guiTexture.enabled = false;
		}
		
		// Every call closes the store, including plain close requests from popups.
		storeFlag = false;
	}
	
	/// <summary>
	/// Lays out the eight bottom-bar buttons in equal slots and positions each button's popup rect
	/// relative to its slot. drawPopupContent and checkTouch read those rects. OnGUI draws popups
	/// before this bar, so popups use the rects from the previous pass.
	/// </summary>
	public void drawBottomBar(Rect drawRegion)
	{
		GUI.BeginGroup(drawRegion);
		GUI.skin = bottomBarSkin;
		
		int numberOfItems = 8;
		
		float buttonWidth = 55;
		float buttonHeight = 55;
		
		// On a 1024-wide bar each slot is 128 pixels. The first button starts (128 - 55) / 2 =
		// 36.5 pixels in, and yCoord is (59 - 55) / 2 + 3 = 5.
		float itemWidth = drawRegion.width / numberOfItems;
		
		GUI.Box(new Rect(0,0,drawRegion.width, drawRegion.height), string.Empty, "BarBackground");
		
		if(bottomActive)
		{
			float xCoord = 0 * itemWidth + (itemWidth - buttonWidth) / 2;
			float yCoord = (drawRegion.height - buttonHeight) / 2f + 3;
			
			
			if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "HomeBtn"))
			{
				toggleButtons(string.Empty);
				// The home button first asks to close popups. If that raised the drawing warning,
				// it stays in the view.
				if(!showingDrawPopupWarning) goToHomeScreen();
			}
			
			xCoord += itemWidth;
			
			// The viewlist panel hangs from just below the top bar down to the bottom bar. It is
			// 400 pixels wide and starts 127 pixels left of the menu button.
			viewlistRect = new Rect(drawRegion.x + xCoord - (127) , (topBarRect.y + topBarRect.height + 10), 400, Screen.height - (bottomBarHeight + topBarRect.y + topBarRect.height + 10));
			
			if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "MenuBtn"))
			{
				toggleButtons(string.Empty);
				if(!showingDrawPopupWarning)
				{
					if(showViewlistMenu == true)
					{
						showViewlistMenu = false;
					}
					else
					{
						showViewlistMenu = true;
					}
				}
				
				//Stop with the help menu...
				helpFlag = false;
			}
			
			xCoord += itemWidth;
			
			// The definition, tools, drawing, screenshot and search buttons need a chosen starting
			// view. Until then an inactive image is drawn in their place.
			if(refMan.quickviewLoader().hasChosenAStartingView())
			{
				if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "DefinitionBtn"))
				{
					toggleButtons("DEFINITIONS");
				}
			}
			else GUI.Box(new Rect(xCoord, yCoord, 45, 50), inactiveDefinition, "noBG");
			
			xCoord += itemWidth;
			
			actionsRect = new Rect(drawRegion.x + xCoord - (((186))) , drawRegion.y - 171, 417, 171);
			if(refMan.quickviewLoader().hasChosenAStartingView())
			{
				if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "ToolsBtn"))
				{
					toggleButtons("ACTIONS");
				}
			}
			else GUI.Box(new Rect(xCoord, yCoord, 45, 50), inactiveTools, "noBG");
			
			xCoord += itemWidth;
			
			drawRect = new Rect(drawRegion.x + xCoord - (116) , drawRegion.y - 160, 278, 160);
			if(refMan.quickviewLoader().hasChosenAStartingView())
			{
				if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "DrawBtn"))
				{
					// The drawing button only opens the drawing popup; pressing it again while
					// drawing does nothing instead of raising the warning. It also starts with the
					// marker tool.
					if(activePopup != "DRAW")
					{
						toggleButtons("DRAW");
						
						refMan.telestrater().useMarker();
					}
				}
			}
			else GUI.Box(new Rect(xCoord, yCoord, 45, 50), inactiveDrawing, "noBG");
			
			xCoord += itemWidth;
			
			screenshotRect = new Rect(drawRegion.x + xCoord - 62, drawRegion.y - 160, 180, 160);
			if(refMan.quickviewLoader().hasChosenAStartingView())
			{	
				if(GUI.Button(new Rect(xCoord, yCoord, 52, 50), string.Empty, "ScreenshotBtn"))
				{
					// Web players only show a message. Other platforms set tookScreenshot and the
					// _saveScreen preference, and Update writes the file.
					if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
					{
						screenshotMessage = true;
						screenshotMessageTime = Time.time;
					}
					else
					{
						tookScreenshot = true;
						PlayerPrefs.SetInt("_saveScreen", 1);
					}
				}
			}
			else GUI.Box(new Rect(xCoord, yCoord, 52, 50), inactiveScreenshot, "noBG");
			
			xCoord += itemWidth;
			
			searchTypeRect = new Rect(drawRegion.x + xCoord - (242) , drawRegion.y - 168, (332), 168);
			if(refMan.quickviewLoader().hasChosenAStartingView())
			{
				if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "SearchBtn"))
				{
					toggleButtons("SEARCH");
				}
			}
			else GUI.Box(new Rect(xCoord, yCoord, 45, 50), inactiveSearch, "noBG");
			
			xCoord += itemWidth;
			
			// The More menu rect is 220x252. It starts 155 pixels left of the button and reaches 7
			// pixels down into the bar.
			moreRect = new Rect(drawRegion.x + xCoord - 110 - 45 , drawRegion.y - 245, 220, 252);
			if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "MoreBtn"))
			{
				toggleButtons("MORE");
			}
			
			xCoord += itemWidth;
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Animation-mode version of the bottom bar with nine slots: home, menu, definition, play or
	/// pause, a time slider two slots wide, loop toggle, info and more.
	/// </summary>
	public void drawAnimationBar(Rect drawRegion)
	{
		GUI.BeginGroup(drawRegion);
		GUI.skin = bottomBarSkin;
		
		int numberOfItems = 9;
		
		float buttonWidth = 55;
		float buttonHeight = 55;
		
		float itemWidth = drawRegion.width / numberOfItems;
		
		GUI.Box(new Rect(0,0,drawRegion.width, drawRegion.height), string.Empty, "BarBackground");
		
		if(bottomActive)
		{
			float xCoord = 0 * itemWidth + (itemWidth - buttonWidth) / 2;
			float yCoord = (drawRegion.height - buttonHeight) / 2f + 3;
			
			//Home...
			if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "HomeBtn"))
			{
				// Home pauses the animation, then goes home before calling toggleButtons, so a
				// pending drawing warning does not hold it back.
				refMan.animationMan().pauseAnimation();
				goToHomeScreen();
				toggleButtons(string.Empty);
			}
			
			xCoord += itemWidth;
			
			if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "MenuBtn"))
			{
				toggleButtons(string.Empty);
				// The menu button keeps this bar up through showActionsForBottomBar, which Awake
				// and enableQuizzingMode(false) clear.
				showActionsForBottomBar = true;
				if(!showingDrawPopupWarning)
				{
					if(showViewlistMenu == true)
					{
						showViewlistMenu = false;
					}
					else
					{
						showViewlistMenu = true;
					}
				}
				
				//Stop with the help menu...
				helpFlag = false;
			}
			
			xCoord += itemWidth;
			
			if(refMan.quickviewLoader().hasChosenAStartingView())
			{
				if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "DefinitionBtn"))
				{
					toggleButtons("DEFINITIONS");
				}
			}
			else GUI.Box(new Rect(xCoord, yCoord, 45, 50), inactiveDefinition, "noBG");
			
			xCoord += itemWidth;
			
			// The button shows the action opposite to the play state. Any state other than PLAY or
			// PAUSE shows no button.
			if(refMan.animationMan().getPlayState() == "PLAY")
			{
				if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "PauseBtn"))
				{
					refMan.animationMan().pauseAnimation();
				}
			}
			else if(refMan.animationMan().getPlayState() == "PAUSE")
			{
				if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "PlayBtn"))
				{
					refMan.animationMan().playAnimation();
				}
			}
			
			xCoord += itemWidth;
			
			// The animation manager draws the time slider across its slot and the next, 45 +
			// itemWidth wide, so xCoord advances two slots.
			refMan.animationMan().presentTimeSlider(new Rect(xCoord, yCoord + 5, 45 + itemWidth, 40));
			xCoord += itemWidth;
			
			xCoord += itemWidth;
			
			// The loop button shows the current mode, and pressing it switches to the other.
			if(refMan.animationMan().isLoopModeOn() == true)
			{
				if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "LoopBtn"))
				{
					refMan.animationMan().enableLoopMode(false);
				}
			}
			else if(refMan.animationMan().isLoopModeOn() == false)
			{
				if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "PlayOnceBtn"))
				{
					refMan.animationMan().enableLoopMode(true);
				}
			}
			
			xCoord += itemWidth;
			
			if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "InfoBtn"))
			{
				// Info opens the ACTION_INFO popup, or closes it if it is already open.
				toggleButtons("ACTION_INFO");
			}
			
			xCoord += itemWidth;
			
			moreRect = new Rect(drawRegion.x + xCoord - 110 - 45 , drawRegion.y - 245, 220, 252);
			if(GUI.Button(new Rect(xCoord, yCoord, 45, 50), string.Empty, "MoreBtn"))
			{
				toggleButtons("MORE");
			}
			
			xCoord += itemWidth;
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Draws whichever popup activePopup names. Definition-style popups size themselves to their
	/// text on each pass.
	/// </summary>
	public void drawPopupContent()
	{	
		string definitionString;
		float textHeight;

		if(activePopup == "DEFINITIONS")
		{
			if(refMan.selectionFunctions().lastSelectedObject != null)
			{
				string ID = refMan.utilityFunctions().getID(refMan.selectionFunctions().lastSelectedObject.gameObject);
				// A missing hash entry falls back to a fixed message. The key is the ID taken from
				// the selected object's game object.
				if(refMan.systemLoader().definitionsHash[ID] != null)
				{
					definitionString = (string)refMan.systemLoader().definitionsHash[ID];
				}
				else
				{
					definitionString = "No definition available.";
				}
				
				// The text is measured at full screen width, and 50 pixels are added for the
				// header. The popup sits just above the bottom bar: 40 pixels of text on a
				// 768-pixel screen gives height 90 at y = 768 - (40 + 59 + 50) = 619.
				// drawDefinition may grow it further for action links.
				textHeight = standardSkin.GetStyle("definitionPortText").CalcHeight(new GUIContent(definitionString), Screen.width);
				
				definitionRect = new Rect(0, Screen.height - (textHeight + bottomBarHeight + 50), Screen.width, textHeight + 50);
			}
			else
			{
				definitionString = "Select a structure to view its definition.";
				textHeight = standardSkin.GetStyle("definitionPortText").CalcHeight(new GUIContent(definitionString), Screen.width);
				
				definitionRect = new Rect(0, Screen.height - (textHeight + bottomBarHeight + 50), Screen.width, textHeight + 50);
				
			}
			
			drawDefinition(definitionRect);
		}
		else if(activePopup == "ACTION_INFO")
		{
			definitionString = refMan.animationMan().getCurrentInfo();
			textHeight = standardSkin.GetStyle("definitionPortText").CalcHeight(new GUIContent(definitionString), Screen.width);
			
			definitionRect = new Rect(0, Screen.height - (textHeight + bottomBarHeight + 50), Screen.width, textHeight + 50);
			
			drawActionInfo(definitionRect);
		}
		else if(activePopup == "ACTIONS")
		{
			drawActions(actionsRect);
		}
		else if(activePopup == "DRAW")
		{
			// The no-draw zones follow the popup and the bar on every pass, so the telestrater
			// keeps strokes off them.
			refMan.telestrater().updateOffLimitZone("drawBubble",new Rect(drawRect.x, drawRect.y, drawRect.width, drawRect.height));
			refMan.telestrater().updateOffLimitZone("bottomBar", new Rect(bottomBarRect.x, bottomBarRect.y, bottomBarRect.width, bottomBarRect.height));
			drawDrawing(drawRect);
		}
		else if(activePopup == "SCREENSHOT")
		{	
			drawScreenshot(screenshotRect);
		}
		else if(activePopup == "SEARCH")
		{
			drawSearchType(searchTypeRect);
		}
		else if(activePopup == "MORE")
		{
			drawMore(moreRect);
		}
		else if(activePopup == "CONTACT")
		{
			drawContact(contactRect);
		}
	}
	
	/// <summary>
	/// Search popup with a text field, submit buttons and Browse by Name. It is hidden while
	/// results, a running search, the added message or the too-short prompt are showing, so only
	/// one search surface is visible at a time.
	/// </summary>
	public void drawSearchType(Rect drawRegion)
	{
		if(!showSearchResults && !refMan.searchFunctions().isSearching() && addedDisplay == string.Empty && !stringTooSmall)
		{
			GUI.BeginGroup(drawRegion);
			GUI.skin = popupsSkin;
			
			GUI.Box(new Rect(0, 30, drawRegion.width, drawRegion.height - 79), string.Empty, "Bubble");
			GUI.Box(new Rect(drawRegion.width - 72, drawRegion.height - 50, 36, 49), string.Empty, "BubbleArrow");
			
			//---------------------------------------
			// searchRect
			//---------------------------------------
			GUI.Box(new Rect(0, 0, drawRegion.width, 30), "Search", "HeaderBar");
			
			if(GUI.Button(new Rect(drawRegion.width - 50, 2, 42, 26), "Done", "BarBtn"))
			{
				toggleButtons(string.Empty);
			}
			
			searchRect = new Rect((drawRegion.width - 332)/2, 39, 332, 26);
			
			GUI.Box(searchRect, string.Empty, "SearchField");
			
			
			// The placeholder image shows only while the field is empty.
			if(searchString == string.Empty) GUI.Box(new Rect(searchRect.x + 27, searchRect.y + 3, 245, 20), string.Empty, "EnterSearch");
			// A TextArea accepts Enter as a newline, and the check below treats that newline as
			// the submit key.
			searchString = GUI.TextArea(new Rect(searchRect.x + 30, searchRect.y + 3, searchRect.width - 63, searchRect.height), searchString, "SearchText");
			
			if(!refMan.searchFunctions().isSearching())
			{
				searchingIndicator = string.Empty;
				
				//Enter key or one of the search field's end buttons starts the search...
				if(searchString.IndexOf("\n") > -1 ||
				  GUI.Button(new Rect(searchRect.x, searchRect.y - 5, 26, 37), "", "Text") ||
				  GUI.Button(new Rect(searchRect.x + searchRect.width - 31, searchRect.y - 5, 34, 37), "", "Text"))
				{
					// Newlines are removed before the text is used or remembered.
					searchString = searchString.Replace("\n", string.Empty);
					
					lastSearchString = searchString;
					
					
					// At least three non-space characters are required. 'ab c' becomes 'abc' and
					// searches; 'a b' becomes 'ab' and shows the too-short prompt. The search
					// itself receives the text with its spaces.
					removeSpacesString = searchString.Replace(" ", string.Empty);
					
					if(removeSpacesString.Length > 2)
					{
						refMan.searchFunctions().search(searchString);
						
						showSearchResults = true;
						
						searchScrollPosition = Vector2.zero;
						
						stringTooSmall = false;
					}
					else
					{
						
						showSearchResults = false;

						stringTooSmall = true;
					}
					
					searchFlag = true;
					
					// A typed search hides the A–Z strip that Browse by Name turns on.
					showSearchAZIndex = false;
				}
			}
			
			
			if(GUI.Button(new Rect((drawRegion.width - 150)/2, 75, 150, 32), "Browse by Name"))
			{
				// Browse lists every name alphabetically with the index strip, scrolled to the
				// top. It closes the popup and clears lastSearchString.
				refMan.searchFunctions().returnAlphabeticalIndex();
				showSearchAZIndex = true;
				
				showSearchResults = true;
				
				searchScrollPosition = Vector2.zero;
				
				stringTooSmall = false;
				
				toggleButtons(string.Empty);
				
				lastSearchString = string.Empty;
			}
			
			GUI.EndGroup();
		}
	}
	
	/// <summary>
	/// Drawing popup and custom pointer. The popup body is skipped while a screenshot is pending or
	/// its message shows. The pointer part runs whenever the telestrater is active.
	/// </summary>
	public void drawDrawing(Rect drawRegion)
	{
		bool testing = true;
		
		GUI.BeginGroup(drawRegion);
		
		GUI.skin = popupsSkin;
		
		if(!tookScreenshot && !tookEmailingScreenshot && !screenshotMessage)
		{
			//Drawing window popup
			GUI.Box(new Rect(0,30, drawRegion.width, drawRegion.height - 79), string.Empty, "Bubble");
			GUI.Box(new Rect((drawRegion.width-36) / 2, drawRegion.height - 50, 36, 50), string.Empty, "BubbleArrow");
			
			
			GUI.Box(new Rect(0, 0, drawRegion.width, 30), "Drawing", "HeaderBar");
			
			// The warning replaces the tools until it is answered. Cancel keeps drawing. OK closes
			// by writing activePopup directly, because toggleButtons would only raise the warning
			// again while DRAW is open; it then turns drawing off and restores the cursor,
			// joystick and wheel.
			if(showingDrawPopupWarning)
			{
				GUI.Label(new Rect(5, 30, drawRegion.width - 10, 20), "This action will erase your drawing.", "Text");
				GUI.Label(new Rect(30, 50, drawRegion.width - 60, 20), "Would you like to go ahead?", "Text");
				
				if(GUI.Button(new Rect(15, 75, 100, 30), "Cancel"))
				{
					showingDrawPopupWarning = false;
				}
				
				if(GUI.Button(new Rect(drawRegion.width - 115, 75, 100, 30), "OK"))
				{
					showingDrawPopupWarning = false;
					
					activePopup = string.Empty;
					
					refMan.telestrater().setActive(activePopup == "DRAW");
					
					Screen.showCursor = true;
					
					joystickOn = true;
					refMan.main_VB().joystick.renderer.enabled = true;
					refMan.main_VB().wheel.guiTexture.enabled = true;
				}
			}
			else
			{
				//Bar...
				if(GUI.Button(new Rect(drawRegion.width - 50, 2, 42, 26), "Done", "BarBtn"))
				{
					// Done does not close the popup; it asks for confirmation first.
					showingDrawPopupWarning = true;
				}
				
				// A highlight box sits behind the active tool, one pixel larger than its button on
				// each side.
				if(refMan.telestrater().isUsingMarker())
				{
					GUI.Box(new Rect(9, 39, 55, 52), string.Empty, "HighlightBox");
				}
				else if(refMan.telestrater().isUsingEraser())
				{
					GUI.Box(new Rect(74, 39, 55, 52), string.Empty, "HighlightBox");
				}
				
				if(GUI.Button(new Rect(10, 40, 53, 50), string.Empty, "MarkerBtn"))
				{
					refMan.telestrater().useMarker();
				}
				
				if(GUI.Button(new Rect(75, 40, 53, 50), string.Empty, "EraserBtn"))
				{
					refMan.telestrater().useEraser();
				}
				
				if(GUI.Button(new Rect(140, 40, 53, 50), string.Empty, "EraseAllBtn"))
				{
					refMan.telestrater().eraseAll();
				}
				
				// Saving uses the same web player check as the screenshot button.
				if(GUI.Button(new Rect(205, 40, 53, 50), string.Empty, "SaveBtn"))
				{					
					if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
					{
						screenshotMessage = true;
						screenshotMessageTime = Time.time;
					}
					else
					{
						tookScreenshot = true;
						PlayerPrefs.SetInt("_saveScreen", 1);
					}
				}
			}
		}
		
		GUI.EndGroup();
		
		//Draw_MarkerCursor
		if(refMan.telestrater().telestraterIsActive())
		{
			// The pointer image is drawn at the mouse, with y flipped from screen to GUI
			// coordinates and the box height subtracted, so its bottom-left corner sits on the
			// pointer. Update turns showCustomCursor off over the popup and the bar, and then the
			// system cursor shows again.
			if(refMan.telestrater().isUsingMarker() && refMan.telestrater().showCustomCursor == testing)
			{
				Screen.showCursor = false;
				GUI.Box(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y - 21, 19, 21), string.Empty, "MarkerCursor");
			}
			else if(refMan.telestrater().isUsingEraser() && refMan.telestrater().showCustomCursor == testing)
			{
				Screen.showCursor = false;
				GUI.Box(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y - 13, 19, 13), string.Empty, "EraserCursor");
			}
			else Screen.showCursor = true;
		}
	}
	
	/// <summary>
	/// Contact panel spanning the screen width above the bottom bar, with intro text, a ruled table
	/// and icon buttons that open web pages. Each icon pairs an image button with a larger
	/// invisible one over its area, so a click near the icon also counts.
	/// </summary>
	public void drawContact(Rect drawRegion)
	{
		GUI.skin = popupsSkin;
		
		Rect contactCloseButton = new Rect();
		
		float currentWidth = 0;
		
		string headerStyle;
		
		string contentStyle;
		
		GUIStyle headerGUIStyle = null;
		
		int bgHeightModY = 440;
		
		int iconWidth = 100;
		
		int bgPaddingLeftX = 130;
		
		int boxHeight = 31;
		
		int padX = 20;
		
		int iconPadX = 15;
		int iconPadY = 15;
		
		int contentRow1 = 10;
		int contentRow2 = 32;
		
		int row1 = 125;
		int row2 = 185;
		int row3 = 185;
		int row4 = 245;
		int row8 = 434;
		
		string introText = string.Empty;
		
		int addContent = 0;
		
		contactCloseButton = new Rect(Screen.width - 50, 3, 42, 25);
		
		introText = "Customer service and feedback is very important to our success! Let us know what you like about our products, tell us if the app isn't performing as expected, or share ideas for making the app better. Here are a number of ways to get in touch.";
		
		
		string textureType = string.Empty;
		// Screens wider than the design width load icons from the retina folder; others load from
		// the standard folder.
		if(!(Screen.width <= standardWidth)) textureType = "retina";
		else textureType = "standard";
		
		string checkDarkMode = string.Empty;
		
		if(skinMode == "DARK") checkDarkMode = "_dark";
		else checkDarkMode = "_dark";
		
		if(Screen.width > Screen.height)
		{
			//Landscape...
			addContent = 0;
			
			currentWidth = 1024;
			headerStyle = "definitionLandHeader";
			contentStyle = "contactText";
			contactCloseButton = new Rect(978, 0, 45, 30);
		}
		else
		{
			//Portrait...
			addContent = 10;
			
			// Portrait pushes every row and rule down 10 pixels through addContent.
			currentWidth = 768;
			headerStyle = "definitionLandHeader";
			contentStyle = "contactText";
			contactCloseButton = new Rect(722, 0, 45, 30);
		}
		
		contactCloseButton = new Rect(Screen.width - 50, 3, 42, 25);
		
		currentWidth = Screen.width;
		
		// The group uses the contactRect from the previous pass. The rect is recomputed just below
		// at a fixed 440-pixel height above the bottom bar.
		GUI.BeginGroup(contactRect);
		
		headerGUIStyle = new GUIStyle(headerStyle);
		
		float rectHeight = bgHeightModY;
		
		contactRect = new Rect((0), Screen.height - bottomBarHeight - rectHeight, currentWidth, rectHeight);
		
		GUI.Box(new Rect((0), (0), currentWidth, 30), "Contact Us", headerGUIStyle);

		GUI.Box(new Rect(0, 30, currentWidth, rectHeight), string.Empty, "definitionLandText");
		
		GUI.Box(new Rect(20, 30*1.5f, currentWidth, rectHeight), "Contact Us", "boldContactText");
		GUI.Box(new Rect(20, 30*2.5f, currentWidth - 20*2, rectHeight), introText, contentStyle);
		
		// Horizontal rules at rows 125, 185 (drawn twice), 245 and 434, plus vertical rules at
		// both margins and 130 pixels in, form the table.
		GUI.Box(new Rect(padX, (row1 + addContent), currentWidth - padX*2, 1), string.Empty, "blueBoxSolid");
		GUI.Box(new Rect(padX, (row2 + addContent), currentWidth - padX*2, 1), string.Empty, "blueBoxSolid");
		GUI.Box(new Rect(padX, (row3 + addContent), currentWidth - padX*2, 1), string.Empty, "blueBoxSolid");
		GUI.Box(new Rect(padX, (row4 + addContent), currentWidth - padX*2, 1), string.Empty, "blueBoxSolid");
		GUI.Box(new Rect(padX, (row8 + addContent), currentWidth - padX*2, 1), string.Empty, "blueBoxSolid");
		

		GUI.Box(new Rect(padX, (row1 + addContent), 1, (row8 - row1)), string.Empty, "blueBoxSolid");
		GUI.Box(new Rect(padX + bgPaddingLeftX, (row1 + addContent), 1, (row8 - row1)), string.Empty, "blueBoxSolid");
		GUI.Box(new Rect(currentWidth - padX, (row1 + addContent), 1, (row8 - row1)), string.Empty, "blueBoxSolid");
		
		// The icon's invisible twin covers the icon plus 15 pixels of padding on every side.
		if(GUI.Button(new Rect(padX + iconPadX, (row1 + iconPadY + addContent), iconWidth, boxHeight), (Texture)Resources.Load("contact/"+ textureType + "/customer_service"+checkDarkMode), "noBG") ||
		   GUI.Button(new Rect(padX, (row1 + addContent), (iconWidth + iconPadX*2), (boxHeight + iconPadY*2)), string.Empty, "noBG"))
		{
			Application.OpenURL("http://support.vendor.example/anonymous_requests/new");
		}
		
		GUI.Box(new Rect(padX + iconPadX + bgPaddingLeftX, (row1 + contentRow1 + addContent), currentWidth, rectHeight), "Customer Service", "boldContactText");
		GUI.Box(new Rect(padX + iconPadX + bgPaddingLeftX, (row1 + contentRow2 + addContent), currentWidth, rectHeight), "Email Customer Service with a question, problem, compliment or suggestion.", contentStyle);

		if(GUI.Button(new Rect(padX + iconPadX, (row3 + iconPadY + addContent), iconWidth, boxHeight), (Texture)Resources.Load("contact/" + textureType + "/sign_up"+checkDarkMode), "noBG") ||
		   GUI.Button(new Rect(padX, (row3 + addContent), (iconWidth + iconPadX*2), (boxHeight + iconPadY*2)), string.Empty, "noBG"))
		{
			Application.OpenURL("http://www.vendor.example/newslettersignup");
		}
		
		GUI.Box(new Rect(padX + iconPadX + bgPaddingLeftX, (row3 + contentRow1 + addContent), currentWidth, rectHeight), "Sign Up", "boldContactText");
		GUI.Box(new Rect(padX + iconPadX + bgPaddingLeftX, (row3 + contentRow2 + addContent), currentWidth, rectHeight), "Sign up for our newsletter. Get information about product updates and special offers.", contentStyle);
		
		// Five icons stack in the last row, one box height apart, each with small hand-set offsets
		// to its hit area.
		if(GUI.Button(new Rect(padX + iconPadX, (row4 + iconPadY + addContent - 5), iconWidth, boxHeight), (Texture)Resources.Load("contact/" + textureType + "/facebook"+checkDarkMode), "noBG") ||
		   GUI.Button(new Rect(padX, (row4 + iconPadY + addContent - 17), (iconWidth + iconPadX*2), (boxHeight + 15)), string.Empty, "noBG"))
		{
			Application.OpenURL("http://www.facebook.com/quabevo");
		}
		
		if(GUI.Button(new Rect(padX + iconPadX, (row4 + boxHeight + iconPadY + addContent), iconWidth, boxHeight), (Texture)Resources.Load("contact/" + textureType + "/twitter"+checkDarkMode), "noBG") ||
		   GUI.Button(new Rect(padX, (row4 + boxHeight + iconPadY + addContent - 2), (iconWidth + iconPadX*2), (boxHeight + 5)), string.Empty, "noBG"))
		{
			Application.OpenURL("https://twitter.com/intent/follow?original_referer=http%3A%2F%2Fwww.vendor.example%2F&region=follow_link&screen_name=quabevo&source=followbutton&variant=2.0");
		}
		
		if(GUI.Button(new Rect(padX + iconPadX, (row4 + boxHeight*2 + iconPadY + addContent + 5), iconWidth, boxHeight), (Texture)Resources.Load("contact/" + textureType + "/tumblr"+checkDarkMode), "noBG") ||
		   GUI.Button(new Rect(padX, (row4 + boxHeight*2 + iconPadY + addContent + 3), (iconWidth + iconPadX*2), (boxHeight + 5)), string.Empty, "noBG"))
		{
			Application.OpenURL("http://quabevo.tumblr.com/");
		}
		
		if(GUI.Button(new Rect(padX + iconPadX, (row4 + boxHeight*3 + iconPadY + addContent + 10), iconWidth, boxHeight), (Texture)Resources.Load("contact/" + textureType + "/quabevo"+checkDarkMode), "noBG") ||
		   GUI.Button(new Rect(padX, (row4 + boxHeight*3 + iconPadY + addContent + 8), (iconWidth + iconPadX*2), (boxHeight + 15)), string.Empty, "noBG"))
		{
			Application.OpenURL("http://www.vendor.example/");
		}
		
		if(GUI.Button(new Rect(padX + iconPadX, (row4 + boxHeight*4 + iconPadY + addContent + 15), iconWidth, boxHeight), (Texture)Resources.Load("contact/" + textureType + "/youtube"+checkDarkMode), "noBG") ||
		   GUI.Button(new Rect(padX, (row4 + boxHeight*4 + iconPadY + addContent + 13), (iconWidth + iconPadX*2), (boxHeight + 20)), string.Empty, "noBG"))
		{
			Application.OpenURL("http://www.youtube.com/quabevo");
		}
		
		GUI.Box(new Rect(padX + iconPadX + bgPaddingLeftX, (row4 + contentRow1 + addContent + 47), currentWidth, rectHeight), "Join Us", "boldContactText");
		GUI.Box(new Rect(padX + iconPadX + bgPaddingLeftX, (row4 + contentRow2 + addContent + 47), currentWidth, rectHeight), "Keep up with us online.", contentStyle);
		

		// The close button closes the popup through toggleButtons.
		if(GUI.Button(contactCloseButton, string.Empty, "closeBtn"))
		{
			toggleButtons(string.Empty);
		}
		
		// An empty full-panel button after all the others takes the clicks they miss, keeping
		// those clicks from controls drawn later.
		if(GUI.Button(new Rect(0,0, currentWidth, rectHeight), string.Empty, "noBG"))
		{
			
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// More menu with a background image, four buttons (Help, Tutorial, Contact Us and the store)
	/// and an invisible close spot at its top-right corner.
	/// </summary>
	public void drawMore(Rect drawRegion)
	{
		GUI.skin = popupsSkin;
		
		string textureType = null;
		string checkDarkMode = null;
		
		
		textureType = "textures";
		
		if(skinMode == "DARK") checkDarkMode = "_dark";
		else checkDarkMode = "_dark";
		
		GUI.Box(drawRegion, (Texture)Resources.Load( textureType + "/more" + checkDarkMode ), "noBG");
		
		GUI.BeginGroup(drawRegion);
		
		if(GUI.Button(new Rect(35, 42, 150, 32), "Help"))
		{
			// Help opens the help window over the current view and closes the menu.
			helpFlag = true;
			
			toggleButtons(string.Empty);
		}
		
		if(GUI.Button(new Rect(35, 81, 150, 32), "Tutorial"))
		{
			Application.OpenURL("http://www.vendor.example/muscular_download_tutorial");
			
			toggleButtons(string.Empty);
		}
		
		//Contact us / QuabeVo Store
		
		if(GUI.Button(new Rect(35, 120, 150, 32), "Contact Us"))
		{	
			// Contact Us replaces the More popup with the contact panel.
			toggleButtons("CONTACT");
		}
		
		if(GUI.Button(new Rect(35, 159, 150, 32), "QuabeVo Store"))
		{	
			// The store path starts loading assets and closes the menu. toggleButtons clears
			// storeFlag, so storeFlag must be set after that call. It then calls leaveHomeScreen.
			refMan.externalAssetFunctions().StartCoroutine( refMan.externalAssetFunctions().loadStoreAssets() );
			
			toggleButtons(string.Empty);
			storeFlag = true;
			leaveHomeScreen();
		}
		
		if(GUI.Button(new Rect(moreRect.width - 70, 5, 65, 30), string.Empty, "noBG"))
		{
			toggleButtons(string.Empty);
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Screenshot popup with a single save button. It uses the same web player check and pending
	/// flags as the bottom bar's screenshot button.
	/// </summary>
	public void drawScreenshot(Rect drawRegion)
	{	
		GUI.BeginGroup(drawRegion);
		
		GUI.skin = popupsSkin;
		
		if(!tookScreenshot && !tookEmailingScreenshot && !screenshotMessage)
		{
			//Screenshot window popup
			GUI.Box(new Rect(0,30, drawRegion.width, drawRegion.height - 79), string.Empty, "Bubble");
			GUI.Box(new Rect((drawRegion.width-36) / 2, drawRegion.height - 50, 36, 50), string.Empty, "BubbleArrow");
			
			//Bar...
			GUI.Box(new Rect(0, 0, drawRegion.width, 30), "Screenshot", "HeaderBar");
			
			if(GUI.Button(new Rect(drawRegion.width - 50, 2, 42, 26), "Done", "BarBtn"))
			{
				toggleButtons(string.Empty);
			}
			
			if(GUI.Button(new Rect((drawRegion.width - 45)/2, 39, 45 , 50), string.Empty, "SaveBtn"))
			{
				if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
				{
					screenshotMessage = true;
					screenshotMessageTime = Time.time;
				}
				else
				{
					tookScreenshot = true;
					PlayerPrefs.SetInt("_saveScreen", 1);
				}
			}
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Definition popup for the selected object, showing its cleaned name, its definition text and
	/// one link per related action. Each link adds 30 pixels, and the popup grows upward so its
	/// bottom stays on the bar.
	/// </summary>
	public void drawDefinition(Rect drawRegion)
	{	
		GUI.skin = popupsSkin;
		
		string ID = string.Empty;
		string definitionString = string.Empty;
		List<string> definitionActionIDs = null;
		
		string firstLine = string.Empty;
		
		if(refMan.selectionFunctions().lastSelectedObject != null)
		{
			ID = refMan.utilityFunctions().getID(refMan.selectionFunctions().lastSelectedObject.gameObject);
			firstLine = refMan.selectionFunctions().lastSelectedObject.name;
			
			// The name is cut at the first # and square brackets become round ones, so Name[a]#3
			// shows as Name(a).
			if(firstLine.IndexOf("#") != -1) firstLine = firstLine.Substring(0, firstLine.IndexOf("#"));
			
			firstLine = firstLine.Replace("[", "(");
			firstLine = firstLine.Replace("]", ")");
			
			if(refMan.systemLoader().definitionsHash[ID] != null)
			{
				definitionString = (string)refMan.systemLoader().definitionsHash[ID];
			}
			else
			{
				definitionString = "No definition available.";
			}
			
			// Objects with no related actions get an empty list, so no links are drawn.
			if(refMan.systemLoader().defToActHash[ID] != null)
			{
				definitionActionIDs = (List<string>)refMan.systemLoader().defToActHash[ID];
			}
			else
			{
				definitionActionIDs = new List<string>();
			}
			
			// Each action moves the top up 30 pixels and adds 30 to the height. definitionRect is
			// updated so checkTouch and OnGUI's column clipping see the taller popup.
			// drawPopupContent recomputes the rect on every pass, so the growth does not
			// accumulate.
			for(int i = 0; i < definitionActionIDs.Count; i++)
			{	
				drawRegion.height = drawRegion.height + 30;
				drawRegion.y = drawRegion.y - 30;
				
				definitionRect = drawRegion;
			}
			
			GUI.BeginGroup(drawRegion);
			
			GUI.Box(new Rect(0,0, drawRegion.width, 30), firstLine, "HeaderBar");
			
			//Definition part...
			GUI.Box(new Rect(0, 50, drawRegion.width, drawRegion.height - 50), definitionString, "DefinitionText");
			
			//Button links to animations...
			float linkWidth = 0;
			
			for(int i = 0; i < definitionActionIDs.Count; i++)
			{	
				if(refMan.animationMan().getActionAnimationObject(definitionActionIDs[i]) != null)
				{
					linkWidth = GUI.skin.GetStyle("DefinitionLink").CalcSize(new GUIContent("Watch "+refMan.animationMan().getActionAnimationObject(definitionActionIDs[i]).name.ToLower()+" action")).x;
					
					
					ActionAnimationObject aao;
					
					// Links stack from the bottom, 30 pixels each; with two links in a 150-pixel
					// popup they sit at y 90 and 120. The action name is lowercased into the
					// label.
					if(GUI.Button(new Rect(20, drawRegion.height - (definitionActionIDs.Count - (i)) * 30, linkWidth, 30), "Watch "+refMan.animationMan().getActionAnimationObject(definitionActionIDs[i]).name.ToLower()+" action", "DefinitionLink"))
					{
						
						aao = refMan.animationMan().getActionAnimationObject(definitionActionIDs[i]);
						
						if(aao != null)
						{
							// Starts the action, then selects the structure again by its anatomy
							// ID.
							refMan.quickviewLoader().executeAction( aao );
							
							refMan.selectionFunctions().selectObjectByAnatomyID(ID);
						}
					}
				}
			}
			
			if(GUI.Button(new Rect(drawRegion.width - 50, 2, 42, 26), "Done", "BarBtn"))
			{
				Debug.Log("close definition!");
				toggleButtons(string.Empty);
			}
		}
		else
		{
			
			GUI.BeginGroup(drawRegion);
			
			GUI.Box(new Rect(0,0, drawRegion.width, 30), "No structure selected.", "HeaderBar");
			
			GUI.Box(new Rect(0, 50, drawRegion.width, drawRegion.height - 50), "Select a structure to view its definition.", "DefinitionText");
			
			if(GUI.Button(new Rect(drawRegion.width - 45, 2, 42, 26), "Done", "BarBtn"))
			{	
				Debug.Log("close definition!");
				toggleButtons(string.Empty);
			}
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Shows the current action's name and info text in the rect that drawPopupContent sized for
	/// that text.
	/// </summary>
	public void drawActionInfo(Rect drawRegion)
	{	
		GUI.BeginGroup(drawRegion);
		
		GUI.skin = popupsSkin;
		
		GUI.Box(new Rect(0,0, drawRegion.width, 30), refMan.animationMan().getCurrentActionAnimationObject().name, "HeaderBar");
		
		//Definition part...
		GUI.Box(new Rect(0, 50, drawRegion.width, drawRegion.height - 50), refMan.animationMan().getCurrentInfo(), "DefinitionText");
		
		if(GUI.Button(new Rect(drawRegion.width - 50, 2, 42, 26), "Done", "BarBtn"))
		{
			
			Debug.Log("close info!");
			toggleButtons(string.Empty);
		}
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Tools popup with six buttons in two rows of three. Each button closes the popup after
	/// acting.
	/// </summary>
	public void drawActions(Rect drawRegion)
	{
		GUI.BeginGroup(drawRegion);
		
		GUI.skin = popupsSkin;
		
		GUI.Box(new Rect(0, 30, drawRegion.width, drawRegion.height - 79), string.Empty, "Bubble");
		GUI.Box(new Rect((drawRegion.width-36) / 2, drawRegion.height - 50, 36, 49), string.Empty, "BubbleArrow");

		GUI.Box(new Rect(0, 0, drawRegion.width, 30), "Tools", "HeaderBar");
		
		if(GUI.Button(new Rect(drawRegion.width - 50, 2, 42, 26), "Done", "BarBtn"))
		{
			toggleButtons(string.Empty);
		}
		
		if(GUI.Button(new Rect(10, 39, 108,32), "Show All"))
		{
			// Show All shows everything and reloads the view's pins.
			refMan.guiFunctions().showAllActive("unity");
			refMan.quickviewLoader().reloadPins();
			toggleButtons(string.Empty);
		}
		
		if(GUI.Button(new Rect(148, 39, 108, 32), "Fade Others"))
		{
			refMan.guiFunctions().transparentOthers("unity");
			toggleButtons(string.Empty);
		}
		
		if(GUI.Button(new Rect(286, 39, 108, 32), "Hide Others"))
		{
			// Hide Others acts only when something is selected. Pins are cleared first, then shown
			// again for the selection if they were on before.
			if(refMan.selectionFunctions().selectedObjects.length > 0)
			if(refMan.pinManager().areSelectionsPinsOn())
			{
				refMan.pinManager().clearAllShownPins();
				refMan.guiFunctions().hideOthers("unity");
				refMan.pinManager().showPinsForSelected();
			}
			else
			{
				refMan.pinManager().clearAllShownPins();
				refMan.guiFunctions().hideOthers("unity");
			}
			
			toggleButtons(string.Empty);
			
		}
		if(GUI.Button(new Rect(10, 75, 108, 32), "Refresh View"))
		{
			refMan.quickviewLoader().reloadView();
			toggleButtons(string.Empty);
			
			// Refresh View also leaves multiple-select mode.
			refMan.main_VB().shiftDown = false;
		}
		
		if(GUI.Button(new Rect(148, 75, 108, 32), "Deselect All"))
		{
			refMan.selectionFunctions().deselectAll(string.Empty);
			toggleButtons(string.Empty);
		}
		
		// shiftDown is the multiple-select flag. The button offers the opposite state, and the top
		// bar shows a label while it is on.
		if(refMan.main_VB().shiftDown == false)
		{
			if(GUI.Button(new Rect(286, 75, 108, 32), "Multiple Select"))
			{
				refMan.main_VB().shiftDown = true;
				
				toggleButtons(string.Empty);
			}
		}
		else
		{
			if(GUI.Button(new Rect(286, 75, 108, 32), "Single Select"))
			{
				refMan.main_VB().shiftDown = false;
				
				toggleButtons(string.Empty);
			}
		}
		
		GUI.EndGroup();
	}

	
	/// <summary>
	/// Top bar with the current view name, a multiple-select label, the light/dark toggle and the
	/// logo. The name acts as a reload button except while drawing or animating, and in quiz mode
	/// it resets the quiz timeline instead.
	/// </summary>
	public void drawTopBar(Rect drawRegion)
	{
		bool testing = true;
		
		GUI.BeginGroup(drawRegion);
		GUI.skin = topAreaSkin;
		
		GUI.Box(new Rect(0,0,drawRegion.width, drawRegion.height), string.Empty, "BarBackground");
		
		if(topActive)
		{
			string viewName = string.Empty;
			
			if(!quizzingMode)
			{
				if(refMan.animationMan().animationModeIsOn() == testing)
				{
					// In animation mode the name is the quickview name, a colon, the current
					// subview name and the word view, and it is not clickable.
					viewName = refMan.quickviewLoader().quickviewsFullName + ": " + refMan.animationMan().getCurrentActionSubviewName() + " view";
					
					GUI.Box(new Rect(5, (drawRegion.height/4), 300, (drawRegion.height/2)), viewName, "ViewName");
				}
				else if(refMan.animationMan().animationModeIsOn() != true)
				{
					viewName = refMan.quickviewLoader().quickviewsFullName;
					
					if(refMan.telestrater().telestraterIsActive() == testing)
					{
						GUI.Box(new Rect(5, (drawRegion.height/4), 300, (drawRegion.height/2)), viewName, "ViewName");
					}
					else if(GUI.Button(new Rect(5, (drawRegion.height/4), 300, (drawRegion.height/2)), viewName, "ViewName"))
					{
						// Tapping the name reloads the view unless the viewlist menu is open.
						if(!showViewlistMenu) refMan.quickviewLoader().reloadView();
					}
				}
			}
			else
			{
				viewName = refMan.quickviewLoader().quickviewsFullName;
				
				if(GUI.Button(new Rect(5, (drawRegion.height/4), 300, (drawRegion.height/2)), viewName, "ViewName"))
				{
					//Reload...
					refMan.selectionFunctions().deselectAll("placeholder");
					// Quiz reload clears the selection, reinitializes the timeline from the chosen
					// quiz and resets pins, like the control column's Refresh View.
					refMan.timelineManager().initTimeline(refMan.quizManager().chosenQuiz.timelineString);
					
					refMan.pinManager().setPins(false);
				}
			}
			
			if(refMan.main_VB().shiftDown == testing)
			{
				GUI.Label(new Rect((drawRegion.width - 100)/2, 0, 100, 25), "Multiple Select On", "BarTextBold");
			}
			
			GUI.Box(new Rect(drawRegion.width - 278, 10,(31), (31)), string.Empty, "ColorToggle");
			
			// A transparent 50-pixel button over the toggle icon flips skinMode, loads the other
			// set of six skins, sets the camera background to white or black and swaps the wheel
			// texture. It then updates the telestrater colors and frees assets no longer in use.
			if(GUI.Button(new Rect(drawRegion.width - 288, 0, (50), (50)), string.Empty, "BarText"))
			{
				if(skinMode == "DARK")
				{
					skinMode = "LIGHT";
					
					bottomBarSkin = (GUISkin)Resources.Load("BottomBarItems_Light");
					popupsSkin = (GUISkin)Resources.Load("Popups_Light");
					topAreaSkin = (GUISkin)Resources.Load("TopArea_Light");
					searchSkin = (GUISkin)Resources.Load("SearchSkin_Light");
					arrowSkin = (GUISkin)Resources.Load("ArrowsSkin_Light");
					quizSkin = (GUISkin)Resources.Load("QuizSkin_Light");
					
					refMan.main_VB().mainCamera.camera.backgroundColor = Color.white;
					refMan.main_VB().wheel.guiTexture.texture = (Texture)Resources.Load("textures/wheel_light");
				}
				else if(skinMode == "LIGHT")
				{
					skinMode = "DARK";
					
					bottomBarSkin = (GUISkin)Resources.Load("BottomBarItems_Dark");
					popupsSkin = (GUISkin)Resources.Load("Popups_Dark");
					topAreaSkin = (GUISkin)Resources.Load("TopArea_Dark");
					searchSkin = (GUISkin)Resources.Load("SearchSkin_Dark");
					arrowSkin = (GUISkin)Resources.Load("ArrowsSkin_Dark");
					quizSkin = (GUISkin)Resources.Load("QuizSkin_Dark");
					
					refMan.main_VB().mainCamera.camera.backgroundColor = Color.black;
					refMan.main_VB().wheel.guiTexture.texture = (Texture)Resources.Load("textures/wheel_dark");
				}
				
				refMan.telestrater().setColorMode(skinMode);
				
				Resources.UnloadUnusedAssets();
			}
			
			
			GUI.Box(new Rect(drawRegion.width - 179, 8, 153, 30), string.Empty, "Logo");
		}

		GUI.EndGroup();
	}
	
	/// <summary>
	/// Draws the selected object's ancestry under the top bar as clickable names, wrapping onto
	/// more rows when too wide and recording the row count in breadcrumbRows. The last name is bold
	/// and may carry a speaker button. A null object clears the cached list.
	/// </summary>
	public void displayBreadcrumb(GameObject obj)
	{
		GUI.skin = topAreaSkin;
		
		int rowWidth = 0;
		int prevWidth = 0;
		int prevWidthBold = 0;
		
		string preString = null;
		
		int currentRow = 1;
		
		int startPadLeftAndRight = 5;
		
		float xOffset = 0;
		
		bool pronounceMode = false;
		
		GameObject currentBreadcrumbObj = obj;
		
		if(obj != null)
		{
			// A speaker button is shown only if the pronunciation manager has a sound for the
			// object's name.
			pronounceMode = refMan.proMan().doesSoundExistForObject(obj.name);
			
			// The ancestor list is rebuilt only when the selection changes.
			if(obj != lastBreadcrumbObj)
			{
				ancestorList = new UnityScript.Lang.Array();
				
				if(refMan.animationMan().animationModeIsOn())
				{
					//Animation mode can be so large, we don't need to display the whole hierarchy...
					
					ancestorList.Push(currentBreadcrumbObj);
				}
				else
				{
					// Walks up until the parent is named Anatomy, so the object must sit below
					// such a transform. The child of Anatomy itself is not added: for Anatomy > A
					// > B > C with C selected, the list is C, B and the strip reads B > C.
					while(currentBreadcrumbObj.transform.parent.name != "Anatomy")
					{
						ancestorList.Add(currentBreadcrumbObj);
							
						currentBreadcrumbObj = currentBreadcrumbObj.transform.parent.gameObject;
						
					}
					
					
					lastBreadcrumbObj = obj;
				}
			}
			
			
			GUI.Box(new Rect((xOffset), (topBarHeight), (Screen.width), (breadcrumbHeight)), string.Empty, "BreadcrumbBackground");
			// GUILayout.Space moves the automatic layout below the top bar.
			GUILayout.Space(topBarHeight);
			GUILayout.BeginHorizontal();
			
			GUILayout.Space(((xOffset + startPadLeftAndRight)));
			
			rowWidth = 0;
			prevWidth = 0;
			prevWidthBold = 0;
			preString = string.Empty;
			currentRow = 1;
			// Walks the list backward so names run from the highest ancestor down to the
			// selection.
			for(int j = ancestorList.length - 1; j >= 0; j--)
			{
				
				string adjustName = ((ancestorList[j] as GameObject).name);
					
				// Names are cleaned as in drawDefinition: cut at # and with square brackets turned
				// into round ones.
				if(adjustName.IndexOf("#") != -1) adjustName = adjustName.Substring(0, adjustName.IndexOf("#"));
				
				adjustName = adjustName.Replace("[", "(");
				adjustName = adjustName.Replace("]", ")");
			
				// preString collects the text on the current row, and its measured width decides
				// when to wrap. The last name is measured in the bold style, plus 26 pixels for
				// the speaker button when one is shown.
				if(j != 0)
				{
					preString += adjustName + " > ";
					rowWidth = (int)GUI.skin.GetStyle("BarText").CalcSize(new GUIContent(preString)).x;
				}
				else
				{
					prevWidth = (int)GUI.skin.GetStyle("BarText").CalcSize(new GUIContent(preString)).x;
					prevWidthBold = (int)GUI.skin.GetStyle("BarTextBold").CalcSize(new GUIContent(adjustName)).x;
					
					preString += adjustName;
					
					//Add the speaker button's width...
					if(pronounceMode) rowWidth = prevWidth + prevWidthBold + 26;
					else rowWidth = prevWidth + prevWidthBold;
				}
				
				if(j != 0)
				{
					// When the row would pass the screen width minus the 5-pixel side pads, the
					// layout row ends, a background strip is drawn for the next row and measuring
					// restarts from this name.
					if(rowWidth > Screen.width - startPadLeftAndRight*2)
					{
						GUILayout.EndHorizontal();
						
						GUILayout.BeginVertical();
						GUILayout.EndVertical();
						
						
						GUILayout.BeginHorizontal();
						
						GUI.Box(new Rect((xOffset), (topBarHeight + breadcrumbHeight*currentRow), (Screen.width), (breadcrumbHeight)), string.Empty, "BreadcrumbBackground");
						currentRow++;
						
						GUILayout.Space(xOffset + startPadLeftAndRight);
						
						preString = adjustName + " > ";
					}
					
					
					// Clicking an ancestor shows it, selects it and makes it the last selected
					// object, except while drawing. The ID passed is the transform's instance ID
					// as a string.
					if(GUILayout.Button((adjustName), "BarText", GUILayout.MinHeight((breadcrumbHeight)), GUILayout.ExpandWidth(false)) && !refMan.telestrater().telestraterIsActive())
					{
						refMan.visibilityFunctions().showObjectByID(((ancestorList[j] as GameObject).transform).GetInstanceID().ToString());
						refMan.selectionFunctions().selectObjectByID(((ancestorList[j] as GameObject).transform).GetInstanceID().ToString());
						refMan.selectionFunctions().lastSelectedObject = ((ancestorList[j] as GameObject));
					}
					
					GUILayout.Space((4));
					GUILayout.Label(">", "BarText", GUILayout.MinHeight((breadcrumbHeight)), GUILayout.ExpandWidth(false));
					GUILayout.Space((4));
				}
				else
				{
				
					if(rowWidth > Screen.width - startPadLeftAndRight*2)
					{
						GUILayout.EndHorizontal();
						
						GUILayout.BeginVertical();
						GUILayout.EndVertical();
						
						
						GUILayout.BeginHorizontal();
						
						
						GUI.Box(new Rect((xOffset), (topBarHeight + breadcrumbHeight*currentRow), (Screen.width), (breadcrumbHeight)), string.Empty, "BreadcrumbBackground");
						currentRow++;
						
						GUILayout.Space(xOffset + startPadLeftAndRight);
						
						preString = string.Empty;
					}
					
					if(GUILayout.Button((adjustName), "BarTextBold", GUILayout.MinHeight((breadcrumbHeight)), GUILayout.ExpandWidth(false)) && !refMan.telestrater().telestraterIsActive())
					{
						refMan.visibilityFunctions().showObjectByID(((ancestorList[j] as GameObject).transform).GetInstanceID().ToString());
						refMan.selectionFunctions().selectObjectByID(((ancestorList[j] as GameObject).transform).GetInstanceID().ToString());
						refMan.selectionFunctions().lastSelectedObject = (ancestorList[j] as GameObject);
					}
					
					if(pronounceMode)
					{
						if(GUILayout.Button("", "SoundBtn", GUILayout.MinHeight(breadcrumbHeight), GUILayout.MinWidth(26), GUILayout.MaxWidth(26)) && !refMan.telestrater().telestraterIsActive())
						{
							// The sound ID is the text after the first ~ in the object name, so
							// x~abc plays abc. Names without ~ play nothing.
							int indexOfScrub = obj.name.IndexOf("~");
							string soundID = null;
							
							if(indexOfScrub != -1)
							{
								soundID = obj.name.Substring(indexOfScrub+1, obj.name.Length - (indexOfScrub+1));
								refMan.proMan().playSound(soundID);
							}
							
						}
					}
				}
			}
			
			GUILayout.EndHorizontal();
			
			breadcrumbRows = currentRow;
		}
		else
		{
			ancestorList = new UnityScript.Lang.Array();
			
			lastBreadcrumbObj = null;
		}
	}
	
	/// <summary>
	/// Draws the search results panel at the bottom-right: a moving Searching indicator, the
	/// too-short prompt, or result rows with Add or Select and Go To buttons, plus an A–Z strip
	/// when browsing. It also stores the rects that checkTouchingSearchResults tests.
	/// </summary>
	public void displaySearchingItems()
	{
		GUI.skin = searchSkin;
		
		int topMargin = 14;
		
		// The default panel height is resultsPerPage + 1 rows, so 15 × 44 = 660 pixels. The panel
		// sits that far above the bottom bar and 21 pixels in from the right edge.
		searchResultsRect = new Rect(Screen.width - (searchResultsWidth + 21), Screen.height - (searchItemHeight*(resultsPerPage + 1)) - bottomBarHeight, searchResultsWidth, searchItemHeight*(resultsPerPage + 1));
		
		searchResultsHeight = searchResultsRect.height;

		if(refMan.searchFunctions().isSearching())
		{
			// The indicator gains a dot every 0.15 seconds. At 32 characters, twenty dots after
			// Searching..., it starts over, so the cycle repeats about every 3 seconds.
			if(searchingIndicator == string.Empty)
			{
				lastSearchTime = Time.time;
				searchingIndicator = "Searching...";
			}
			else if(Time.time - lastSearchTime >= 0.15f)
			{
				lastSearchTime = Time.time;
				
				if(searchingIndicator.Length < 32) searchingIndicator += ".";
				else searchingIndicator = "Searching...";
			}
			
			GUI.Box(new Rect( (searchResultsRect.x), Screen.height - bottomBarHeight - searchItemHeight, searchResultsRect.width, searchItemHeight), string.Empty, "BorderBox");
			GUI.Label(new Rect( (searchResultsRect.x) + 5, Screen.height - bottomBarHeight - searchItemHeight + topMargin, searchResultsRect.width, searchItemHeight), searchingIndicator, "SearchText");
	
			// A running search resets the results to the first page.
			resultsPage = 0;
		}
		
		if(stringTooSmall)
		{
			GUI.Box(new Rect((searchResultsRect.x), Screen.height - bottomBarHeight - searchItemHeight, searchResultsRect.width, searchItemHeight), string.Empty, "BorderBox");
			GUI.Label(new Rect((searchResultsRect.x) + 5, Screen.height - bottomBarHeight - searchItemHeight + topMargin, searchResultsRect.width, searchItemHeight), "Please provide a search string of at least 3 characters.", "SearchText");
			
			searchResultsHeight = searchItemHeight;
		}

		
		if(showSearchResults && !refMan.searchFunctions().isSearching())
		{
			UnityScript.Lang.Array results = refMan.searchFunctions().getLatestResults();
			
			int max, min;
			
			//Adjust the rect based on the items in the list...
			if(results != null)
			{
				// With up to 14 results the panel fits them plus topMargin, so 5 results give 5 ×
				// 44 + 14 = 234. Zero results would give only topMargin, so one row height is used
				// instead. More results fill 15 rows while resultsPage is 0, which is 660 pixels.
				if(results.length <= resultsPerPage)
				{
					searchResultsHeight = results.length * searchItemHeight + topMargin;
					if(searchResultsHeight == topMargin) searchResultsHeight = searchItemHeight;
				}
				else
				{
					int rows = 0;
					
					if(results.length >= resultsPerPage * (resultsPage+1)) rows = resultsPerPage + 1;
					else rows = (results.length%resultsPerPage) + 1;
					
					searchResultsHeight = rows * searchItemHeight;
				}
				
				searchResultsRect = new Rect(Screen.width - (searchResultsWidth + 21), Screen.height - searchResultsHeight - bottomBarHeight, searchResultsWidth, searchResultsHeight+ 2);
				
				// The scroll content is one row per result, so the list scrolls whenever it is
				// taller than the panel.
				searchScrollPosition = GUI.BeginScrollView(searchResultsRect, searchScrollPosition, new Rect(0, 0, searchResultsWidth, results.length * searchItemHeight), false, false);
				
				if(results.length > 0)
				{
					GUI.Box(new Rect(0, 0, searchResultsRect.width - 1, results.length * searchItemHeight), string.Empty, "BorderBox");
					
					//Only draw the results near the current scroll position...
					int topItem = (int)Mathf.Floor( (searchScrollPosition.y / (float)(results.length * searchItemHeight)) * ((float)results.length - 1) ); 
					
					// Only rows near the scroll position are drawn. topItem is the scroll fraction
					// times the last index, and rows from 14 before it to 28 after it are drawn,
					// clamped to the list. With 100 results of 44 pixels scrolled to 1100, topItem
					// is floor(0.25 × 99) = 24, so rows 10 to 52 are drawn.
					min = Mathf.Clamp(topItem - ( resultsPerPage * 1), 0, results.length - 1);
					
					max = Mathf.Clamp(topItem + ( resultsPerPage * 2), 0, results.length - 1);
					
					for(int i = min; i <= max; i++)
					{	
						int currentItem = i;
						
						GameObject resultObject = null;
						
						
						bool isVisible = true;
						
						// Visibility decides which action a row offers. A result with no matching
						// object counts as hidden. An object without a renderer is hidden when its
						// group visibility is 0 and addedObjects has no entry for it. Otherwise
						// the renderer's enabled flag decides.
						resultObject = ((GameObject)refMan.xmlFunctions().gamObjHash[(results[i] as ResultObject).val]);
						
						if(resultObject == null)
						{
							isVisible = false;
						}
						else if(resultObject.renderer == null)
						{
							
							int groupVisibility = refMan.utilityFunctions().findGroupVisibility(resultObject);
		
							if(groupVisibility == 0 && refMan.visibilityFunctions().addedObjects[resultObject.transform.GetInstanceID()] == null)  isVisible = false;
						}
						else
						{
							isVisible = resultObject.renderer.enabled;
						}
						
						
						GUI.Label(new Rect(230, (currentItem * searchItemHeight + topMargin), 100, searchItemHeight), (results[i] as ResultObject).system, "SearchText");
						string resultName = (results[i] as ResultObject).origStr;
						Vector2 nameSize = GUI.skin.GetStyle("SearchText").CalcSize(new GUIContent(resultName));
						
						// Names wider than 220 pixels wrap at 220, and the hit area uses the
						// wrapped height.
						if(nameSize.x > (220))
						{
							nameSize.x = 220;
							nameSize.y = GUI.skin.GetStyle("SearchText").CalcHeight( new GUIContent(resultName), 220);	
						}
						
						if(!isVisible)
						{
							// Hidden results offer Add, which shows the object, closes the list
							// and puts its name into the three-second added message.
							if(GUI.Button(new Rect(5, (currentItem * searchItemHeight + topMargin), nameSize.x, nameSize.y), resultName, "SearchText") || GUI.Button(new Rect(searchResultsRect.width - 91, (currentItem * searchItemHeight + topMargin), 32, searchItemHeight), "Add", "SearchText"))
							{
		
								refMan.visibilityFunctions().showObjectByID((results[i] as ResultObject).val.ToString());
								
								showSearchResults = false;
								
								toggleButtons(string.Empty);
								
								addedTime = Time.time;
								addedDisplay = ((results[i] as ResultObject).origStr);
							}
						}
						else
						{
							if(GUI.Button(new Rect(5, (currentItem * searchItemHeight + topMargin), nameSize.x, nameSize.y), resultName, "SearchText") || GUI.Button(new Rect(searchResultsRect.width - 103, (currentItem * searchItemHeight + topMargin), 42, searchItemHeight), "Select", "SearchText"))
							{	
								// Visible results offer Select, which clears the selection first
								// unless multiple select is on.
								if(!refMan.main_VB().shiftDown) refMan.selectionFunctions().deselectAll("placeholder");
								refMan.visibilityFunctions().showObjectByID((results[i] as ResultObject).val.ToString());
								refMan.selectionFunctions().selectObjectByID((results[i] as ResultObject).val.ToString());
								refMan.selectionFunctions().lastSelectedObject = ((GameObject)refMan.xmlFunctions().gamObjHash[(results[i] as ResultObject).val]);
								
								showSearchResults = false;
								
								toggleButtons(string.Empty);
							}
						}
						
						GUI.Label(new Rect(searchResultsRect.width - 65, (currentItem*searchItemHeight - 1 + topMargin), 4, searchItemHeight), "|", "SearchText");
						
						// Go To always replaces the selection, sets zoom visibility, then shows
						// and zooms to the object.
						if(GUI.Button(new Rect(searchResultsRect.width - 59, (currentItem * searchItemHeight + topMargin), 37, searchItemHeight), "Go To", "SearchText"))
						{
							refMan.selectionFunctions().deselectAll("placeholder");
							refMan.selectionFunctions().selectObjectByID((results[i] as ResultObject).val.ToString());
							refMan.visibilityFunctions().setZoomVisibility();
							refMan.visibilityFunctions().showObjectByID((results[i] as ResultObject).val.ToString());
							refMan.visibilityFunctions().zoomObjectByID((results[i] as ResultObject).val.ToString());
							refMan.selectionFunctions().lastSelectedObject = ((GameObject)refMan.xmlFunctions().gamObjHash[(results[i] as ResultObject).val]);
							
							showSearchResults = false;
							
							toggleButtons(string.Empty);
						}
					}
				}
				else
				{
					GUI.Box(new Rect(0, 0, searchResultsRect.width, searchItemHeight), string.Empty, "BorderBox");
					GUI.Label(new Rect(5, (0 + topMargin), searchResultsRect.width, searchItemHeight), "Your search returned 0 results.", "SearchText");
				}
				
				GUI.EndScrollView();
				
				if(showSearchAZIndex)
				{
					//Draw alphabetical a-z...
					UnityScript.Lang.Array subIndex = new UnityScript.Lang.Array(new string[]{"A", "B", "C","D", "E", "F","G", "H", "I", "J",
													"K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U",
													"V", "W", "X", "Y", "Z", "0"});
					
					// The 27 labels share the panel height, each clamped between 20 and 25 pixels;
					// a 660-pixel panel gives 660 / 27 ≈ 24.4. The strip is bottom-aligned just
					// right of the panel.
					float indexItemHeight = Mathf.Max(Mathf.Min(searchResultsRect.height / 27, 25), 20);
					
					int startY = (int)(searchResultsRect.y + searchResultsRect.height - indexItemHeight * subIndex.length);
					
					GUI.Box(new Rect(searchResultsRect.x + searchResultsRect.width + 1, startY, 20,(indexItemHeight * subIndex.length)),string.Empty, "BorderBox");
					
					for(int i = 0; i < subIndex.length; i++)
					{	
						if(GUI.Button(new Rect(searchResultsRect.x + searchResultsRect.width + 1, startY + indexItemHeight * i, 20, 20), "  " + subIndex[i], "SearchText"))
						{
							int j = 0;
							
							int selectIndex = -1;
							string firstLetter = null;
								
							// A letter jumps to the first result, in list order, whose first
							// character sorts at or after that letter. 0 jumps to the first result
							// that sorts at or before 0. The jump lands on the letter only when
							// results are in ascending order. With no match the last row is used,
							// and the scroll moves to that row's top.
							for(j = 0; j < results.length; j++)
							{
								firstLetter = (results[j] as ResultObject).origStr.Substring(0, 1).ToLower();
									
								if(subIndex[i] as string == "0")
								{
									if(string.Compare(firstLetter, (subIndex[i] as string).ToLower()) <= 0)
									{
										selectIndex = j;
										break;
									}
									
								}
								else
								{
									if((string.Compare(firstLetter, (subIndex[i] as string).ToLower()) >= 0))
									{
										selectIndex = j;
										break;
									}
										
								}
								
							}
								
							if(selectIndex == -1) selectIndex = results.length - 1;
							
							searchScrollPosition.y = selectIndex * searchItemHeight;
						}
					}
					
					AZIndexRect = new Rect(searchResultsRect.x + searchResultsRect.width + 1, startY, 20,(indexItemHeight * subIndex.length));
				}
				
				GUI.Box(new Rect(searchResultsRect.x, searchResultsRect.y, searchResultsRect.width, 1), string.Empty, "BlackBox");
			}
		}
	}
	
	/// <summary>
	/// Shows timed messages above the bottom bar: the screenshot note and the added-object note.
	/// </summary>
	public void alertNotifications()
	{
		GUI.skin = searchSkin;
		
		string screenshotText = string.Empty;
		
		// The wording follows where Update saves the file: the Pictures folder on macOS and the
		// desktop elsewhere.
		if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) screenshotText = "Screenshot saved to your Pictures folder.";
		else screenshotText = "Screenshot saved to Desktop.";
		
		if(screenshotMessage)
		{
			// The message shows only between 0.5 and 3.5 seconds after the time stamp. After 3.5
			// seconds the flag clears and an open SCREENSHOT popup closes.
			if(Time.time - screenshotMessageTime < 3.5f && Time.time - screenshotMessageTime > 0.5f)
			{
				int addedHeight = 0;
				
				addedHeight = (int)(GUI.skin.GetStyle("AddedObject").CalcHeight(new GUIContent(screenshotText), 400) + 14);
				
				GUI.Box(new Rect(Screen.width - 400, Screen.height - (bottomBarHeight + addedHeight), 400, addedHeight), screenshotText, "AddedObject");
			}
			else if(Time.time - screenshotMessageTime >= 3.5f)
			{
				screenshotMessage = false;
				
				if(activePopup == "SCREENSHOT") activePopup = string.Empty;
			}
		}
		
		// The added message lasts 3 seconds. After that addedDisplay is emptied, which lets the
		// search popup and the breadcrumb show again.
		if(addedDisplay != string.Empty && Time.time - addedTime < 3)
		{
			displayAddedObject(addedDisplay);
		}
		else
		{
			addedDisplay = string.Empty;
		}
	}
	
	/// <summary>
	/// Draws the added message in the bottom-right corner at the results width, sized to its
	/// wrapped text plus 14 pixels. It is skipped while results are shown.
	/// </summary>
	public void displayAddedObject(string objName)
	{
		int height = 0;
		
		string addStr = objName + " added to view.";
		
		float objWidth = searchResultsWidth;
		
		if(!showSearchResults)
		{
			height = (int)(GUI.skin.GetStyle("AddedObject").CalcHeight(new GUIContent(addStr), objWidth) + 14);
			
			GUI.Box(new Rect(Screen.width - objWidth, Screen.height - bottomBarHeight - height, objWidth, height), addStr, "AddedObject");
		}
	}
	
	/// <summary>
	/// Reports whether the current touch or held left button is over the interface, so scene
	/// interaction can ignore it. It returns true at once while drawing, on the home screen or in
	/// help. Otherwise it tests the bars, the nav column unless excludeNav is set, the open popup,
	/// the breadcrumb strip, the viewlist, the search results and the quiz panel. With no touch or
	/// press it returns false.
	/// </summary>
	public bool checkTouch(bool excludeNav)
	{
		bool test = true;
		
		if(Input.touchCount >= 1 || Input.GetMouseButton(0))
		{
			Vector3 touch = new Vector3();
			
			// Exactly one touch uses that touch's position. Two or more touches, or no touch with
			// the mouse down, use the mouse position.
			if(Input.touchCount == 1) touch = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y); else touch = Input.mousePosition;
			
			// Input y counts up from the bottom, so flipping it matches the GUI rects that OnGUI
			// stored.
			touch.y = Screen.height - touch.y;
			
			if(refMan.telestrater().telestraterIsActive())
			{
				return true;
			}
			else if(onHomeScreen == test)
			{
				return true;
			}
			else if(helpFlag == test)
			{
				return true;
			}
			else if(touch.y >= bottomBarRect.y && touch.y <= bottomBarRect.y + bottomBarRect.height && touch.x >= bottomBarRect.x && touch.x <= bottomBarRect.x + bottomBarRect.width)
			{
				return true;
			}
			else if(touch.y <= topBarRect.y + topBarRect.height && touch.x >= topBarRect.x && touch.x <= topBarRect.x + topBarRect.width)
			{
				// The top bar test has no upper y bound, so any point above the bar's bottom edge
				// counts.
				return true;
			}
			else if(excludeNav == false)
			{
				if(touch.y >= arrowRect.y && touch.y <= arrowRect.y + arrowRect.height && touch.x >= arrowRect.x && touch.x <= arrowRect.x + arrowRect.width)
				{
					return true;
				}
				else if(touch.y >= sliderRect.y && touch.y <= sliderRect.y + sliderRect.height && touch.x >= sliderRect.x && touch.x <= sliderRect.x + sliderRect.width)
				{
					return true;
				}
				else if(touch.y >= controlRect.y && touch.y <= controlRect.y + controlRect.height && touch.x >= controlRect.x && touch.x <= controlRect.x + controlRect.width)
				{
					return true;
				}
			}
			
			// Only the open popup's rect is tested.
			if(activePopup != string.Empty)
			{
				if(activePopup == "DEFINITIONS")
				{
					if(touch.y >= definitionRect.y && touch.y <= (definitionRect.y + definitionRect.height) && touch.x >= definitionRect.x && touch.x <= (definitionRect.x + definitionRect.width))
					{
						return true;
					}
				}
				else if(activePopup == "ACTIONS")
				{
					if(touch.y >= actionsRect.y && touch.y <= actionsRect.y + actionsRect.height && touch.x >= actionsRect.x && touch.x <= actionsRect.x + actionsRect.width)
					{
						return true;
					}
				}
				else if(activePopup == "DRAW")
				{
					if(touch.y >= drawRect.y && touch.y <= drawRect.y + drawRect.height && touch.x >= drawRect.x && touch.x <= drawRect.x + drawRect.width)
					{
						return true;
					}
				}
				else if(activePopup == "SCREENSHOT")
				{
					if(touch.y >= screenshotRect.y && touch.y <= screenshotRect.y + screenshotRect.height && touch.x >= screenshotRect.x && touch.x <= screenshotRect.x + screenshotRect.width)
					{
						return true;
					}
				}
				else if(activePopup == "SEARCH")
				{
					if(touch.y >= searchTypeRect.y && touch.y <= searchTypeRect.y + searchTypeRect.height && touch.x >= searchTypeRect.x && touch.x <= searchTypeRect.x + searchTypeRect.width)
					{
						return true;
					}
				}
				else if(activePopup == "MORE")
				{
					if(touch.y >= moreRect.y && touch.y <= moreRect.y + moreRect.height && touch.x >= moreRect.x && touch.x <= moreRect.x + moreRect.width)
					{
						return true;
					}
				}
				else if(activePopup == "CONTACT")
				{
					if(touch.y >= contactRect.y && touch.y <= contactRect.y + contactRect.height && touch.x >= contactRect.x && touch.x <= contactRect.x + contactRect.width)
					{
						return true;
					}
				}
			}
			//Don't include quizzingMode, that looks down here for false, as we need the breadcrumb. However, if searching is happening?  We have to exclude regardless...
			//Also include if showSearchResults is true...
			
			if(!showSearchResults && !refMan.searchFunctions().isSearching() && addedDisplay == string.Empty && !stringTooSmall && !showViewlistMenu && refMan.selectionFunctions().lastSelectedObject != null) if(!showSearchResults && !refMan.searchFunctions().isSearching() && addedDisplay == string.Empty && !stringTooSmall && !quizzingMode) if(!(touch.y < topBarRect.y + topBarRect.height) && !(touch.y > topBarRect.y + topBarRect.height + (breadcrumbHeight * breadcrumbRows)))
			{
				// The breadcrumb strip counts only when it would be drawn: no search surface, no
				// added message or prompt, no viewlist, an existing selection and no quiz mode. In
				// that case, y from the top bar's bottom to breadcrumbHeight × breadcrumbRows
				// below it counts as interface.
				return true;
			}
			
			if(showViewlistMenu == test)
			{
				return true;
			}
			
			if(checkTouchingSearchResults() == test)
			{
				return true;
			}
			
			if(refMan.quizManager().touchingQuizPanel(new Vector2(touch.x, touch.y)))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Reports whether the pointer is over the results panel or the A–Z strip, or whether a search
	/// is running. It works in screen coordinates with y pointing up, so rect tops are converted
	/// with Screen.height minus y.
	/// </summary>
	public bool checkTouchingSearchResults()
	{
		bool testing = true;
		
		Vector3 touch = new Vector3();
			
		if(Input.touchCount == 1) touch = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y); else touch = Input.mousePosition;
		
		// A running search sets a latch. The first later call with no active touch clears it and
		// still returns true, so the release that follows a search does not count as a click
		// outside. With only a mouse, touchCount is always 0, so the latch clears on the next
		// call.
		if(touchWhileSearching == testing && Input.touchCount == 0)
		{
			touchWhileSearching = false;
					
			return true;
		}
		else if(refMan.searchFunctions().isSearching() == testing)
		{
			touchWhileSearching = true;
			return true;
		}
		
		if(showSearchResults)
		{
			// The point must lie inside the panel's x range and between its bottom, Screen.height
			// - (y + searchResultsHeight) (excluded), and its top, Screen.height - y.
			if( !(touch.x < searchResultsRect.x) &&
			   !(touch.x > searchResultsRect.x + searchResultsRect.width) &&
			   !(touch.y > Screen.height - searchResultsRect.y) &&
			   !(touch.y <= Screen.height - (searchResultsRect.y + searchResultsHeight)))
			{
				return true;
			}
			
			if(showSearchAZIndex && !(touch.x < AZIndexRect.x) &&
			   !(touch.x > AZIndexRect.x + AZIndexRect.width) &&
			   !(touch.y > Screen.height - AZIndexRect.y) &&
			   !(touch.y <= Screen.height - (AZIndexRect.y + AZIndexRect.height)))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Shrinks the main camera viewport to the band between the bars, in normalized units. On a
	/// 768-pixel screen the bottom bar is 59 / 768 ≈ 0.077 and the top bar 50 / 768 ≈ 0.065, so the
	/// viewport starts at y 0.077 with a height of about 0.858.
	/// </summary>
	public void adjustCameraWindowSize()
	{
		float tabDivide = topBarHeight / (float)(Screen.height);
		float bottomDivide = bottomBarHeight / (float)(Screen.height);
		
		refMan.main_VB().mainCamera.camera.rect = new Rect(0, bottomDivide, 1, 1 - (tabDivide + bottomDivide));
	}
	
	/// <summary>
	/// Per-frame logic, active once content is loaded and the timeline is ready. It closes search
	/// surfaces on clicks outside them, redoes the layout on a resize or quiz change, keeps the
	/// no-draw zones current, carries out pending screenshots and switches between the system and
	/// custom pointer while drawing.
	/// </summary>
	public void Update()
	{
		bool testing = true;
		
		if(!contentLoaded) return;
		
		if(refMan.timelineManager().initialized == testing)
		{
			if(showSearchResults)
			{
				if(!checkTouchingSearchResults())
				{
					// Results close on the frame the button goes down outside them, or on any
					// touch.
					if(Input.touchCount > 0 || Input.GetMouseButtonDown(0))
					{
						showSearchResults = false;
					}
				}
			}
			
			if(stringTooSmall)
			{
				if(!checkTouchingSearchResults())
				{
					// The too-short prompt closes on any frame the button is held outside the
					// panel.
					if(Input.touchCount > 0 || Input.GetMouseButton(0))
					{
						stringTooSmall = false;
					}
				}
			}
			
			// The layout is redone when the screen size changes or quiz mode flips. It repeats the
			// steps of Awake and Start: design size, ratios, camera viewport, joystick position
			// and scale, and wheel inset.
			if((lastHeight != Screen.height || lastWidth != Screen.width) || (lastQuizzingMode != quizzingMode))
			{	
				lastHeight = Screen.height;
				lastWidth = Screen.width;
				
				lastQuizzingMode = quizzingMode;
				

				float divideWidth = 0;
				float divideHeight = 0;
				
				if(Screen.width >= Screen.height)
				{
					// Landscape
					divideWidth = Mathf.Max(intendedDimension1, intendedDimension2);
					divideHeight = Mathf.Min(intendedDimension1, intendedDimension2);
				}
				else
				{
					divideWidth = Mathf.Min(intendedDimension1, intendedDimension2);
					divideHeight = Mathf.Max(intendedDimension1, intendedDimension2);
				}
				
				standardWidth = divideWidth;
				standardHeight = divideHeight;
				
				scaleRatioX = (float)Screen.width / divideWidth;
				scaleRatioY = (float)Screen.height / divideHeight;
				
				int xTopOff = 76;
				
				adjustCameraWindowSize();
				
				refMan.main_VB().p = new Vector3( xTopOff, Screen.height - 199, 5);
				refMan.main_VB().q = refMan.main_VB().GUICamera.camera.ScreenToWorldPoint(refMan.main_VB().p);
				refMan.main_VB().joystick.transform.position = refMan.main_VB().q;
				
				float joystickSize = 0.225f * refMan.main_VB().initScreenHeight / Screen.height;
				Vector3 joystickScale = refMan.main_VB().joystick.transform.localScale;
				joystickScale.x = joystickSize;
				joystickScale.y = joystickScale.x;
				joystickScale.z = joystickScale.x;
				refMan.main_VB().joystick.transform.localScale = joystickScale;
				
				refMan.main_VB().wheel.guiTexture.pixelInset = new Rect(16, Screen.height - 318, 120, 120);
			}
			
			refMan.telestrater().updateOffLimitZone("drawBubble", new Rect(drawRect.x, drawRect.y, drawRect.width, drawRect.height));
			refMan.telestrater().updateOffLimitZone("bottomBar", new Rect(bottomBarRect.x, bottomBarRect.y, bottomBarRect.width, bottomBarRect.height));
			
			// A screenshot takes two passes. The first writes the PNG and sets
			// _saveScreenshotFinished. The next pass sees the flag, clears it and starts the saved
			// message, whose timing alertNotifications handles.
			if(tookScreenshot == true)
			{
				if(PlayerPrefs.GetInt("_saveScreenshotFinished") == 1)
				{	
					screenshotMessage = true;
					screenshotMessageTime = Time.time;
					
					tookScreenshot = false;
					
					PlayerPrefs.SetInt("_saveScreenshotFinished", 0);
				}
				else
				{
					// The local date and time form the file name. Slashes and colons are replaced
					// because file names on these platforms do not allow them.
					string dateStr = DateTime.Now.ToString();
					dateStr = dateStr.Replace("/", "-");
					dateStr = dateStr.Replace(":", ".");

							
					if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
					{
						// On macOS the shot goes to a folder inside Pictures, created when
						// missing. Elsewhere it goes to the desktop.
						string picturesFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "/Muscle Premium";
							
						if(!Directory.Exists(picturesFolderPath)) Directory.CreateDirectory(picturesFolderPath);
								
						Application.CaptureScreenshot( picturesFolderPath + "/Screen Shot "+ dateStr + ".png" );
					}
					else
					{
						Application.CaptureScreenshot( Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/Screen Shot "+ dateStr + ".png" );
					}
					
					PlayerPrefs.SetInt("_saveScreenshotFinished", 1);
				}
			}
			
			//Mouse over the drawing popup or the bottom bar uses the system cursor...
			if(activePopup == "DRAW")
			{
				// The system cursor returns and the method ends when the pointer is over the
				// drawing popup (excluding its bottom 49 pixels, where the arrow tab is) or over
				// the bottom bar. Anywhere else the custom pointer comes back. The flags change
				// only when they differ from the wanted state.
				if(!(Input.mousePosition.x < drawRect.x))
				if(!(Input.mousePosition.x > drawRect.x + drawRect.width))
				if(!(Mathf.Abs(Screen.height - Input.mousePosition.y) < drawRect.y))
				if(!(Mathf.Abs(Screen.height - Input.mousePosition.y) > drawRect.y + drawRect.height - 49 /* Each tab is 49 */))
				{
					if(refMan.telestrater().showCustomCursor == testing)
					{
						refMan.telestrater().showCustomCursor = false;
						Screen.showCursor = true;
					}
					
					return;
				}
				
				if(!(Input.mousePosition.y > bottomBarHeight))
				{
					if(!(Input.mousePosition.y < 0))
					{
						if(refMan.telestrater().showCustomCursor == testing)
						{
							refMan.telestrater().showCustomCursor = false;
							Screen.showCursor = true;
						}
						
						return;
					}
				}
				
				if(!refMan.telestrater().showCustomCursor)
				{
					refMan.telestrater().showCustomCursor = true;
					Screen.showCursor = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Draws the whole interface on each GUI event in a fixed order, so later items stack on top.
	/// That order is the home screen with the rate prompt, or the view with pin labels, nav column,
	/// search results, store, top bar, popups, breadcrumb, bottom bar, viewlist and notifications,
	/// followed by the help window over either.
	/// </summary>
	public void OnGUI()
	{	
		bool testing = true;
		
		if(!contentLoaded)
		{
			// Until content is loaded, only the _load_content preference is reset to 0.
			PlayerPrefs.SetInt("_load_content", 0);
		}
		else if(refMan.timelineManager().initialized == testing)
		{
			if(onHomeScreen)
			{
				// The rate prompt shows only on the home screen after more than nine launches, and
				// only while rateDialog is set. The tiles behind it are drawn disabled.
				if(macAppStore && applicationOpens > opensBeforeDialog && rateDialog)
				{
					GUI.skin = homescreenSkin;
					GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "Background");
				}
				if(macAppStore && rateDialog && applicationOpens > opensBeforeDialog) GUI.enabled = false;
				
				drawHomeScreen();
				
				if(macAppStore && rateDialog && applicationOpens > opensBeforeDialog) GUI.enabled = true;
				if(macAppStore && applicationOpens > opensBeforeDialog && rateDialog)
				{
					GUI.Box(new Rect(((Screen.width - 350) / 2), ((Screen.height - 200) / 2), 370, 200) ,"\n\n\nIf so, please rate our app on the App Store.\nWe appreciate your support!", "rateUsBox");
					GUI.Box(new Rect(((Screen.width - 350) / 2), ((Screen.height - 200) / 2), 370, 30) ,"Enjoying QuabeVo 3D Human Anatomy Atlas 2?", "rateUsHead");

					// Yes opens the store page and stops the prompt for good by writing -1. Remind
					// me later hides it only for this session. No Thanks stops it for good.
					if(GUI.Button(new Rect((((Screen.width - 120) / 2) +10),(((Screen.height - 200) /2 )+88 ), 120,30), "Yes, rate it!"))
					{
						Application.OpenURL("macappstore://itunes.apple.com/us/app/3d-muscular-premium-anatomy/idAPP_ID?mt=12");
						
						PlayerPrefs.SetInt("showRateDialog", -1);
						
						rateDialog = false;
					}

					if(GUI.Button(new Rect((((Screen.width - 120) / 2) +10),(((Screen.height - 200) /2 )+88 )+35, 120,30), "Remind me later."))
						rateDialog = false; 
					if(GUI.Button(new Rect((((Screen.width - 120) / 2) +10),(((Screen.height - 200) /2 )+88 )+70, 120,30), "No Thanks"))
					{
						rateDialog = false; 
						PlayerPrefs.SetInt("showRateDialog", -1);
					}
				}
			}
			else
			{	
				GUI.skin = standardSkin;
				
				refMan.pinManager().drawActivePinLabels();
				
				if(!screenshotMode)
				{
					// Fixed left column: the 140-pixel arrow pad at (11, 135), the slider directly
					// below it at y 275, and the control column from y 305, reset to 400 pixels
					// tall on each pass.
					arrowRect = new Rect(11,135,140,140);
					sliderRect = new Rect(11, arrowRect.y + arrowRect.height, 140, 20);
					controlRect = new Rect(20, sliderRect.y + sliderRect.height + 10, 108, 400);
					
					if(activePopup == "DEFINITIONS")
					{
						// When a definition popup's top is above the column's bottom, the column
						// is cut to end at the popup; a popup top of 619 cuts the bottom from 705
						// to 619, leaving a height of 314.
						if(!(definitionRect.y >= controlRect.y + controlRect.height))
						{
							controlRect.height = controlRect.height - (controlRect.y + controlRect.height - definitionRect.y);
						}
					}
					
					// Before a starting view is chosen, and outside quiz mode, a loading image
					// covers the screen instead of the nav controls.
					if(!refMan.quickviewLoader().hasChosenAStartingView() && !quizzingMode)
					{
						GUI.skin = homescreenSkin;
						
						GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "HomeScreenBackground");
						imageWidth = Mathf.Min(1024, Screen.width);
						imageHeight = Mathf.Min(768, Screen.height);
						
						GUI.Box(new Rect((Screen.width - imageWidth) / 2, (Screen.height - imageHeight) / 2, imageWidth, imageHeight), string.Empty, "LoadingForeground");
						
						GUI.skin = standardSkin;
					}
					else if(joystickOn && !showViewlistMenu)
					{
						// The nav controls hide while drawing (joystickOn is off) and while the
						// viewlist is open.
						drawArrows(arrowRect);
						drawSlider(sliderRect);
						drawControls(controlRect);
					}
				}
				
				if(!quizzingMode)
				displaySearchingItems();
				
				if(storeFlag)
				displayStore(storeRect);
				
				// topBarRect is set before drawTopBar and bottomBarRect before the bars, so
				// checkTouch sees this pass's values.
				topBarRect = new Rect(0, 0, Screen.width, topBarHeight);
				
				if(refMan.quickviewLoader().hasChosenAStartingView() || quizzingMode == testing)
				drawTopBar(topBarRect);
				
				
				if(!quizzingMode)
				{
					drawPopupContent();
					
					// The breadcrumb draws under the same conditions that checkTouch uses for its
					// strip.
					if(!showSearchResults && !refMan.searchFunctions().isSearching() && addedDisplay == string.Empty && !stringTooSmall && !showViewlistMenu)
					if(refMan.quickviewLoader().hasChosenAStartingView() || quizzingMode)
					displayBreadcrumb(refMan.selectionFunctions().lastSelectedObject);
					
					bottomBarRect = new Rect(0, Screen.height - bottomBarHeight, (Screen.width), bottomBarHeight);
					
					// The animation bar replaces the normal one in animation mode, or after its
					// menu button has set showActionsForBottomBar.
					if(refMan.animationMan().animationModeIsOn() || showActionsForBottomBar == testing) drawAnimationBar(bottomBarRect); else drawBottomBar(bottomBarRect);
					
					if(showViewlistMenu == testing)
					{
						drawViewlistMenu(viewlistRect);
					}
				}
				
				alertNotifications();
			
			}
			
			if(helpFlag)
			{
				helpRect = new Rect(0, 0, Screen.width, Screen.height);
				
				// Help is a full-screen window with ID 99, drawn last so it sits above everything,
				// and drawHelp handles its clicks.
				helpRect = GUI.Window (99, helpRect, drawHelp, string.Empty);
			}
		}
		else
		{
			Debug.Log("Drawing Nothing!");
		}
	}
}
