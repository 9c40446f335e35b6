/*
 * Drives the home screen's lists into views, quizzes and muscle actions and checks the camera, the
 * parts' renderers and the top and bottom bars that result. Home starts a fresh run and steps 105
 * frames so the load is done before any click. Camera state is read from ObjectInspectionCamera
 * and visibility from renderers.
 */
using UnityEngine;
using Xunit;

/// <summary>View lists, the views and quizzes they run, muscle actions, and a view's timeline, driven from the start.</summary>
public class ViewTests
{
	static ReferenceManager RefMan() { return (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager"); }

	static ObjectInspectionCamera Cam() { return RefMan().objectInspectionCamera(); }

	static Renderer Part(string name) { return GameObject.Find(name).renderer; }

	/// <summary>
	/// A part counts as faded only when it is drawn, tagged transObject and its material's alpha is
	/// below 1; a hidden part is never faded.
	/// </summary>
	static bool Faded(Renderer r) { return r.enabled && r.tag == "transObject" && r.material.color.a < 1; }

	static void Home() { Viewer.Start(); Viewer.Do("step 105"); }

	[Fact]
	public void ViewListPanesGoForwardAndBackAndRunTheirView()
	{
		Home();
		// Ending a Do with screen puts the screen text into its returned log.
		string root = Viewer.Do("click StudyMuscles", "screen");
		Assert.Contains("Button \"Hip and Lower Limb\" [button]", root);
		// the first pane has no Back
		Assert.DoesNotContain("Button \"Back\"", root);
		Assert.Contains("Button \"Deltoid\" [button]", Viewer.Do("click \"Head, Neck and Trunk\"", "screen"));
		Assert.Contains("Label \"Muscle Attachments\" [HeaderBar]", Viewer.Do("click Back", "screen"));

		// Sixty steps let the camera reach the view's place, here x 60, y 10 and distance 5.
		Viewer.Do("click \"Head, Neck and Trunk\"", "click Deltoid", "step 60");
		string view = Viewer.Screen();
		Assert.Contains("Button \"Deltoid\" [ViewName]", view);
		Assert.DoesNotContain("[HeaderBar]", view);
		Assert.Equal(new Vector3(60, 10, 5), new Vector3(Cam().x, Cam().y, Cam().distance));

		// the view's name in the top bar and Refresh View both put its camera back
		Viewer.Do("clickat 40 285", "step 2");
		// After that click the distance exceeds 15, so each restore below shows as a return to 5.
		Assert.True(Cam().distance > 15);
		Viewer.Do("click ViewName", "step 60");
		Assert.Equal(5, Cam().distance, 3);
		Viewer.Do("clickat 40 285", "step 2", "click ToolsBtn", "click \"Refresh View\"", "step 60");
		Assert.Equal(5, Cam().distance, 3);

		// the menu button brings the list back where it was left; Done closes it
		Assert.Contains("Label \"Head, Neck and Trunk\" [HeaderBar]", Viewer.Do("click MenuBtn", "screen"));
		Assert.DoesNotContain("[HeaderBar]", Viewer.Do("click Done", "screen"));
	}

	[Fact]
	public void EachListTypeRunsItsKindOfEntry()
	{
		Home();
		// Each run lists the clicks from home, quoted where a name has spaces; its last item is
		// the view name the top bar must then show.
		string[][] runs = {
			new[] { "Index", "Diaphragm", "Diaphragm" },
			new[] { "ReferenceRegions", "\"Upper Body\"", "Upper Body" },
			new[] { "Attachments", "\"Femur Attachments\"", "Femur Attachments" },
			new[] { "Actions", "\"Upper Limb Actions\"", "\"Elbow Flexion\"", "Elbow Flexion: Side view" },
			// a muscle with actions opens a pane of the muscle and its actions
			new[] { "MusclesAndActions", "\"Leg and Foot\"", "Gastrocnemius", "\"Plantar Flexion\"", "Plantar Flexion: Side view" },
		};
		foreach (string[] run in runs)
		{
			Viewer.Do("click HomeBtn");
			for (int i = 0; i < run.Length - 1; i++) Viewer.Do("click " + run[i]);
			Assert.Contains("\"" + run[run.Length - 1] + "\" [ViewName]", Viewer.Screen());
		}
		// The last run played an action, so animation mode is still on.
		Assert.True(RefMan().animationMan().animationModeIsOn());

		// an id no list, quiz or action has leaves the view as it is
		string log = Viewer.Do("send Body loadViewWithID no_such_view", "screen");
		Assert.Contains("no_such_view was chosen", log);
		Assert.DoesNotContain("Exception", log);
		Assert.Contains("\"Plantar Flexion: Side view\" [ViewName]", log);
	}

	[Fact]
	public void QuizRunsInQuizzingModeReloadsAndCanBeLeft()
	{
		Home();
		Viewer.Do("click TakeQuiz", "click \"Muscles of the Arm\"", "step 60");
		string quiz = Viewer.Screen();
		// The quiz sets quizzingMode, moves the pivot and hides the humerus.
		Assert.True(RefMan().guiController().quizzingMode);
		Assert.Contains("Button \"Muscles of the Arm\" [ViewName]", quiz);
		Assert.Contains("Button \"Exit Quiz\"", quiz);
		// the quiz panel takes the bottom bar's place
		Assert.DoesNotContain("[HomeBtn]", quiz);
		Assert.Equal(new Vector3(-2, 4.4f, 0), Cam().pivotPosition);
		Assert.False(Part("Humerus, R#~001020").enabled);

		// Refresh View and the view's name restore the quiz camera just as they do for a view.
		Viewer.Do("clickat 40 285", "step 2", "click \"Refresh View\"", "step 60");
		Assert.Equal(5, Cam().distance, 3);
		Viewer.Do("clickat 40 285", "step 2", "click ViewName", "step 60");
		Assert.Equal(5, Cam().distance, 3);

		Viewer.Do("click \"Exit Quiz\"");
		Assert.False(RefMan().guiController().quizzingMode);
		Assert.DoesNotContain("Exit Quiz", Viewer.Screen());
		Assert.Contains("[HomeBtn]", Viewer.Screen());
	}

	[Fact]
	public void MuscleActionPlaysPausesSeeksAndPlaysOnce()
	{
		Home();
		ActionAnimationManager actions = RefMan().animationMan();
		Viewer.Do("click Actions", "click \"Upper Limb Actions\"", "click \"Shoulder Abduction\"", "step 20");
		// the action's animation model stands in for the body
		Assert.NotNull(GameObject.Find("Body/Anatomy/Animation/shoulder_abduction(Clone)"));
		// While the action plays, its clone sits under Animation and the body's component child is
		// inactive.
		Assert.False(GameObject.Find("Body/Anatomy").transform.Find("component").gameObject.active);
		Assert.Equal("PLAY", actions.getPlayState());
		Assert.True(actions.getCurrentTime() > 0);

		Viewer.Do("click PauseBtn");
		// Pausing holds the time: twenty more steps leave it unchanged, and the button turns to
		// Play.
		float paused = actions.getCurrentTime();
		Assert.Contains("[PlayBtn]", Viewer.Do("step 20", "screen"));
		Assert.Equal(paused, actions.getCurrentTime());
		// the time slider seeks the 4 s clip and holds there
		Viewer.Do("clickat 933.3 920", "step 5");
		// That point on the slider gives 2 of the 4 seconds, within one decimal, and the state
		// stays paused.
		Assert.Equal(2, actions.getCurrentTime(), 1);
		Assert.Equal("PAUSE", actions.getPlayState());

		// Play Once runs to the end and stops
		Assert.Contains("[PlayOnceBtn]", Viewer.Do("click LoopBtn", "screen"));
		Viewer.Do("click PlayBtn", "step 120");
		Assert.Equal("PAUSE", actions.getPlayState());
		Assert.Contains("[PlayBtn]", Viewer.Screen());
		Assert.Contains("[LoopBtn]", Viewer.Do("click PlayOnceBtn", "screen"));
	}

	[Fact]
	public void ActionSubviewsMoveTheCameraAndSwapTheirFades()
	{
		Home();
		Viewer.Do("click Actions", "click \"Upper Limb Actions\"", "click \"Shoulder Abduction\"", "step 60");
		string prefab = "Body/Anatomy/Animation/shoulder_abduction(Clone)/";
		Renderer pectoralis = Part(prefab + "Pectoralis major, R#~1000315");
		Renderer trapezius = Part(prefab + "Trapezius, R#~1000433");
		// the first subview's fades are on as the action loads
		Assert.True(Faded(pectoralis));
		Assert.False(Faded(trapezius));
		Assert.Equal(0, Cam().x);

		// Back here is the subview button: it turns the camera to x 180 and moves the fade from
		// pectoralis to trapezius.
		string back = Viewer.Do("click Back", "step 60", "screen");
		Assert.Contains("Box \"Shoulder Abduction: Back view\" [ViewName]", back);
		Assert.Equal(180, Cam().x);
		Assert.True(Faded(trapezius));
		Assert.False(Faded(pectoralis));

		// InfoBtn shows the action's text.
		Assert.Contains("Shoulder abduction raises the arm sideways", Viewer.Do("click InfoBtn", "screen"));
	}

	[Fact]
	public void ViewTimelineHidesAndFadesAndShowAllBringsBackWhatTheUserChanged()
	{
		Home();
		Viewer.Do("click Index", "click \"Anterior Arm: Biceps Brachii\"", "step 60");
		// The view sets pivot, angles and distance, hides the diaphragm and fades the trapezius.
		Assert.Equal(new Vector3(-2, 4.2f, 0), Cam().pivotPosition);
		Assert.Equal(new Vector3(20, 5, 5), new Vector3(Cam().x, Cam().y, Cam().distance));
		Renderer diaphragm = Part("Diaphragm#~100097");
		Renderer trapezius = Part("Trapezius, R#~1000433");
		Renderer biceps = Part("Biceps brachii, long head, R#~100052");
		Renderer triceps = Part("Triceps (triceps brachii), lateral head, R#~1000443");
		Assert.False(diaphragm.enabled);
		Assert.True(Faded(trapezius));

		// Parts are selected by anatomy id through messages to Body; deselectAll drops the biceps
		// before the triceps is picked, so Fade acts on the triceps alone.
		Viewer.Do("send Body selectObjectByAnatomyID 100052", "click Hide", "step 2");
		Viewer.Do("send Body deselectAll x", "send Body selectObjectByAnatomyID 1000443", "click Fade", "step 2");
		Assert.False(biceps.enabled);
		Assert.True(Faded(triceps));

		// Show All undoes the user's hide and fade and the view's own fade, but not the view's
		// hide.
		Viewer.Do("click ToolsBtn", "click \"Show All\"", "step 2");
		Assert.True(biceps.enabled);
		Assert.False(Faded(triceps));
		Assert.False(Faded(trapezius));
		// what the view itself hides stays hidden
		Assert.False(diaphragm.enabled);
	}
}
