/*
 * Drives the viewer from a fresh start with scripted host input (steps, clicks, drags) and checks
 * two outputs: the screen dump from Viewer.Screen and the text each Viewer.Do returns. Drawing is
 * measured by counting marker dots in the dump. Opened links are read from "open url: " lines.
 * Screenshots are kept off the real home folder by pointing HOME at a temporary directory for the
 * length of one test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Drawing, screenshots, About and its update check, the store, the ad, More and Contact, driven from the start.</summary>
public class DrawAboutStoreTests
{
	/// <summary>
	/// Screen-dump text of one marker dot. A stroke is a row of these, so Dots measures a stroke as
	/// a count of dots.
	/// </summary>
	const string Dot = "img marker_red";

	/// <summary>
	/// Starts the viewer and opens Study Muscles › Head, Neck and Trunk › Deltoid, with short waits
	/// between clicks and 30 steps at the end.
	/// </summary>
	static void OpenDeltoidView()
	{
		Viewer.Start();
		Viewer.Do("step 100", "click StudyMuscles", "step 5", "click \"Head, Neck and Trunk\"", "step 5", "click Deltoid", "step 30");
	}

	/// <summary>
	/// The pattern has no regex metacharacters, so this is a plain count of non-overlapping
	/// occurrences in the current dump.
	/// </summary>
	static int Dots() { return Regex.Matches(Viewer.Screen(), Dot).Count; }

	static string[] Urls(string printed)
	{
		return printed.Split('\n').Where(l => l.StartsWith("open url: ")).Select(l => l.Substring(10)).ToArray();
	}

	// Screenshots go to the Desktop folder under HOME: a temporary home for the run, removed after with
	// every file the run says it wrote.
	static void WithTempHome(Action<string> run)
	{
		string home = Directory.CreateTempSubdirectory("drawabout").FullName;
		string desktop = Directory.CreateDirectory(Path.Combine(home, "Desktop")).FullName;
		// Both variables are saved here and restored in finally, so the change lasts only while
		// run executes, even if it throws.
		string oldHome = Environment.GetEnvironmentVariable("HOME"), oldXdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
		try { run(desktop); }
		finally
		{
			Environment.SetEnvironmentVariable("HOME", oldHome);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldXdg);
			// Restores the environment first, then deletes each file named after a 12-character
			// "screenshot: " prefix in the log, including any written outside the temp home, and
			// finally removes the temp home itself.
			foreach (string l in Engine.Lines.Where(l => l.StartsWith("screenshot: ")))
				if (File.Exists(l.Substring(12))) File.Delete(l.Substring(12));
			Directory.Delete(home, true);
		}
	}

	[Fact]
	public void MarkerDrawsTheEraserRemovesWhatItPassesAndEraseAllClears()
	{
		OpenDeltoidView();
		// A 60-pixel horizontal drag at screen y 500 should lay more than 10 dots.
		Viewer.Do("click DrawBtn", "drag 300 500 360 500");
		int drawn = Dots();
		Assert.True(drawn > 10);
		// Each dot is a 6×6 box centred on the pointer: x 300−3 = 297, and y is flipped on the
		// 950-high screen, 950−500−3 = 447.
		Assert.Contains("Box \"\" [none] (297,447,6,6) " + Dot, Viewer.Screen());

		// A vertical eraser drag at x 330 crosses the stroke. The dot at 330−3 = 327 must be gone,
		// at least 3 dots must go, and at least one must stay.
		Viewer.Do("click EraserBtn", "drag 330 520 330 480");
		int left = Dots();
		Assert.InRange(left, 1, drawn - 3);
		Assert.DoesNotContain("(327,447,6,6) " + Dot, Viewer.Screen());

		Viewer.Do("click EraseAllBtn");
		Assert.Equal(0, Dots());
	}

	[Fact]
	public void NoStrokeStartsInThePopupOrTheBarAndLeavingDrawErases()
	{
		OpenDeltoidView();
		// the draw bubble (GUI y 731..891) and the bottom bar (y 891..950), in screen coordinates
		Viewer.Do("click DrawBtn", "drag 850 190 1000 190", "drag 200 30 600 30");
		Assert.Equal(0, Dots());

		// Done with a drawing on screen asks for confirmation. Cancel keeps every dot, and OK
		// erases them and leaves draw mode.
		Viewer.Do("drag 300 500 360 500", "click Done");
		Assert.Contains("This action will erase your drawing.", Viewer.Screen());
		Viewer.Do("click Cancel");
		Assert.True(Dots() > 10);

		Viewer.Do("click Done", "click OK");
		Assert.Equal(0, Dots());
		Assert.Contains("[DrawBtn]", Viewer.Screen());
		Assert.DoesNotContain("[MarkerBtn]", Viewer.Screen());
		// out of draw mode a press draws nothing
		Viewer.Do("drag 300 500 360 500");
		Assert.Equal(0, Dots());
	}

	[Fact]
	public void ScreenshotAndTheDrawSaveButtonWriteTheFileAndShowTheMessage()
	{
		WithTempHome(desktop =>
		{
			OpenDeltoidView();
			// Do returns the printed log, which names the saved file. Exactly one PNG must land in
			// the temp Desktop.
			string shot = Viewer.Do("click ScreenshotBtn", "step 40");
			Assert.Contains("screenshot: " + desktop + "/Screen Shot ", shot);
			Assert.Single(Directory.GetFiles(desktop, "Screen Shot *.png"));
			Assert.Contains("\"Screenshot saved to Desktop.\" [AddedObject]", Viewer.Screen());
			// After 200 steps the message has timed out.
			Viewer.Do("step 200");
			Assert.DoesNotContain("Screenshot saved", Viewer.Screen());

			// Save in the draw popup takes the same path; the popup hides while the message shows
			Viewer.Do("click DrawBtn", "drag 300 500 360 500", "step 60");
			string save = Viewer.Do("click SaveBtn", "step 40");
			Assert.Contains("screenshot: " + desktop, save);
			Assert.Contains("Screenshot saved to Desktop.", Viewer.Screen());
			Assert.DoesNotContain("[MarkerBtn]", Viewer.Screen());
			Viewer.Do("step 200");
			Assert.Contains("[MarkerBtn]", Viewer.Screen());
			// Saving does not erase the drawing: the dots are still there once the popup returns.
			Assert.True(Dots() > 10);
		});
	}

	[Fact]
	public void AboutShowsTitleAndVersionChecksForUpdatesAndOpensItsLinks()
	{
		OpenDeltoidView();
		Viewer.Do("click MoreBtn", "click Help");
		string about = Viewer.Screen();
		// The dump shows line breaks as the two characters backslash and n, hence "\\n" in the
		// literal.
		Assert.Contains("\\n\\nAnatomy Viewer\\nVersion 2.0\\n\\n©Example Media", about);
		Assert.DoesNotContain("Your version is", about);

		// the invisible button under "Check for Updates" does the check; version.txt holds 2.0
		Viewer.Do("clickat 684 603", "step 5");
		Assert.Contains("\"Your version is up-to-date.\"", Viewer.Screen());

		// The two hidden buttons open their links in this order, one link per click.
		string help = Viewer.Do("clickat 684 557", "clickat 684 432");
		Assert.Equal(new[] { "http://support.vendor.example/categories/20071167-Muscle-Premium-2-for-PC-or-Mac-Download-", "http://www.vendor.example" }, Urls(help));

		// This spot closes About; its background entry must leave the dump.
		Viewer.Do("clickat 1203 309");
		Assert.DoesNotContain("[aboutBG]", Viewer.Screen());
	}

	[Fact]
	public void UpdateCheckReportsOutOfSyncAndLeavesNoMessageWhenTheFileIsMissing()
	{
		// A throwaway folder gives the checker a missing file first and then a file with a newer
		// version.
		string dir = Directory.CreateTempSubdirectory("version").FullName;
		try
		{
			OpenDeltoidView();
			VersionChecker checker = (VersionChecker)GameObject.Find("Body").GetComponent("VersionChecker");
			Viewer.Do("click MoreBtn", "click Help");

			checker.versionURL = new Uri(Path.Combine(dir, "missing.txt")).AbsoluteUri;
			Assert.Contains("Version check failed: ", Viewer.Do("clickat 684 603", "step 5"));
			Assert.DoesNotContain("Your version is", Viewer.Screen());

			// "2.1" with a trailing newline against the app's 2.0 must read as out of sync, not
			// up-to-date.
			File.WriteAllText(Path.Combine(dir, "version.txt"), "2.1\n");
			checker.versionURL = new Uri(Path.Combine(dir, "version.txt")).AbsoluteUri;
			Viewer.Do("clickat 684 603", "step 5");
			Assert.Contains("\"Your version is out of sync.\"", Viewer.Screen());
			Assert.DoesNotContain("up-to-date", Viewer.Screen());
		}
		finally { Directory.Delete(dir, true); }
	}

	[Fact]
	public void OfflineStoreShowsItsDefaultsAndEachCellOpensItsAddress()
	{
		Viewer.Start();
		// No view is opened; the start screen with the ad is tested after 100 steps.
		Viewer.Do("step 100");
		// the ad for other products falls back to its offline picture and link
		Assert.Contains("[noBG] (442.5,191,914,254) img Skel-Ad-Landscape", Viewer.Screen());
		Assert.Equal(new[] { "http://www.anatomyapps.example/skeletal_download_overview/" }, Urls(Viewer.Do("click Skel-Ad-Landscape")));

		Viewer.Do("click Store", "step 5");
		string store = Viewer.Screen();
		Assert.Contains("\"QuabeVo Store\" [definitionHeader]", store);
		Assert.Contains("\"Human\\nAnatomy\\nAtlas\" [storeContent] (431.5,469,412,87) img atlas", store);
		// Eleven cells are filled in a 4×3 grid; one slot is empty.
		Assert.Equal(11, Regex.Matches(store, "\\[storeContent\\]").Count);

		string opened = "";
		// Cell centres sit at x = 225 + 412·col and y = 512 + 143·row; col 3, row 2 is (1461,
		// 798). Joining the outputs with "\n" keeps each "open url: " line whole for Urls.
		for (int col = 0; col < 4; col++)
			for (int row = 0; row < 3; row++)
				opened += Viewer.Do("clickat " + (225 + 412 * col) + " " + (512 + 143 * row)) + "\n";
		// column by column; the empty cell (col 3, row 1) opens nothing
		Assert.Equal(new[]
		{
			"itms://itunes.com/apps/anatomyapps", "itms://itunes.com/apps/anatomyapps", "http://www.anatomyapps.example/products",
			"itms://itunes.com/apps/anatomyapps/humananatomyatlassp", "itms://itunes.com/apps/anatomyapps/humananatomyatlassp", "http://www.anatomyapps.example/download_overview",
			"itms://itunes.com/apps/anatomyapps/skeletonpremium2", "itms://itunes.com/apps/anatomyapps/skeletonpremium2", "http://www.anatomyapps.example/skeleton_download_overview",
			"itms://itunes.com/apps/anatomyapps/3dheartandcirculatorypremium", "http://www.anatomyapps.example/circulatory_download_overview",
		}, Urls(opened));

		// BlackDone closes the store.
		Viewer.Do("click BlackDone");
		Assert.DoesNotContain("QuabeVo Store", Viewer.Screen());
	}

	[Fact]
	public void MoreAndContactEntriesOpenTheirAddressesOrWindows()
	{
		OpenDeltoidView();
		// Tutorial opens its link and also closes the More menu, whose dark image must be gone.
		Assert.Equal(new[] { "http://www.vendor.example/muscular_download_tutorial" }, Urls(Viewer.Do("click MoreBtn", "click Tutorial")));
		Assert.DoesNotContain("img more_dark", Viewer.Screen());

		Viewer.Do("click MoreBtn", "click \"Contact Us\"", "step 1");
		Assert.Contains("\"Contact Us\" [definitionLandHeader] (0,451,1689,30)", Viewer.Screen());
		// Seven fixed rows at x 85, clicked top to bottom. Each must open exactly one link, in the
		// listed order.
		string contact = Viewer.Do(new[] { 606, 666, 721, 757, 793, 829, 865 }.Select(y => "clickat 85 " + y).ToArray());
		Assert.Equal(new[]
		{
			"http://support.vendor.example/anonymous_requests/new", "http://www.vendor.example/newslettersignup",
			"http://www.facebook.com/quabevo",
			"https://twitter.com/intent/follow?original_referer=http%3A%2F%2Fwww.vendor.example%2F&region=follow_link&screen_name=quabevo&source=followbutton&variant=2.0",
			"http://quabevo.tumblr.com/", "http://www.vendor.example/", "http://www.youtube.com/quabevo",
		}, Urls(contact));
		Viewer.Do("click closeBtn");
		Assert.DoesNotContain("Contact Us", Viewer.Screen());

		Viewer.Do("click MoreBtn", "click \"QuabeVo Store\"", "step 5");
		Assert.Contains("\"QuabeVo Store\" [definitionHeader]", Viewer.Screen());
		// The store opened from More closes cleanly, and More › Help then still reaches About.
		Viewer.Do("click BlackDone", "click MoreBtn", "click Help");
		Assert.Contains("[aboutBG]", Viewer.Screen());
	}
}
