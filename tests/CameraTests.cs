/*
 * xUnit tests that drive the viewer through Viewer.Do command strings (frame steps, clicks, mouse
 * moves, drags, touches and messages sent to scene objects), then check the camera, the saved-view
 * PlayerPrefs and renderer state. Most tests open the Deltoid view first, so expected values are
 * offsets from the x, y and distance it sets. Mouse commands give y as Screen.height minus a GUI
 * y, turning a top-left GUI point into Input's bottom-left screen coordinates. Screen is static
 * and shared, so the test that changes its orientation puts it back in a finally block.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
	/// <summary>
	/// These helpers look their object up by name on every call, which the saved-view test relies
	/// on when it reads the camera and renderer again after Viewer.Restart.
	/// </summary>
	static ObjectInspectionCamera Cam() { return (ObjectInspectionCamera)GameObject.Find("Main Camera").GetComponent("ObjectInspectionCamera"); }
	static ViewSaver Saver() { return (ViewSaver)GameObject.Find("Body").GetComponent("ViewSaver"); }
	static Renderer Trapezius() { return GameObject.Find("Trapezius, R#~1000433").renderer; }
	/// <summary>
	/// Faded means still drawn but with the first material on the shader named TransSecretShader; a
	/// hidden part instead has enabled false.
	/// </summary>
	static bool Faded(Renderer r) { return r.enabled && r.materials[0].shader.name == "TransSecretShader"; }

	// The Deltoid view puts the camera at x 60, y 10, distance 5.
	static void OpenDeltoid()
	{
		Viewer.Do("step 100", "click StudyMuscles", "click \"Head, Neck and Trunk\"", "click Deltoid", "step 100");
	}

	[Fact]
	public void ArrowsSliderAndDragMoveTheCameraAndReloadingTheViewResetsIt()
	{
		Viewer.Start();
		OpenDeltoid();
		ObjectInspectionCamera cam = Cam();
		float x = cam.x, y = cam.y, distance = cam.distance;
		Vector3 pivot = cam.pivotPosition;
		int h = Screen.height;

		// The arrows pan only while the button is held.
		Viewer.Do($"mouse 78 {h - 150}", "click ArrowUp");
		// Assert.Equal on Vector3 goes through its Equals override, which compares each component
		// exactly, so the unheld arrow must leave the pivot exactly where it was.
		Assert.Equal(pivot, cam.pivotPosition);
		Viewer.Do("press", "click ArrowUp", "release");
		Assert.True(cam.pivotPosition.y > pivot.y);

		// The slider runs from distanceMax on the left to distanceMin on the right.
		Viewer.Do("clickat 40 285");
		// Expected distance is 20 - 19.5 * 4 / 83, about 19.060; the next assert checks that the
		// camera really sits that far from the pivot.
		Assert.Equal(20 - 19.5f * 4 / 83, cam.distance, 3);
		Assert.Equal(cam.distance, Vector3.Distance(cam.transform.position, cam.pivotPosition), 3);

		Viewer.Do("drag 800 400 900 450");
		// The drag covers 100 px in x and 50 px in y, so x gains 100 * 0.5 = 50 and y loses 50 *
		// 0.25 = 12.5; from the Deltoid view that gives 110 and -2.5.
		Assert.Equal(x + 100 * 0.5f, cam.x, 3);
		Assert.Equal(y - 50 * 0.25f, cam.y, 3);

		Viewer.Do("click Deltoid", "step 100");
		Assert.Equal(x, cam.x, 3);
		Assert.Equal(y, cam.y, 3);
		Assert.Equal(distance, cam.distance, 3);
		Assert.Equal(pivot, cam.pivotPosition);
	}

	[Fact]
	public void JoystickAndWheelTurnTheCamera()
	{
		Viewer.Start();
		OpenDeltoid();
		ObjectInspectionCamera cam = Cam();
		float x = cam.x, y = cam.y;
		int h = Screen.height;

		// The joystick sits at GUI point (76, 199): held 10 px right and down for 10 frames it turns
		// 10 * 3 degrees a second each way, and the press does not also drag the body.
		Viewer.Do($"mouse 76 {h - 199}", "press", $"mouse 86 {h - 209}", "step 9", "release");
		// The press frame plus step 9 make the 10 frames, and 6 degrees is what 30 degrees a
		// second gives over them at 0.02 s a frame.
		Assert.Equal(x + 6, cam.x, 3);
		Assert.Equal(y + 6, cam.y, 3);

		// Around the wheel from its top to its left turns the camera a quarter turn.
		Viewer.Do($"mouse 76 {h - 173}", "press", $"mouse 50 {h - 199}", "release");
		Assert.Equal(x + 96, cam.x, 3);

		// Pushed 370 px right it stays at its 30 degree limit: 10 frames turn it 18 degrees.
		Viewer.Do($"mouse 76 {h - 199}", "press", $"mouse 446 {h - 199}", "step 9", "release");
		// The earlier 96 degrees plus the 18 from this clamped push make 114.
		Assert.Equal(x + 114, cam.x, 3);
	}

	[Fact]
	public void ADragThatStartsOnTheBarsDoesNotTurnTheCamera()
	{
		Viewer.Start();
		OpenDeltoid();
		ObjectInspectionCamera cam = Cam();
		float x = cam.x, y = cam.y;
		// Both drags start 20 px from a screen edge and cross the middle; neither may change x or
		// y.
		Viewer.Do("drag 800 20 900 300", $"drag 800 {Screen.height - 20} 900 300");
		Assert.Equal(x, cam.x);
		Assert.Equal(y, cam.y);
	}

	[Fact]
	public void ASavedViewSurvivesARestartAndItsTimelineReproducesTheView()
	{
		Viewer.Start();
		OpenDeltoid();
		Viewer.Do("send Body selectObjectByAnatomyID 1000433", "click Hide", "drag 800 400 900 450");
		float x = Cam().x, y = Cam().y;
		string saved = Viewer.Do("send Body makeNewView Mine");
		// The 110 and -2.5 are the Deltoid x 60 and y 10 after the drag in this test (60 + 50, 10
		// - 12.5), and 5 is the unchanged distance.
		Assert.Contains("page call: quickviewResponse({0|1|cameraMove|-1.7|5.3|0|110|-2.5|5}", saved);
		Assert.Contains("{0||disableRender|Trapezius, R#~1000433}", saved);

		Viewer.Restart();
		Viewer.Do("step 100");
		Assert.Equal("1", PlayerPrefs.GetString("_numberCustomViews"));
		string entry = PlayerPrefs.GetString("_customViewNumber0");
		Assert.StartsWith("Mine${0|1|cameraMove|", entry);
		Assert.True(Trapezius().enabled);
		// The saved entry is the view name, a dollar sign and the timeline, so the name is cut off
		// before the timeline is replayed.
		Viewer.Do("send Body initTimeline " + entry.Substring("Mine$".Length), "step 100");
		Assert.Equal(x, Cam().x, 3);
		Assert.Equal(y, Cam().y, 3);
		Assert.False(Trapezius().enabled);
	}

	[Fact]
	public void SavedViewsAreRenamedReplacedAndRemovedAndAnEntryWithoutANameIsSkipped()
	{
		Viewer.Start();
		PlayerPrefs.SetString("_numberCustomViews", "2");
		PlayerPrefs.SetString("_customViewNumber0", "no separator");
		PlayerPrefs.SetString("_customViewNumber1", "Kept${0|1|cameraMove|0|1|0|5|6|7}");
		Viewer.Restart();
		OpenDeltoid();

		// The entry without "$" is not listed, so "Kept" is view 0 and is written back there.
		Saver().renameView(0, "Renamed");
		Assert.Equal("1", PlayerPrefs.GetString("_numberCustomViews"));
		Assert.Equal("Renamed${0|1|cameraMove|0|1|0|5|6|7}", PlayerPrefs.GetString("_customViewNumber0"));
		Assert.False(PlayerPrefs.HasKey("_customViewNumber1"));

		Saver().replaceView(0, "Replaced");
		// Replacing stores the current camera, which is still the Deltoid 60, 10 and 5 from
		// OpenDeltoid.
		Assert.StartsWith("Replaced${0|1|cameraMove|-1.7|5.3|0|60|10|5}", PlayerPrefs.GetString("_customViewNumber0"));

		Saver().removeView(0);
		Assert.Equal("0", PlayerPrefs.GetString("_numberCustomViews"));
		Assert.False(PlayerPrefs.HasKey("_customViewNumber0"));
	}

	static readonly string[] TwoFingerTap = { "touch began 700 400 900 400", "touch ended 700 400 900 400" };

	[Fact]
	public void TwoFingerTapCyclesTheSelectionAndAPinchZooms()
	{
		Viewer.Start();
		OpenDeltoid();
		Viewer.Do("send Body selectObjectByAnatomyID 1000433");
		Renderer r = Trapezius();
		// Each two-finger tap moves the selected part one step through faded, hidden and shown
		// again.
		Viewer.Do(TwoFingerTap);
		Assert.True(Faded(r));
		Viewer.Do(TwoFingerTap);
		Assert.False(r.enabled);
		Viewer.Do(TwoFingerTap);
		Assert.True(r.enabled && !Faded(r));

		// At distance 5 of 20 the zoom factor is 0.25; the first move only sets the spread.
		Viewer.Do("touch began 700 400 900 400", "touch moved 690 400 910 400", "touch moved 660 400 940 400");
		// The spread between the fingers goes 200, 220, 280: only the 60 px of the second move
		// counts, giving 5 - 7.5 * 0.25 = 3.125.
		Assert.Equal(5 - 60 / 8f * 0.25f, Cam().distance, 3);
	}

	[Fact]
	public void ATwoFingerTapOverTheBarOrAfterThreeFingersDoesNothing()
	{
		Viewer.Start();
		OpenDeltoid();
		Viewer.Do("send Body selectObjectByAnatomyID 1000433");
		Renderer r = Trapezius();
		// Fingers at y 20 lie over the bar, so this tap must leave the part as it was.
		Viewer.Do("touch began 700 20 900 20", "touch ended 700 20 900 20", "step");
		Assert.False(Faded(r));
		// Three fingers touch and only two lift; after the step that follows, an ordinary tap
		// fades the part again.
		Viewer.Do("touch began 700 400 900 400 800 500", "touch ended 700 400 900 400");
		Assert.False(Faded(r));
		Viewer.Do("step");
		Viewer.Do(TwoFingerTap);
		Assert.True(Faded(r));
	}

	[Fact]
	public void OrientationChangesWriteThePrefsTheLoadingBarReads()
	{
		try
		{
			Screen.orientation = ScreenOrientation.Portrait;
			Viewer.Start();
			Viewer.Do("step 5");
			// In portrait, the prefs read Orientation 0 and Vert 1 and the bar shows the portrait
			// background; after turning to LandscapeRight they read 3 and 0 with the landscape
			// background.
			Assert.Equal(0, PlayerPrefs.GetInt("Orientation"));
			Assert.Equal(1, PlayerPrefs.GetInt("Vert"));
			Assert.Equal("bg_portrait", GameObject.Find("systemLoadBarBg").guiTexture.texture.name);

			Screen.orientation = ScreenOrientation.LandscapeRight;
			Viewer.Do("step");
			Assert.Equal(3, PlayerPrefs.GetInt("Orientation"));
			Assert.Equal(0, PlayerPrefs.GetInt("Vert"));
			Assert.Equal("bg_landscape", GameObject.Find("systemLoadBarBg").guiTexture.texture.name);
		}
		finally { Screen.orientation = ScreenOrientation.Landscape; }
	}
}
