/*
 * Runs the "touch" start and plays the device shell through shared prefs: _load_content starts the
 * load, _chosenRegionID, _chosenQVID and _choseQV pick a view, and _showViews and _showHelp are
 * written for the shell to act on. Bottom-bar buttons are tapped at fixed x positions, and a
 * part's visibility is read from its renderer. StartInView brings a test to the facial view before
 * it acts.
 */
using UnityEngine;
using Xunit;

/// <summary>The touch menu (guiMenu, the start's option "touch"): the device shell's part is played with `pref`.</summary>
public class TouchMenuTests
{
	// Bottom-bar buttons as the start places them: definition, tools, views, draw, screenshot, quiz, help, search.
	const int Definition = 225, Tools = 325, Views = 425, Draw = 525, Screenshot = 625, Quiz = 725, Help = 825, Search = 925;

	/// <summary>
	/// A tap is a began and an ended touch at the same point with y 20, then one step so the menu
	/// handles it; the printed log is returned.
	/// </summary>
	static string Tap(int x) { return Viewer.Do("touch began " + x + " 20", "touch ended " + x + " 20", "step 1"); }

	/// <summary>
	/// GameObject.Find returns null for a missing or inactive name, so this throws rather than
	/// returning false.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name).renderer.enabled; }

	static void StartInView()
	{
		Viewer.Start("touch");
		// The load waits for _load_content and 100 steps let it finish; the two ids are set before
		// _choseQV, then two steps run the view.
		Viewer.Do("step 5", "pref _load_content 0", "step 100");
		Viewer.Do("pref _chosenRegionID head", "pref _chosenQVID head_facial", "pref _choseQV 1", "step 2");
	}

	static void SelectFromIndex(string letter, string name)
	{
		Tap(Search);
		// Index letters are labelled with two leading spaces, so the click text must include them.
		Viewer.Do("click \"Full Index\"", "click \"  " + letter + "\"", "click \"" + name + "\"");
	}

	[Fact]
	public void TouchStartLoadsOnTheShellsChoiceAndRunsTheChosenView()
	{
		Viewer.Start("touch");
		// Twenty steps pass without any load while _load_content is unset.
		Assert.DoesNotContain("LOADING", Viewer.Do("step 20"));
		Assert.Contains("LOADED: 1", Viewer.Do("pref _load_content 0", "step 100"));
		// After the load the camera's culling mask is 0, so nothing is drawn until a view is
		// chosen.
		Assert.Equal(0, GameObject.Find("Main Camera").camera.cullingMask);

		string log = Viewer.Do("pref _chosenRegionID head", "pref _chosenQVID head_facial", "pref _choseQV 1", "step 2");
		Assert.Contains("head_facial was chosen", log);
		Assert.Contains("Button \"Muscles of Facial Expression\" [topBarText]", Viewer.Screen());
		Assert.NotEqual(0, GameObject.Find("Main Camera").camera.cullingMask);
		Assert.True(Shown("Orbicularis oris#~1000298"));
		Assert.False(Shown("Sternocleidomastoid, R#~1000391"));
	}

	[Fact]
	public void AnUnknownViewLeavesThePickerUpAndTheBarIdle()
	{
		Viewer.Start("touch");
		Viewer.Do("step 5", "pref _load_content 0", "step 100");
		// An id no view has is still reported as chosen; the tools popup then offers no Hide
		// Others and the top bar shows no view name.
		Assert.Contains("nosuch was chosen", Viewer.Do("pref _chosenRegionID head", "pref _chosenQVID nosuch", "pref _choseQV 1", "step 2"));
		Tap(Tools);
		Assert.DoesNotContain("Hide Others", Viewer.Screen());
		Assert.DoesNotContain("[topBarText]", Viewer.Screen());
	}

	[Fact]
	public void ToolsActOnTheSelectionAndTheTopBarNameRestoresTheView()
	{
		StartInView();
		// Picking a part from the index marks it in the breadcrumb; Hide Others then hides the
		// other parts and closes the popup.
		SelectFromIndex("O", "Orbicularis oris");
		Assert.Contains("[boldBreadcrumbText]", Viewer.Screen());
		Tap(Tools);
		Viewer.Do("click \"Hide Others\"");
		Assert.True(Shown("Orbicularis oris#~1000298"));
		Assert.False(Shown("Orbicularis oculi, R#~1000297"));
		Assert.DoesNotContain("Hide Others", Viewer.Screen());

		// Clicking the view's name in the top bar reloads the view, which shows the hidden parts
		// again.
		Viewer.Do("click \"Muscles of Facial Expression\"", "step 2");
		Assert.True(Shown("Orbicularis oculi, R#~1000297"));
	}

	[Fact]
	public void AOneFingerTapPicksThePartAndTwoFingersDoNot()
	{
		StartInView();
		Viewer.Do("step 60");
		// The lips' point comes from the main camera, in pixels from the bottom left.
		Vector3 lips = Viewer.At("Orbicularis oris#~1000298");
		string at = (int)lips.x + " " + (int)lips.y;
		// Each of these commands carries a second point far away, so the touch is two-finger and
		// selects nothing.
		Viewer.Do("touch began " + at + " 1200 400", "touch ended " + at + " 1200 400", "step 2");
		Assert.DoesNotContain("[boldBreadcrumbText]", Viewer.Screen());
		Viewer.Do("touch began " + at, "touch ended " + at, "step 2");
		Assert.Contains("Orbicularis oris\" [boldBreadcrumbText]", Viewer.Screen());
	}

	[Fact]
	public void DefinitionShowsTheSelectedPartsText()
	{
		StartInView();
		Tap(Definition);
		// Definition toggles: with nothing selected it says so, after a selection it shows the
		// part's text, and a second tap hides it.
		Assert.Contains("No structure selected.", Viewer.Screen());
		SelectFromIndex("O", "Orbicularis oris");
		Tap(Definition);
		Assert.Contains("Origin: skin and muscles around the mouth.", Viewer.Screen());
		Tap(Definition);
		Assert.DoesNotContain("Origin: skin and muscles around the mouth.", Viewer.Screen());
	}

	[Fact]
	public void FullIndexAddsAHiddenPartToTheView()
	{
		StartInView();
		Tap(Search);
		Viewer.Do("click \"Full Index\"", "click \"  S\"");
		Assert.Contains("Button \"Add\"", Viewer.Screen());
		Viewer.Do("click \"Sternocleidomastoid, R\"");
		// Clicking an entry of the S page shows the hidden part and reports it added.
		Assert.True(Shown("Sternocleidomastoid, R#~1000391"));
		Assert.Contains("Sternocleidomastoid, R added to view.", Viewer.Screen());

		// the index's 137 entries take ten 14-row pages, each panel 15 rows (660) high: the last rows stay in reach
		Tap(Search);
		Viewer.Do("click \"Full Index\"");
		Assert.Contains(",394,6600)", Viewer.Screen());
	}

	[Fact]
	public void BottomBarOpensOnePopupAtATimeAndHandsViewsAndHelpToTheShell()
	{
		StartInView();
		Tap(Tools);
		// Opening a second popup closes the first.
		Tap(Screenshot);
		Assert.Contains("[saveButton]", Viewer.Screen());
		Assert.DoesNotContain("Hide Others", Viewer.Screen());

		Tap(Quiz);
		Assert.DoesNotContain("[saveButton]", Viewer.Screen());
		Viewer.Do("click \"2. Muscles of the Arm\"");
		Assert.Contains("Exit Quiz", Viewer.Screen());
		Viewer.Do("click \"Exit Quiz\"");

		// Views and Help open no popup here but set _showViews and _showHelp to 1 for the shell,
		// so _showViews is cleared first to prove the tap writes it.
		Viewer.Do("pref _showViews 0");
		Tap(Views);
		Tap(Help);
		Assert.Equal(1, PlayerPrefs.GetInt("_showViews"));
		Assert.Equal(1, PlayerPrefs.GetInt("_showHelp"));
	}

	[Fact]
	public void LeavingDrawingAsksBeforeErasing()
	{
		StartInView();
		Tap(Draw);
		Assert.Contains("[markerButton]", Viewer.Screen());
		Tap(Search);
		// Leaving draw mode through another button asks first; OK erases the drawing and turns the
		// telestrater off.
		Assert.Contains("This action will permanently erase your drawing.", Viewer.Screen());
		Viewer.Do("click OK");
		Assert.DoesNotContain("[markerButton]", Viewer.Screen());
		Assert.False(((ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager")).telestrater().telestraterIsActive());
	}
}
