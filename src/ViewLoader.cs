/*
 * Loads anatomy views from XML text resources and sends a chosen view to the scene's managers.
 * Start fills one hashtable per body area, plus region and attachment tables, each mapping a view
 * id to a QuickviewObject. Menu list files are read on demand into ViewlistObject lists, which
 * form a stack of NavPane menus. A view id comes either from loadViewWithID or through
 * PlayerPrefs, which Update picks up. It is looked up in those tables, then in quizzes, then in
 * action animations, and run through executeView or executeAction, which record the last view and
 * its timeline so reloadView and reloadPins can replay it. Awake runs before Start and creates the
 * tables and the ReferenceManager link that every later call uses.
 */
using System;
using UnityEngine;
[Serializable]
public class ViewLoader : MonoBehaviour
{
	/// <summary>
	/// Each view table maps a view id string to the QuickviewObject read for it in Start; the
	/// loaders below search the tables in a fixed order.
	/// </summary>
	public System.Collections.Hashtable headViews;
	public System.Collections.Hashtable neckViews;
	public System.Collections.Hashtable shoulderViews;
	public System.Collections.Hashtable handViews;
	public System.Collections.Hashtable spineViews;
	public System.Collections.Hashtable thoraxViews;
	public System.Collections.Hashtable abdomenViews;
	public System.Collections.Hashtable hipViews;
	public System.Collections.Hashtable pelvisViews;
	public System.Collections.Hashtable legViews;
	public System.Collections.Hashtable footViews;
	public System.Collections.Generic.List<HelpItem> helpPages;
	public System.Collections.Hashtable regionViews;
	public System.Collections.Hashtable attachmentViews;
	/// <summary>
	/// Display name of the view last run by executeView, executeAction or a quiz branch.
	/// </summary>
	public string quickviewsFullName = string.Empty;
	/// <summary>
	/// Timeline that reloadView replays; for an action with a camera position it holds only the
	/// camera move built from it, not the action's own timeline.
	/// </summary>
	string quickviewsTimeline = string.Empty;
	/// <summary>
	/// Starts as head; each executed view copies it into lastQuickviewsSelection and then empties
	/// it.
	/// </summary>
	public string quickviewsSelection = "head";
	public string lastQuickviewsSelection = string.Empty;
	/// <summary>
	/// View replayed by reloadView and reloadPins; it is null until the first view runs, and while
	/// it is null both methods do nothing.
	/// </summary>
	public QuickviewObject lastQuickviewsObject = null;
	/// <summary>
	/// Set by executeView and executeAction and read through hasChosenAStartingView; the quiz
	/// branches of the loaders leave it unchanged.
	/// </summary>
	bool choseFirstView = false;
	/// <summary>
	/// Stack of menu panes: openViewlist replaces it with a single pane, nextViewlistPane and
	/// makeViewlistPaneForMuscleWithItsActions push onto it, and previousViewlistPane pops. It is
	/// null until openViewlist is called with a value from 1 to 7.
	/// </summary>
	System.Collections.Generic.List<NavPane> navList;
	/// <summary>
	/// Filled once in Start from xml/qv_help.
	/// </summary>
	public System.Collections.Generic.List<ViewlistObject> helpMenuList = new System.Collections.Generic.List<ViewlistObject>();
	/// <summary>
	/// Built in Awake and run by loadQuickviewMakerView.
	/// </summary>
	QuickviewObject quickviewMakerStartView;
	/// <summary>
	/// Shared by the three XML readers; each call replaces it with a reader over its own asset
	/// text.
	/// </summary>
	private System.Xml.XmlTextReader textReader;
	ReferenceManager refMan;
	/// <summary>
	/// Decides how pins are shown: MUSCLES and BONES use the view's extra string, and REGIONS skips
	/// pins. Only the id lookups set it.
	/// </summary>
	string viewCategory;
	/// <summary>
	/// Found by path on first use and then cached; executeView and the quiz branches make it
	/// active, and executeAction hides it while an animation plays.
	/// </summary>
	GameObject anatomyComponent;
	/// <summary>
	/// Resources path prefix for thumbnail textures; DEFAULT_THUMBNAIL is loaded from the same
	/// folder when an item's own thumbnail is absent.
	/// </summary>
	string THUMBNAILS_LOCATION = "thumbnails/";
	string DEFAULT_THUMBNAIL = "missing_thumbnail";
	public virtual void Awake()
	{
		// Every later call through refMan depends on this lookup; if the scene has no RefMan
		// object, Find returns null and the GetComponent call throws here.
		refMan = (ReferenceManager)(GameObject.Find("RefMan").GetComponent("ReferenceManager"));
		headViews = new System.Collections.Hashtable();
		shoulderViews = new System.Collections.Hashtable();
		neckViews = new System.Collections.Hashtable();
		hipViews = new System.Collections.Hashtable();
		pelvisViews = new System.Collections.Hashtable();
		abdomenViews = new System.Collections.Hashtable();
		spineViews = new System.Collections.Hashtable();
		handViews = new System.Collections.Hashtable();
		thoraxViews = new System.Collections.Hashtable();
		legViews = new System.Collections.Hashtable();
		footViews = new System.Collections.Hashtable();
		regionViews = new System.Collections.Hashtable();
		attachmentViews = new System.Collections.Hashtable();
		helpPages = new System.Collections.Generic.List<HelpItem>();
		viewCategory = "MUSCLES";
		lastQuickviewsObject = null;
		choseFirstView = false;
		// Fixed timeline for the builder's start view. Its QuickviewObject gets no extra pin
		// string, so under MUSCLES it shows all pins.
		string startString = "{0|1|cameraMove|-0.1688571|1.872507|-0.05932891|28.24999|1.5|13.2643}{0||disableRender|Muscular System#dummy~1000276}";
		quickviewMakerStartView = new QuickviewObject(startString, "Quickview Builder", "quickviewBuilder1", null, null, null);
	}
	public virtual void Start()
	{
		// Each file is loaded from qv_files under a Resources folder; a missing file leaves its
		// table empty and logs nothing.
		readQuickviews("qv_head_everyview", headViews);
		readQuickviews("qv_shoulderandarm_everyview", shoulderViews);
		readQuickviews("qv_neck_everyview", neckViews);
		readQuickviews("qv_hip_everyview", hipViews);
		readQuickviews("qv_pelvis_everyview", pelvisViews);
		readQuickviews("qv_abdomen_everyview", abdomenViews);
		readQuickviews("qv_back_everyview", spineViews);
		readQuickviews("qv_forearmandhand_everyview", handViews);
		readQuickviews("qv_foot_everyview", footViews);
		readQuickviews("qv_thorax_everyview", thoraxViews);
		readQuickviews("qv_leg_everyview", legViews);
		readQuickviews("regions_everyview", regionViews);
		readQuickviews("attachments_everyview", attachmentViews);
		// Help menu items are read once here, while the other menus are read again each time
		// openViewlist or nextViewlistPane runs.
		readViewlist("xml/qv_help", helpMenuList);
	}
	/// <summary>
	/// Adds one QuickviewObject for each element that has a name attribute, keyed by its id
	/// attribute; elements without a name, such as a root wrapper, are passed over. Ids must be
	/// unique within a file and not already in the table, because Hashtable.Add throws on a
	/// repeated key.
	/// </summary>
	virtual public void readQuickviews(string fileName, System.Collections.Hashtable views)
	{
		TextAsset textAsset = Resources.Load(("qv_files/" + fileName)) as TextAsset;
		string viewName = string.Empty;
		string viewTimeline = string.Empty;
		string viewID = string.Empty;
		string extra = string.Empty;
		string region = string.Empty;
		string subregion = string.Empty;
		if (textAsset != null)
		{
			textReader = new System.Xml.XmlTextReader(new System.IO.StringReader(textAsset.text));
			while (textReader.Read())
			{
				System.Xml.XmlNodeType nType = textReader.NodeType;
				if (nType == System.Xml.XmlNodeType.Element)
				{
					// The attributes are read before the inner Read below, because that Read moves
					// the reader off the element and they can no longer be read.
					viewName = textReader.GetAttribute("name");
					viewID = textReader.GetAttribute("id");
					extra = textReader.GetAttribute("extra");
					region = textReader.GetAttribute("region");
					subregion = textReader.GetAttribute("subregion");
					if (viewName != null)
						if (textReader.Read())
						{
							viewTimeline = textReader.Value;
							views.Add(
								viewID,
								new QuickviewObject(viewTimeline, viewName, viewID, extra, region, subregion));
						}
				}
			}
		}
		textAsset = null;
	}
	/// <summary>
	/// Appends a ViewlistObject for each element that has an id or a thumb attribute, in document
	/// order; elements with neither, including a root wrapper without them, are skipped. If the
	/// file is missing, the method only logs and leaves the list unchanged.
	/// </summary>
	virtual public void readViewlist(string fileURL, System.Collections.Generic.List<ViewlistObject> views)
	{
		Debug.Log("File: " + fileURL);
		TextAsset textAsset = Resources.Load(fileURL) as TextAsset;
		string itemName = string.Empty;
		string itemID = string.Empty;
		string itemType = string.Empty;
		string itemFile = string.Empty;
		string thumb = string.Empty;
		string actions = string.Empty;
		if (textAsset != null)
		{
			textReader = new System.Xml.XmlTextReader(new System.IO.StringReader(textAsset.text));
			while (textReader.Read())
			{
				System.Xml.XmlNodeType nType = textReader.NodeType;
				if (nType == System.Xml.XmlNodeType.Element)
				{
					itemName = textReader.GetAttribute("name");
					itemID = textReader.GetAttribute("id");
					itemType = textReader.GetAttribute("type");
					itemFile = textReader.GetAttribute("file");
					thumb = textReader.GetAttribute("thumb");
					actions = textReader.GetAttribute("actions");
					// The two attributes fill in for each other: thumb="x" alone gives id x and
					// thumb x, and id="y" alone gives thumb y. When both are absent, both values
					// stay null.
					if (thumb == null)
						thumb = itemID;
					if (itemID == null)
						if (thumb != null)
							itemID = thumb;
					// A missing actions attribute becomes an empty string, never null.
					if (actions == null)
						actions = string.Empty;
                    if (itemID != null) {
						views.Add(new ViewlistObject(itemID, itemName, itemType, itemFile, thumb, actions));
                    }
				}
			}
		}
		else
			Debug.Log("Not found!");
		
		textAsset = null;
	}
	/// <summary>
	/// Builds help entries from every element in the file. A helpcontent element becomes an info
	/// page whose header and body are both its title attribute; any other element becomes a page
	/// with its header attribute and the node that follows it as body. Returns null, not an empty
	/// list, when the asset is missing, so callers must check for null.
	/// </summary>
	virtual public System.Collections.Generic.List<HelpItem> readHelpItem(string fileURL)
	{
		Debug.Log("Help File: " + fileURL);
		TextAsset textAsset = Resources.Load(fileURL) as TextAsset;
		bool isInfoPage = false;
		string header = string.Empty;
		string body = string.Empty;
		System.Collections.Generic.List<HelpItem> helpBeans = new System.Collections.Generic.List<HelpItem>();
		if (textAsset != null)
		{
			textReader = new System.Xml.XmlTextReader(new System.IO.StringReader(textAsset.text));
			while (textReader.Read())
			{
				System.Xml.XmlNodeType nType = textReader.NodeType;
				if (nType == System.Xml.XmlNodeType.Element)
				{
					if (textReader.Name == "helpcontent")
					{
						isInfoPage = true;
						header = textReader.GetAttribute("title");
						body = textReader.GetAttribute("title");
					}
					else
					{
						isInfoPage = false;
						header = textReader.GetAttribute("header");
						// As in readQuickviews, this Read consumes the following node, so the
						// outer loop never sees it; if the Read fails, body keeps its value from
						// the previous element.
						if (textReader.Read())
							body = textReader.Value;
					}
					// An element whose body comes out null, such as a helpcontent without a title,
					// adds nothing.
					if (body != null)
						helpBeans.Add(new HelpItem(isInfoPage, header, body));
				}
			}
		}
		else
		{
			Debug.Log("readHelpItem: " + fileURL + " not found!");
			textAsset = null;
			return null;
		}
		textAsset = null;
		return helpBeans;
	}
	/// <summary>
	/// Starts a new menu stack from one of seven list files; the new navList holds a single pane
	/// titled by the chosen type. For example, 5 reads xml/qv_attachments as Skeleton Views and 7
	/// reads xml/qv_index_grouped_by_region. Any other value leaves navList as it was and only
	/// unloads unused assets.
	/// </summary>
	virtual public void openViewlist(int viewType)
	{
        if (viewType >= 1 && viewType <= 7)
        {
            System.Collections.Generic.List<ViewlistObject> theList = new System.Collections.Generic.List<ViewlistObject>();
            // Replacing the list drops every pane pushed before, so the menu restarts at one
            // level.
            navList = new System.Collections.Generic.List<NavPane>();
            string theName = string.Empty;
            if (viewType == 1)
            {
                readViewlist("xml/qv_muscles", theList);
                theName = "Muscle Attachments";
            }
            else
            {
                if (viewType == 5)
                {
                    readViewlist("xml/qv_attachments", theList);
                    theName = "Skeleton Views";
                }
                else
                {
                    if (viewType == 2)
                    {
                        readViewlist("xml/qv_regions", theList);
                        theName = "Region Views";
                    }
                    else
                    {
                        if (viewType == 4)
                        {
                            readViewlist("xml/qv_index", theList);
                            theName = "Index";
                        }
                        else
                        {
                            if (viewType == 3)
                            {
                                readViewlist("xml/qv_quizzes", theList);
                                theName = "Quizzes";
                            }
                            else
                            {
                                if (viewType == 6)
                                {
                                    readViewlist("xml/qv_actions_sectioned", theList);
                                    theName = "Muscle Actions";
                                }
                                else
                                {
                                    if (viewType == 7)
                                    {
                                        readViewlist("xml/qv_index_grouped_by_region", theList);
                                        theName = "Muscle Attachments and Actions";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            prepViewlist(theList);		//Prepare the list items, getting images and finding actions...
            NavPane np = new NavPane(theName, theList);
            navList.Add(np);
        }
        // Frees assets that are no longer referenced, such as the thumbnails of panes dropped with
        // the old stack.
        Resources.UnloadUnusedAssets();
    }
	/// <summary>
	/// Pushes a pane for a menu item that points at another list file and titles it with the item's
	/// name. navList is null until openViewlist has run with a valid type, so that call must come
	/// first.
	/// </summary>
	virtual public void nextViewlistPane(ViewlistObject choice)
	{
		string fileURL = "xml/";
		// Resources.Load takes paths without extensions, so everything from the first .xml onward
		// is cut: qv_arm.xml becomes xml/qv_arm, and a name without .xml is used as it is.
		if (choice.file.IndexOf(".xml") >= 0)
			fileURL += choice.file.Substring(0, choice.file.IndexOf(".xml"));
		else
			fileURL += choice.file;
		System.Collections.Generic.List<ViewlistObject> theList = new System.Collections.Generic.List<ViewlistObject>();
		readViewlist(fileURL, theList);
		prepViewlist(theList);//Prepare the list items, getting images and finding actions...
		NavPane np = new NavPane(choice.name, theList);
		navList.Add(np);
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// Pushes a pane holding only a copy of the muscle item, retyped as showActionsHere, which
	/// makes prepViewlist insert that muscle's actions right after it.
	/// </summary>
	virtual public void makeViewlistPaneForMuscleWithItsActions(ViewlistObject muscleView)
	{
		System.Collections.Generic.List<ViewlistObject> theList = new System.Collections.Generic.List<ViewlistObject>();
		theList.Add(new ViewlistObject(muscleView.uID, muscleView.name, "showActionsHere", muscleView.file, muscleView.thumb, muscleView.actStr));
		prepViewlist(theList);		//Prepare the list items, getting images and finding actions...
		Debug.Log("List: "+theList.Count);
		NavPane np = new NavPane(muscleView.name, theList);
		navList.Add(np);
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// Loads each item's thumbnail texture, keeping any image already set, and expands
	/// showActionsHere items in place. For such an item, each id in its actions list that matches a
	/// uID in xml/qv_actions gets a copy of that action inserted after it, in the order of the
	/// item's ids. With actions [a, b] at index 0, the list becomes [muscle, a, b].
	/// </summary>
	virtual public void prepViewlist(System.Collections.Generic.List<ViewlistObject> theList)
	{
		for (int t = 0; t < theList.Count; t++)
		{
			if (theList[t].thumbImage == null)
			{
				// Falls back to the default thumbnail; if that is missing too, the image stays
				// null.
				theList[t].thumbImage = (Texture2D) Resources.Load(THUMBNAILS_LOCATION + theList[t].thumb);
				if (theList[t].thumbImage == null)
					theList[t].thumbImage = (Texture2D) Resources.Load(THUMBNAILS_LOCATION + DEFAULT_THUMBNAIL);
			}
			if (theList[t].type == "showActionsHere")
			{
				Debug.Log("Getting Actions...");
				System.Collections.Generic.List<ViewlistObject> actList = new System.Collections.Generic.List<ViewlistObject>();
				// The actions file is read again for every showActionsHere item in the list.
				readViewlist("xml/qv_actions", actList);
				System.Collections.Generic.List<string> actionIDs = theList[t].actions;
				for (int ai = 0; ai < actionIDs.Count; ai++)
				{
					for (int a = 0; a < actList.Count; a++)
					{
						if (actionIDs[ai] == actList[a].uID)
						{
							Debug.Log("Found one!");
							// Advancing t before the insert places each match after the previous
							// one and makes the outer loop skip the inserted copies, so an
							// inserted action is never expanded itself. An action uID that appears
							// twice in the file is inserted twice.
							t++;
							theList.Insert(t,
								new ViewlistObject(actList[a].uID, actList[a].name, actList[a].type, actList[a].file, actList[a].thumb, actList[a].actStr));
							if (theList[t].thumbImage == null)
							{
								theList[t].thumbImage = (Texture2D) Resources.Load(THUMBNAILS_LOCATION + theList[t].thumb);
								if (theList[t].thumbImage == null)
									theList[t].thumbImage = (Texture2D) Resources.Load(THUMBNAILS_LOCATION + DEFAULT_THUMBNAIL);
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Pops the top pane. Its thumbnail references are cleared first so UnloadUnusedAssets can free
	/// the textures once nothing else holds them. If navList is empty or null, the index lookup
	/// throws, so at least one pane must be on the stack.
	/// </summary>
	virtual public void previousViewlistPane()
	{
		System.Collections.Generic.List<ViewlistObject> theList = navList[(navList.Count - 1)].options;
		for (int t = 0; t < theList.Count; t++)
		{
			if (theList[t].thumbImage != null)
				theList[t].thumbImage = null;
		}
		navList.RemoveAt((navList.Count - 1));
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// Returns the live stack itself, so callers see later pushes and pops; it is null before the
	/// first valid openViewlist.
	/// </summary>
	virtual public System.Collections.Generic.List<NavPane> getNavPanes()
	{
		return navList;
	}
	virtual public bool hasChosenAStartingView()
	{
		return choseFirstView;
	}
	/// <summary>
	/// Runs a static view: it shows the anatomy model again in case an action hid it, stops any
	/// animation, starts the view's timeline and records the view for reloadView. Pins then follow
	/// viewCategory, which callers set before calling. MUSCLES uses the view's extra pin string, or
	/// shows the pins of all visible muscles when extra is empty; BONES always passes extra; any
	/// other category leaves pins untouched.
	/// </summary>
	virtual public void executeView(QuickviewObject qvObj)
	{
		if (this.anatomyComponent == null)
			this.anatomyComponent = GameObject.Find("Body/Anatomy/component");
		if (this.anatomyComponent != null && this.anatomyComponent.active == false)
			this.anatomyComponent.SetActiveRecursively(true);
		refMan.animationMan().unloadAnimation();

		lastQuickviewsObject = qvObj;
		quickviewsTimeline = qvObj.timeline;
		refMan.timelineManager().initTimeline(quickviewsTimeline);
		lastQuickviewsSelection = quickviewsSelection;
		quickviewsFullName = qvObj.name;
		quickviewsSelection = string.Empty;
		if (choseFirstView == false)
			choseFirstView = true;
		if (qvObj != null)
		{
			refMan.timelineManager().initTimeline(quickviewsTimeline);
			if (viewCategory == "MUSCLES")
			{
				if (qvObj.extra != null && qvObj.extra != string.Empty)
					refMan.pinManager().runAnatomyWithPinsString(qvObj.extra);
				else
					refMan.pinManager().showAllPinsWithVisibleMuscles();
			}
			else
			{
				if (viewCategory == "BONES")
				{
					refMan.pinManager().runAnatomyWithPinsString(qvObj.extra);
				}
			}
		}

		// Hides the actions bar that executeAction turns on.
		refMan.guiController().showActionsForBottomBar = false;
	}
	/// <summary>
	/// Plays an action animation in place of a static view. When the first subview has a camera
	/// position P, the recorded view and timeline become the single camera move {0|1|cameraMove|P};
	/// otherwise the action's own timeline is used. The anatomy model is then hidden, the actions
	/// bar shown, and the animation loaded by the action's uID and played. viewCategory is left as
	/// it was, and subviews must hold at least one entry.
	/// </summary>
	virtual public void executeAction(ActionAnimationObject actObj)
	{
		if (actObj != null)
		{
			if (actObj.subviews[0].cameraPos != string.Empty && actObj.subviews[0].cameraPos != null)
			{
				lastQuickviewsObject = new QuickviewObject((("{0|1|cameraMove|" + actObj.subviews[0].cameraPos) + "}"), actObj.name, actObj.uID, null, actObj.region, null);
				quickviewsTimeline = ("{0|1|cameraMove|" + actObj.subviews[0].cameraPos) + "}";
			}
			else
			{
				lastQuickviewsObject = new QuickviewObject(actObj.timeline, actObj.name, actObj.uID, null, actObj.region, null);
				quickviewsTimeline = actObj.timeline;
			}
			refMan.timelineManager().initTimeline(quickviewsTimeline);
			lastQuickviewsSelection = quickviewsSelection;
			quickviewsFullName = actObj.name;
			quickviewsSelection = string.Empty;
			if (choseFirstView == false)
				choseFirstView = true;

			if (this.anatomyComponent == null)
				this.anatomyComponent = GameObject.Find("Body/Anatomy/component");
			if (this.anatomyComponent != null && this.anatomyComponent.active == true)
				this.anatomyComponent.SetActiveRecursively(false);
			
			refMan.main_VB().shiftDown = false;
			refMan.guiController().showActionsForBottomBar = true;
			refMan.animationMan().loadAnimation(actObj.uID);
			refMan.animationMan().playAnimation();
		}
	}
	/// <summary>
	/// Replays the last view: a uID that names a quiz restarts that quiz, and anything else runs
	/// the stored timeline again and reapplies pins as executeView does. No animation is loaded
	/// here, so for an action only the recorded timeline is replayed.
	/// </summary>
	virtual public void reloadView()
	{
		if (lastQuickviewsObject != null)
		{
			if (refMan.quizManager().doesQuizWithIDExist(lastQuickviewsObject.uID))
			{
				refMan.quizManager().runQuizWithID(lastQuickviewsObject.uID);
			}
			else
			{
				refMan.timelineManager().initTimeline(quickviewsTimeline);
				if (viewCategory == "MUSCLES")
				{
					if (lastQuickviewsObject.extra != null && lastQuickviewsObject.extra != string.Empty)
						refMan.pinManager().runAnatomyWithPinsString(lastQuickviewsObject.extra);
					else
						refMan.pinManager().showAllPinsWithVisibleMuscles();
				}
                else
                {
                    if (viewCategory == "BONES")
                    {
                        refMan.pinManager().runAnatomyWithPinsString(lastQuickviewsObject.extra);
                    }
                }
			}
		}
	}
	/// <summary>
	/// Reapplies only the pin step of the last view and leaves the timeline alone; if no view has
	/// run yet, it does nothing.
	/// </summary>
	virtual public void reloadPins()
	{
		if (lastQuickviewsObject != null)
		{
			if (viewCategory == "MUSCLES")
			{
				if (lastQuickviewsObject.extra != null && lastQuickviewsObject.extra != string.Empty)
					refMan.pinManager().runAnatomyWithPinsString(lastQuickviewsObject.extra);
				else
					refMan.pinManager().showAllPinsWithVisibleMuscles();
			}
            else
            {
                if (viewCategory == "BONES")
                {
                    refMan.pinManager().runAnatomyWithPinsString(lastQuickviewsObject.extra);
                }
            }
		}
	}
	/// <summary>
	/// Runs the builder start view made in Awake under whatever viewCategory is current.
	/// </summary>
	virtual public void loadQuickviewMakerView()
	{
		executeView(quickviewMakerStartView);
	}
	/// <summary>
	/// Looks up a view id and runs it, but only once the timeline manager reports it is
	/// initialized; calls before that are ignored. The eleven body-area tables are tried first, and
	/// the first one holding the id wins; after them come regions, quizzes, bone attachments and
	/// finally action animations. An id found nowhere only produces log messages. Update repeats
	/// this same lookup for ids passed through PlayerPrefs, so any change here must also be made
	/// there.
	/// </summary>
	virtual public void loadViewWithID(string vID)
	{
		if (refMan.timelineManager().initialized)
		{
			Debug.Log("Choosing a QV...");

			Debug.Log("QV: " + vID);
			if (headViews.ContainsKey(vID))
			{
				viewCategory = "MUSCLES";
				executeView(headViews[vID]as QuickviewObject);

			}
			else
			{
				if (shoulderViews.ContainsKey(vID))
				{
					viewCategory = "MUSCLES";
					executeView(shoulderViews[vID]as QuickviewObject);
				}
				else
				{
					if (neckViews.ContainsKey(vID))
					{
						viewCategory = "MUSCLES";
						executeView(neckViews[vID]as QuickviewObject);
					}
					else
					{
						if (hipViews.ContainsKey(vID))
						{
							viewCategory = "MUSCLES";
							executeView(hipViews[vID]as QuickviewObject);
						}
						else
						{
							if (pelvisViews.ContainsKey(vID))
							{
								viewCategory = "MUSCLES";
								executeView(pelvisViews[vID]as QuickviewObject);
							}
							else
							{
								if (abdomenViews.ContainsKey(vID))
								{
									viewCategory = "MUSCLES";
									executeView(abdomenViews[vID]as QuickviewObject);
								}
								else
								{
									if (spineViews.ContainsKey(vID))
									{
										viewCategory = "MUSCLES";
										executeView(spineViews[vID]as QuickviewObject);
									}
									else
									{
										if (handViews.ContainsKey(vID))
										{
											viewCategory = "MUSCLES";
											executeView(handViews[vID]as QuickviewObject);
										}
										else
										{
											if (footViews.ContainsKey(vID))
											{
												viewCategory = "MUSCLES";
												executeView(footViews[vID]as QuickviewObject);
											}
											else
											{
												if (thoraxViews.ContainsKey(vID))
												{
													viewCategory = "MUSCLES";
													executeView(thoraxViews[vID]as QuickviewObject);
												}
												else
												{
													if (legViews.ContainsKey(vID))
													{
                                                        viewCategory = "MUSCLES";
														executeView(legViews[vID]as QuickviewObject);
													}
													else
													{
														if (regionViews.ContainsKey(vID))
														{
                                                            Debug.Log("REGIONS");
                                                            viewCategory = "REGIONS";
															executeView(regionViews[vID]as QuickviewObject);
														}
														else
														{
															// Quizzes do not go through executeView: the model
															// is shown and the animation stopped in the same
															// way, the quiz is recorded as the last view so
															// reloadView restarts it, and the quiz manager runs
															// it. viewCategory and choseFirstView stay
															// unchanged.
															if (refMan.quizManager().doesQuizWithIDExist(vID))
															{
                                                                Debug.Log("QUIZ");
																if (this.anatomyComponent == null)
																	this.anatomyComponent = GameObject.Find("Body/Anatomy/component");
																if (this.anatomyComponent != null && this.anatomyComponent.active == false)
																	this.anatomyComponent.SetActiveRecursively(true);
																refMan.animationMan().unloadAnimation();
																
																Quiz q = refMan.quizManager().getQuizWithID(vID);
																lastQuickviewsObject = new QuickviewObject(q.timelineString, q.fullName, q.id, null, null, null);
																quickviewsTimeline = q.timelineString;
																lastQuickviewsSelection = quickviewsSelection;
																quickviewsFullName = q.fullName;
																quickviewsSelection = string.Empty;
																refMan.main_VB().shiftDown = false;
																refMan.guiController().showActionsForBottomBar = false;
																refMan.quizManager().runQuizWithID(vID);
															}
															else {
																if (attachmentViews.ContainsKey(vID)) {
																	Debug.Log("ATTACHMENTS");
																	// For attachments, maps are swapped before the view
																	// runs; executeView already applies extra under
																	// BONES, and the pin string is applied once more
																	// after bone attachments mode is set.
																	viewCategory = "BONES";
																	refMan.textureSwapper().swapMaps(true);
																	executeView(attachmentViews[vID] as QuickviewObject);
																	refMan.guiController().boneAttachmentsMode = true;
																	refMan.pinManager().runAnatomyWithPinsString(
																		(attachmentViews[vID]as QuickviewObject).extra);
																}
																else {
                                                                    Debug.Log("Checking...");
																	// Last resort: an id that matches an action
																	// animation is played through executeAction.
																	ActionAnimationObject actionAnimation = refMan.animationMan().getActionAnimationObject(vID);
																	if (actionAnimation != null) {
																		Debug.Log("Found it in action animations.");
																		this.executeAction(actionAnimation);
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			
			Debug.Log(vID + " was chosen");
		}
	}
	/// <summary>
	/// Checks every frame for a view chosen elsewhere through PlayerPrefs. When _choseQV is 1 and
	/// the timeline manager is initialized, it reads _chosenQVID and sends it through the same
	/// lookup as loadViewWithID. A request made before initialization waits until then.
	/// </summary>
	public virtual void Update()
	{
		if (refMan.timelineManager().initialized
			&& PlayerPrefs.GetInt("_choseQV") == 1)
		{
			Debug.Log("Choosing a QV...");
			// Both keys are reset before the view runs, so each request is handled once, even if
			// running the view throws.
			PlayerPrefs.SetInt("_choseQV", 0);
			string qvID = PlayerPrefs.GetString("_chosenQVID");
			PlayerPrefs.SetString("_chosenQVID", string.Empty);

			Debug.Log("QV: " + qvID);
			if (headViews.ContainsKey(qvID))
			{
				viewCategory = "MUSCLES";
				executeView(headViews[qvID]as QuickviewObject);

			}
			else
			{
				if (shoulderViews.ContainsKey(qvID))
				{
					viewCategory = "MUSCLES";
					executeView(shoulderViews[qvID]as QuickviewObject);
				}
				else
				{
					if (neckViews.ContainsKey(qvID))
					{
						viewCategory = "MUSCLES";
						executeView(neckViews[qvID]as QuickviewObject);
					}
					else
					{
						if (hipViews.ContainsKey(qvID))
						{
							viewCategory = "MUSCLES";
							executeView(hipViews[qvID]as QuickviewObject);
						}
						else
						{
							if (pelvisViews.ContainsKey(qvID))
							{
								viewCategory = "MUSCLES";
								executeView(pelvisViews[qvID]as QuickviewObject);
							}
							else
							{
								if (abdomenViews.ContainsKey(qvID))
								{
									viewCategory = "MUSCLES";
									executeView(abdomenViews[qvID]as QuickviewObject);
								}
								else
								{
									if (spineViews.ContainsKey(qvID))
									{
										viewCategory = "MUSCLES";
										executeView(spineViews[qvID]as QuickviewObject);
									}
									else
									{
										if (handViews.ContainsKey(qvID))
										{
											viewCategory = "MUSCLES";
											executeView(handViews[qvID]as QuickviewObject);
										}
										else
										{
											if (footViews.ContainsKey(qvID))
											{
												viewCategory = "MUSCLES";
												executeView(footViews[qvID]as QuickviewObject);
											}
											else
											{
												if (thoraxViews.ContainsKey(qvID))
												{
													viewCategory = "MUSCLES";
													executeView(thoraxViews[qvID]as QuickviewObject);
												}
												else
												{
													if (legViews.ContainsKey(qvID))
													{
                                                        viewCategory = "MUSCLES";
														executeView(legViews[qvID]as QuickviewObject);
													}
													else
													{
														if (regionViews.ContainsKey(qvID))
														{
                                                            Debug.Log("REGIONS");
                                                            viewCategory = "REGIONS";
															executeView(regionViews[qvID]as QuickviewObject);
														}
														else
														{
															// Same quiz handling as in loadViewWithID.
															if (refMan.quizManager().doesQuizWithIDExist(qvID))
															{
                                                                Debug.Log("QUIZ");
																if (this.anatomyComponent == null)
																	this.anatomyComponent = GameObject.Find("Body/Anatomy/component");
																if (this.anatomyComponent != null && this.anatomyComponent.active == false)
																	this.anatomyComponent.SetActiveRecursively(true);
																refMan.animationMan().unloadAnimation();
																
																Quiz q = refMan.quizManager().getQuizWithID(qvID);
																lastQuickviewsObject = new QuickviewObject(q.timelineString, q.fullName, q.id, null, null, null);
																quickviewsTimeline = q.timelineString;
																lastQuickviewsSelection = quickviewsSelection;
																quickviewsFullName = q.fullName;
																quickviewsSelection = string.Empty;
																refMan.main_VB().shiftDown = false;
																refMan.guiController().showActionsForBottomBar = false;
																refMan.quizManager().runQuizWithID(qvID);
															}
															else
															{
																// Same attachment handling as in loadViewWithID.
																if (attachmentViews.ContainsKey(qvID))
																{
																	Debug.Log("ATTACHMENTS");
																	viewCategory = "BONES";
																	refMan.textureSwapper().swapMaps(true);
																	executeView(attachmentViews[qvID]as QuickviewObject);
																	refMan.guiController().boneAttachmentsMode = true;
																	refMan.pinManager().runAnatomyWithPinsString(
																		(attachmentViews[qvID]as QuickviewObject).extra);
																}
																else
                                                                {
                                                                    Debug.Log("Checking...");
																	// An id that matched nothing else is tried as an
																	// action animation; if none matches, only the log
																	// messages show it.
																	ActionAnimationObject actionAnimation = refMan.animationMan().getActionAnimationObject(qvID);
																	if (actionAnimation != null)
                                                                    {
                                                                        Debug.Log("Found it in action animations.");
																		this.executeAction(actionAnimation);
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			
			Debug.Log(qvID + " was chosen");
		}
	}
}
