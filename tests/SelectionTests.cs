using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Search, selection, definitions and visibility, driven from the start with host input.</summary>
public class SelectionTests
{
	static readonly Color highlight = new Color(1f, 0.73333335f, 0.27450982f, 1f);
	const string DeltoidL = "Deltoid, L#dummy~100083";
	const string DeltoidLPart = "^Deltoid, L, spinal part#~100083b";
	const string TrapeziusR = "Trapezius, R#~1000433";
	const string BicepsLongR = "Biceps brachii, long head, R#~100052";
	const string BicepsShortR = "Biceps brachii, short head, R#~100054";

	// Starts, opens the Deltoid view from Study Muscles and returns the body's selection script.
	static SelectionFunctions OpenDeltoidView()
	{
		Viewer.Start();
		Viewer.Do("step 100", "click StudyMuscles", "step 5", "click \"Head, Neck and Trunk\"", "step 5", "click Deltoid", "step 30");
		return (SelectionFunctions)GameObject.Find("Body").GetComponent("SelectionFunctions");
	}

	// Opens the search popup and searches.
	static string Search(string query)
	{
		return Viewer.Do("click SearchBtn", "step 2", "type " + query, "click Text", "step 10", "screen");
	}

	// A press on the body closes the results; the search popup is still open for the next query.
	static string SearchAgain(string query)
	{
		return Viewer.Do("mouse 800 500", "press", "release", "step 2", "type " + query, "click Text", "step 10", "screen");
	}

	static string Tool(string button) { return Viewer.Do("click ToolsBtn", "step 2", "click \"" + button + "\"", "step 2"); }

	static Renderer Part(string name) { return GameObject.Find(name).renderer; }

	static bool Highlighted(string name) { return Part(name).material.color == highlight; }

	static bool Faded(string name) { return Part(name).material.color.a == 0.3f && Part(name).tag == "transObject"; }

	[Fact]
	public void SearchRanksResultsAndOffersSelectAddAndGoTo()
	{
		OpenDeltoidView();
		string found = Search("deltoid");
		Assert.Contains("Button \"Deltoid, L\" [SearchText]", found);
		Assert.Contains("Button \"Select\" [SearchText]", found);
		// whole names rank above their parts
		Assert.True(found.IndexOf("\"Deltoid, R\"") < found.IndexOf("\"^Deltoid, L, spinal part\""));

		// Go To selects the part, fades the rest and turns the camera to it
		SearchAgain("trapezius");
		Viewer.Do("click \"Go To\"", "step 80");
		Assert.True(Highlighted("Trapezius, L#~1000432"));
		Assert.True(Faded(DeltoidLPart));
		ObjectInspectionCamera cam = (ObjectInspectionCamera)GameObject.Find("Main Camera").GetComponent("ObjectInspectionCamera");
		Assert.True((cam.pivotPosition - new Vector3(0.7f, 5.6f, 0.8f)).magnitude < 0.001f);

		// the femur is hidden in this view, so it is offered with Add
		Assert.False(Part("Femur, L#~001059").enabled);
		string bones = Search("femur");
		Assert.Contains("Button \"Add\" [SearchText]", bones);
		Assert.DoesNotContain("Orbicularis", bones);
		Viewer.Do("click Add", "step 2");
		Assert.True(Part("Femur, L#~001059").enabled);
		Assert.Contains("Femur, L added to view.", Viewer.Screen());
	}

	[Fact]
	public void ShortOrEmptyQueryShowsTheNotice()
	{
		OpenDeltoidView();
		Assert.Contains("Please provide a search string of at least 3 characters.", Search("a b"));
		Assert.Contains("Please provide a search string of at least 3 characters.", Viewer.Do("mouse 800 500", "press", "release", "step 2", "click Text", "step 2", "screen"));
		// a name that matches nothing
		Assert.Contains("Your search returned 0 results.", SearchAgain("xyzzy"));
	}

	[Fact]
	public void BrowseByNameListsEveryPartAlphabeticallyWithAnIndex()
	{
		OpenDeltoidView();
		string list = Viewer.Do("click SearchBtn", "step 2", "click \"Browse by Name\"", "step 2", "screen");
		int abdomen = list.IndexOf("Button \"Abdomen\""), achilles = list.IndexOf("\"Achilles tendon"), biceps = list.IndexOf("\"Biceps brachii");
		Assert.True(abdomen > 0 && abdomen < achilles && achilles < biceps);
		Assert.Contains("Button \"  Z\" [SearchText]", list);
		// a letter scrolls its first entry to the top of the list
		Viewer.Do("click \"  T\"", "step 2");
		GUIControl top = GUIHost.Controls.First(c => c.kind == "ScrollView");
		Assert.Contains(GUIHost.Controls, c => c.text == "Temporal, L" && c.rect.y == top.rect.y + 14);
	}

	[Fact]
	public void APartPickedFromSearchIsHighlightedWithItsGroupsInTheBreadcrumb()
	{
		SelectionFunctions selection = OpenDeltoidView();
		Search("deltoid");
		string picked = Viewer.Do("click Select", "step 2", "screen");
		Assert.True(Highlighted(DeltoidLPart));
		Assert.False(Highlighted("^Deltoid, R, spinal part#~100088b"));
		Assert.Equal(DeltoidL, selection.lastSelectedObject.name);
		Assert.Contains("Button \"Muscular System\" [BarText]", picked);
		Assert.Contains("Button \"Shoulder girdle\" [BarText]", picked);
		Assert.Contains("Button \"Deltoid, L\" [BarTextBold]", picked);

		// a group in the breadcrumb selects the whole group
		string group = Viewer.Do("click \"Shoulder girdle\"", "step 2", "screen");
		Assert.True(Highlighted(TrapeziusR));
		Assert.Contains("Button \"Shoulder girdle\" [BarTextBold]", group);
	}

	[Fact]
	public void AClickPicksTheNearestShownPartAndEmptySpaceClearsThePick()
	{
		OpenDeltoidView();
		// at this pixel the humerus lies in front of the deltoid's spinal part
		string picked = Viewer.Do("step 70", "mouse 800 500", "press", "release", "step 2", "screen");
		Assert.True(Highlighted("Humerus, R#~001020"));
		Assert.Contains("Button \"Humerus, R\" [BarTextBold]", picked);
		Assert.DoesNotContain("out of bounds", picked);
		Assert.Contains("Button \"Fade\" [button]", picked);

		// hidden, it can't be picked; the "^" part behind it picks its parent, the whole deltoid
		picked = Viewer.Do("click Hide", "mouse 800 500", "press", "release", "click DefinitionBtn", "step 2", "screen");
		Assert.True(Highlighted("^Deltoid, R, spinal part#~100088b"));
		Assert.True(Highlighted("^Deltoid, R, clavicular part#~100088a"));
		Assert.Contains("Button \"Deltoid, R\" [BarText]", picked);
		Assert.Contains("Insertion: deltoid tuberosity of the humerus.", picked);

		// a drag turns the camera and keeps the pick; a click on empty space clears it
		Viewer.Do("drag 800 500 820 500");
		Assert.True(Highlighted("^Deltoid, R, spinal part#~100088b"));
		Viewer.Do("mouse 1500 500", "press", "release", "step 2");
		Assert.False(Highlighted("^Deltoid, R, spinal part#~100088b"));
		Assert.DoesNotContain("[BarTextBold]", Viewer.Screen());
	}

	[Fact]
	public void DefinitionShowsTheTextAndWatchesTheLinkedAction()
	{
		OpenDeltoidView();
		Assert.Contains("Select a structure to view its definition.", Viewer.Do("click DefinitionBtn", "step 2", "screen"));
		Viewer.Do("click DefinitionBtn", "send Body selectObjectByAnatomyID 100088", "click \"Deltoid, R\"");
		string shown = Viewer.Do("click DefinitionBtn", "step 2", "screen");
		Assert.Contains("Box \"Deltoid, R\" [HeaderBar]", shown);
		Assert.Contains("Insertion: deltoid tuberosity of the humerus.", shown);
		Assert.Contains("Button \"Watch shoulder abduction action\" [DefinitionLink]", shown);

		// a part with no definition says so
		Viewer.Do("send Body selectObjectByAnatomyID 001192", "step 2");
		Assert.Contains("No definition available.", Viewer.Screen());
		Viewer.Do("send Body deselectAll x", "send Body selectObjectByAnatomyID 100088", "click \"Deltoid, R\"", "step 2");

		string watched = Viewer.Do("click \"Watch shoulder abduction action\"", "step 30", "screen");
		Assert.Contains("Box \"Shoulder Abduction: Front view\" [ViewName]", watched);
		Assert.Contains("Button \"Deltoid, R\" [BarTextBold]", watched);
	}

	[Fact]
	public void ShowFadeAndHideTheSelectionMoveExceptionPartnersTogether()
	{
		OpenDeltoidView();
		// a part of an exception group takes its whole group along
		Viewer.Do("send Body selectObjectByID " + GameObject.Find(DeltoidLPart).transform.GetInstanceID(), "click Hide", "step 2");
		Assert.False(Part(DeltoidLPart).enabled);
		Assert.False(Part("^Deltoid, L, clavicular part#~100083a").enabled);
		Viewer.Do("click Show", "step 2");
		Assert.True(Part(DeltoidLPart).enabled);
		Assert.True(Part("^Deltoid, L, clavicular part#~100083a").enabled);
		Viewer.Do("click Fade", "step 2");
		Assert.True(Faded(DeltoidLPart));
		Assert.True(Faded("^Deltoid, L, clavicular part#~100083a"));

		// the members of an exception list move together
		Viewer.Do("send Body deselectAll x", "send Body selectObjectByAnatomyID 100052", "click Show", "step 2");
		Assert.True(Part(BicepsLongR).enabled && Part(BicepsShortR).enabled);
		Viewer.Do("click Hide", "step 2");
		Assert.False(Part(BicepsLongR).enabled || Part(BicepsShortR).enabled);
	}

	[Fact]
	public void ToolsActOnEverythingAroundTheSelection()
	{
		SelectionFunctions selection = OpenDeltoidView();
		Viewer.Do("send Body selectObjectByAnatomyID 1000433");
		Assert.Contains("page call: unityHideOthers", Tool("Hide Others"));
		Assert.False(Part(DeltoidLPart).enabled);
		Assert.True(Part(TrapeziusR).enabled);

		Tool("Show All");
		Assert.True(Part(DeltoidLPart).enabled);
		Tool("Fade Others");
		Assert.True(Faded(DeltoidLPart));
		Assert.False(Faded(TrapeziusR));

		Tool("Deselect All");
		Assert.Equal(0, selection.selectedObjects.length);
		Assert.False(Highlighted(TrapeziusR));

		// Refresh View puts the view back as it was loaded
		Tool("Fade Others");
		Tool("Refresh View");
		Viewer.Do("step 5");
		Assert.False(Faded(DeltoidLPart));
		Assert.True(Part(DeltoidLPart).enabled);

		// P held while clicking the humerus picks its group; the tools, Show Pins and Hide take it
		Input.SetKey("p", true);
		Viewer.Do("step 70", "mouse 800 500", "press", "release", "step 2");
		Input.SetKey("p", false);
		Assert.True(Highlighted("Humerus, R#~001020"));
		Assert.DoesNotContain("Exception", Tool("Fade Others") + Tool("Hide Others") + Viewer.Do("click \"Show Pins\"", "click Hide", "step 2"));
	}

	[Fact]
	public void MultipleSelectKeepsEarlierPicksUntilSingleSelect()
	{
		OpenDeltoidView();
		Assert.Contains("Multiple Select On", Tool("Multiple Select") + Viewer.Screen());
		Search("trapezius");
		Viewer.Do("click \"Trapezius, L\"", "step 2");
		Search("pectoralis");
		Viewer.Do("click \"Pectoralis major, L\"", "step 2");
		Assert.True(Highlighted("Trapezius, L#~1000432") && Highlighted("Pectoralis major, L#~1000314"));

		Tool("Single Select");
		Assert.DoesNotContain("Multiple Select On", Viewer.Screen());
		Search("trapezius");
		Viewer.Do("click \"Trapezius, L\"", "step 2");
		Assert.False(Highlighted("Pectoralis major, L#~1000314"));
	}
}
