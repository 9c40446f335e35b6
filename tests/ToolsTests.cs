/*
 * Starts the program with the "tools" option and checks what its maker and data tools produce: the
 * sorted quickview index and the voiceover link file in Application.dataPath, one screenshot per
 * view in a temporary working directory, and the XML text the quickview and action makers show.
 * The constructor and Dispose both delete the two output files, so each test starts without them
 * and leaves none behind; File.Delete does nothing when a file is absent. The tools keep a file
 * that already exists, so a leftover would otherwise hide the write being tested.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>The maker and data tools (the start's option "tools").</summary>
public class ToolsTests : IDisposable
{
	// The Alphabetizer writes its file on every tools start, into Application.dataPath as its code says.
	static readonly string SortedIndex = Application.dataPath + "/sorted_qv_index.xml";
	/// <summary>
	/// Compared line by line with the copy of this file under Engine.ResourcesPath.
	/// </summary>
	static readonly string VoiceoverLinks = Application.dataPath + "/VOLinks.xml";

	public ToolsTests() { Dispose(); }

	public void Dispose()
	{
		File.Delete(SortedIndex);
		File.Delete(VoiceoverLinks);
	}

	/// <summary>
	/// Looked up on each read rather than stored, so it finds the object of the current run after
	/// every start.
	/// </summary>
	static ReferenceManager RefMan { get { return (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager"); } }

	// A click at a point given from the top-left corner of the control drawn with this text.
	static string At(string text, float dx, float dy)
	{
		// Picks the first control whose text matches exactly; First throws when none is drawn,
		// which fails the test. A control at (300, 40) with dx -100 and dy 10 gives "clickat 200
		// 50".
		Rect r = GUIHost.Controls.First(c => c.text == text).rect;
		return "clickat " + (r.x + dx) + " " + (r.y + dy);
	}

	[Fact]
	public void AlphabetizerWritesTheQuickviewIndexSortedByName()
	{
		Viewer.Start("tools");
		Viewer.Do("step 2");
		// Two steps after a tools start are enough for the file to exist; its qv elements are read
		// in file order, which the assert expects sorted by name.
		XElement[] views = XDocument.Load(SortedIndex).Root.Elements("qv").ToArray();
		Assert.Equal(new[] { "Calf: Gastrocnemius", "Deltoid", "Erector Spinae", "Muscles of Facial Expression", "Rectus Abdominis" },
			views.Select(v => (string)v.Attribute("name")));
		// Index 1 of that sorted order is Deltoid.
		XElement deltoid = views[1];
		Assert.Equal(new[] { "shoulder", "lateral", "shoulder_deltoid" },
			new[] { (string)deltoid.Attribute("region"), (string)deltoid.Attribute("subregion"), (string)deltoid.Attribute("id") });
		Assert.StartsWith("{0|1|cameraMove|-1.7|5.3|0|", deltoid.Value);
	}

	[Fact]
	public void AlphabetizerLeavesAnExistingIndexAlone()
	{
		// Writing the file first checks that the start does not overwrite it.
		File.WriteAllText(SortedIndex, "kept");
		Viewer.Start("tools");
		Viewer.Do("step 2");
		Assert.Equal("kept", File.ReadAllText(SortedIndex));
	}

	[Fact]
	public void VoiceoverGeneratorWritesALinkForEachPartOfEachClip()
	{
		Viewer.Start("tools");
		Viewer.Do("step 2");
		// Only voiceoverlink lines are compared, so wrapper lines may differ. A clip of two parts
		// links each part's id to the joined file name, as 100083 to 100088-100083; a single clip
		// links to itself.
		string[] links = File.ReadAllLines(VoiceoverLinks).Where(l => l.StartsWith("<voiceoverlink")).ToArray();
		Assert.Contains("<voiceoverlink id=\"100083\" file=\"100088-100083\"/>", links);
		Assert.Contains("<voiceoverlink id=\"100097\" file=\"100097\"/>", links);
		string[] shipped = File.ReadAllLines(Path.Combine(Engine.ResourcesPath, "VOLinks.xml")).Where(l => l.StartsWith("<voiceoverlink")).ToArray();
		// Ordering both sides makes the check ignore the order in which the generator writes.
		Assert.Equal(shipped.OrderBy(l => l), links.OrderBy(l => l));

		// Sending writeXML VOLinks itself shows the same: the present file stays as it is.
		File.WriteAllText(VoiceoverLinks, "kept");
		Viewer.Do("send Body writeXML VOLinks");
		Assert.Equal("kept", File.ReadAllText(VoiceoverLinks));
	}

	[Fact]
	public void TakeShotsSavesAPictureOfEveryViewOfItsRegions()
	{
		string home = Directory.GetCurrentDirectory();
		// A unique folder under temp becomes the working directory, since the shots land in
		// screenshots/AllViews relative to it; that folder is made here first.
		string dir = Path.Combine(Path.GetTempPath(), "shots" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "screenshots/AllViews"));
		try
		{
			Directory.SetCurrentDirectory(dir);
			Viewer.Start("tools");
			// 120 steps load the body, then takeShots gets 1500 steps to go through every view.
			Viewer.Do("step 120", "send Body takeShots", "step 1500");
			ViewLoader views = RefMan.quickviewLoader();
			// The expected names are the ids of the five regions' views plus .png, six in all.
			string[] expected = new[] { views.abdomenViews, views.hipViews, views.pelvisViews, views.legViews, views.footViews }
				.SelectMany(t => t.Keys.Cast<string>()).Select(id => id + ".png").OrderBy(f => f).ToArray();
			Assert.Equal(6, expected.Length);
			Assert.Equal(expected, Directory.GetFiles(Path.Combine(dir, "screenshots/AllViews")).Select(Path.GetFileName).OrderBy(f => f));
			// The joystick is drawn again once the shots are done.
			Assert.True(RefMan.main_VB().joystick.renderer.enabled);
		}
		finally
		{
			// Restoring the working directory first keeps later tests from running inside a
			// deleted folder.
			Directory.SetCurrentDirectory(home);
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void QuickviewMakerOutputsTheShownViewAsAQuickviewEntry()
	{
		Viewer.Start("tools");
		Viewer.Do("step 120", "send Body loadViewWithID head_facial", "step 300");
		// Tool buttons are found by their drawn text and clicked just inside their corner.
		Viewer.Do(At("Anatomy\nQuickviews", 5, 5));
		// The name field lies left of its label, hence the negative offset; the output carries the
		// view's camera and the parts the view disables.
		Viewer.Do(At("View Name", -100, 10), "type My View", "click \"Output XML\"");
		Assert.Contains("TextField \"<qv region=\"head\" name=\"My View\" subregion=\"face\" id=\"head_facial\">"
			+ "{0|1|cameraMove|0|7.9|-0.5|0|5|3.5}{0||disableRender|Mastication#dummy~1000267}{0||disableRender|Neck#dummy~1000283}", Viewer.Screen());
	}

	[Fact]
	public void ActionMakerLoadsAnActionAndOutputsItsCamera()
	{
		Viewer.Start("tools");
		Viewer.Do("step 120");
		Viewer.Do(At("Animation\nAction Views", 5, 5));
		// An unknown id is reported as chosen, but no action animation is found for it.
		string log = Viewer.Do(At("LOAD ACTION", -190, 10), "type nosuch", "click \"LOAD ACTION\"");
		Assert.Contains("nosuch was chosen", log);
		Assert.DoesNotContain("Found it", log);

		Assert.Contains("Found it in action animations.", Viewer.Do(At("LOAD ACTION", -190, 10), "type act_elbow_flexion", "click \"LOAD ACTION\"", "step 300"));
		Viewer.Do("click \"GET OUTPUT\"");
		Assert.Contains("TextField \"<view camera=\"-2.1|3.4|0|-80|5|5\" fades=\"\"/>\"", Viewer.Screen());
		Viewer.Do("click \"CAMERA ONLY\"");
		Assert.Contains("TextField \"-2.1|3.4|0|-80|5|5\"", Viewer.Screen());
	}
}
