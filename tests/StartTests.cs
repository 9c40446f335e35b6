/*
 * Drives the default start through Viewer and checks the loading overlay's texts, the data the
 * load indexes, the content choice made through shared prefs, and where each home button leads.
 * Every test first calls Viewer.Start, which gives the run a fresh prefs file, so no test depends
 * on the state another test left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoadingShowsItsTextsThenReadsAndIndexesTheBody()
	{
		Viewer.Start();
		// The overlay is sampled at two points of the load by stepping and printing the screen in
		// one Do call, whose returned log holds both screens.
		string loading = Viewer.Do("step 16", "screen", "step 20", "screen");
		Assert.Contains("Loading Muscular System...", loading);
		Assert.Contains("is currently initializing", loading);
		// Eighty more steps let the load finish before its indexes and the home screen are read.
		Viewer.Do("step 80");
		ReferenceManager refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
		Assert.StartsWith("Deltoid\n", (string)refMan.systemLoader().definitionsHash["100088"]);
		Assert.Contains(refMan.xmlFunctions().gamObjHash.Values.Cast<GameObject>(), go => go.name == "Deltoid, R#dummy~100088");
		Assert.NotEmpty(refMan.pinManager().pinRelations);
		Assert.True(refMan.timelineManager().initialized);
		Assert.Equal("female", refMan.main_VB().gender);
		// the loading overlay is gone
		Assert.Null(GameObject.Find("systemLoadBarBg"));
		Assert.DoesNotContain("Text \"", Viewer.Screen());
		Assert.Contains("[StudyMuscles]", Viewer.Screen());
	}

	[Fact]
	public void ContentChoiceSwitchesTheCameraAndLightLayers()
	{
		Viewer.Start();
		Viewer.Do("step 105");
		Main_VB main = (Main_VB)GameObject.Find("Body").GetComponent("Main_VB");
		Assert.Equal(2049, main.mainCamera.camera.cullingMask);
		// the host shell picks the content through the shared prefs: 1 male, 0 female
		Viewer.Do("pref _load_content 1", "step 2");
		Assert.Equal("male", main.gender);
		Assert.Equal(1025, main.mainCamera.camera.cullingMask);
		Assert.Equal(1025, main.mainLight.light.cullingMask);
		Viewer.Do("pref _load_content 0", "step 2");
		Assert.Equal("female", main.gender);
		Assert.Equal(2049, main.mainCamera.camera.cullingMask);
		Assert.Equal(2049, main.mainLight.light.cullingMask);
	}

	[Fact]
	public void HomeButtonsOpenWhatTheyName()
	{
		Viewer.Start();
		Viewer.Do("step 105");
		string[,] lists = {
			{ "StudyMuscles", "Muscle Attachments" }, { "Actions", "Muscle Actions" },
			{ "MusclesAndActions", "Muscle Attachments and Actions" }, { "ReferenceRegions", "Region Views" },
			{ "Attachments", "Skeleton Views" }, { "TakeQuiz", "Quizzes" }, { "Index", "Index" } };
		// Each row pairs a home button's name with the header label its page shows; HomeBtn
		// returns home before the next row is tried.
		for (int i = 0; i < lists.GetLength(0); i++)
		{
			Viewer.Do("click " + lists[i, 0]);
			Assert.Contains("Label \"" + lists[i, 1] + "\" [HeaderBar]", Viewer.Screen());
			Viewer.Do("click HomeBtn");
			Assert.Contains("[StudyMuscles]", Viewer.Screen());
		}
		// The store page needs a few steps before its header box is drawn.
		Viewer.Do("click Store", "step 5");
		Assert.Contains("Box \"QuabeVo Store\" [definitionHeader]", Viewer.Screen());
		Viewer.Do("click HomeBtn", "click AccessHelp");
		Assert.Contains("Button \"Check for Updates\" [aboutLinkBtn]", Viewer.Screen());
	}
}
