using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Pins, landmark maps and pronunciation, driven from the start with host input.</summary>
public class PinTests
{
	static PinManager Pins() { return (PinManager)GameObject.Find("Body").GetComponent("PinManager"); }

	static GameObject Find(string name) { return GameObject.Find(name); }

	// Opens a view of Study Muscles › Head, Neck and Trunk and waits for its camera move.
	static void OpenView(string view = "Deltoid")
	{
		Viewer.Start();
		Viewer.Do("step 100", "click StudyMuscles", "step 5", "click \"Head, Neck and Trunk\"", "step 5", "click \"" + view + "\"", "step 100");
	}

	// Searches "deltoid" and selects the first result, Deltoid, L.
	static void SelectLeftDeltoid()
	{
		Viewer.Do("click SearchBtn", "step 2", "type deltoid", "click Text", "step 10", "click Select", "step 5");
	}

	// Clicks the pin's hit box, where the camera shows the pin.
	static string Pick(string pinName)
	{
		Vector3 p = Viewer.At(pinName);
		return Viewer.Do("clickat " + (int)p.x + " " + (int)(UnityEngine.Screen.height - p.y), "step 2", "screen");
	}

	static string Selected() { PinManager p = Pins(); return p.pinRelations[p.selectedPinIndex].pin.name; }

	const string RightOriginTop = "Deltoid, R Pin Origin#~100088_001050";
	const string RightOriginLow = "Deltoid, R Pin Origin#~100088_001150";
	const string RightInsertion = "Deltoid, R Pin Insertion#~100088_001020";

	[Fact]
	public void ShowHideAndClearPinsForTheSelection()
	{
		OpenView();
		// the view shows the right deltoid's pins
		Assert.True(Find(RightInsertion).renderer.enabled);
		SelectLeftDeltoid();
		Renderer leftPin = Find("Deltoid, L Pin Origin#~100083_001049").renderer;
		Assert.False(leftPin.enabled);

		Viewer.Do("click \"Show Pins\"", "step 2");
		Assert.True(leftPin.enabled);
		Assert.True(Find("Deltoid, L Pin Insertion#~100083_001019").renderer.enabled);
		Viewer.Do("click \"Hide Pins\"", "step 2");
		Assert.False(leftPin.enabled);
		Assert.True(Find(RightInsertion).renderer.enabled);
		Assert.Contains("\"Show Pins\"", Viewer.Screen());

		Viewer.Do("click \"Clear All Pins\"", "step 2");
		Assert.False(Find(RightInsertion).renderer.enabled);
		Assert.DoesNotContain("Clear All Pins", Viewer.Screen());
	}

	[Fact]
	public void APickedPinHighlightsItsSiblingsCyclesAndGoesToTheOtherAttachment()
	{
		OpenView();
		string screen = Pick(RightOriginTop);
		Assert.Contains("Label \"Origins\" [OriginLabel]", screen);
		Assert.DoesNotContain("out of bounds", screen);
		Assert.Contains("Button \"\" [cycleOrigin]", screen);
		Assert.Contains("Button \"\" [InsertionPinSymbol]", screen);
		// both origins of the muscle are highlighted
		Assert.Equal("pin_origin_selected", Find(RightOriginTop).renderer.material.mainTexture.name);
		Assert.Equal("pin_origin_selected", Find(RightOriginLow).renderer.material.mainTexture.name);

		// cycling steps down to the lower origin
		Viewer.Do("click cycleOrigin", "step 2");
		Assert.Equal(RightOriginLow, Selected());

		// Go To: the insertion is selected, the origins are restored and the camera ends on it
		screen = Viewer.Do("click InsertionPinSymbol", "step 2", "screen");
		Assert.Equal(RightInsertion, Selected());
		Assert.Contains("Label \" Insertion\" [InsertionLabel]", screen);
		Assert.Null(Find(RightOriginLow).renderer.material.mainTexture);
		Assert.Equal("pin_insertion_selected", Find(RightInsertion).renderer.material.mainTexture.name);
		Viewer.Do("step 300");
		ObjectInspectionCamera camera = (ObjectInspectionCamera)Find("Main Camera").GetComponent("ObjectInspectionCamera");
		Assert.True(Vector3.Distance(camera.pivotPosition, Find(RightInsertion).transform.position) < 0.01f);
	}

	[Fact]
	public void ThePinPanelShowsFadesHidesAndSelectsTheMuscle()
	{
		OpenView();
		Pick(RightOriginTop);
		Renderer part = Find("^Deltoid, R, spinal part#~100088b").renderer;
		Viewer.Do("click \"Hide Muscle\"", "step 2");
		Assert.False(part.enabled);
		Viewer.Do("click \"Fade Muscle\"", "step 2");
		Assert.True(part.enabled);
		Assert.True(part.material.color.a < 1f);
		Viewer.Do("click \"Show Muscle\"", "step 2");
		Assert.Equal(1f, part.material.color.a);

		Viewer.Do("click \"View Definition\"", "step 2");
		Assert.Contains("Button \"Deltoid, R\" [BarText]", Viewer.Screen());
	}

	[Fact]
	public void APinWithoutAnOppositeEndOffersNoGoToAndTellsOfSoftTissue()
	{
		OpenView("Muscles of Mastication");
		string screen = Pick("Masseter, R Pin Insertion#~1000265_001089");
		Assert.Contains("Insertion is connective tissue or skin.", screen);
		Assert.DoesNotContain("Button \"\" [OriginPinSymbol]", screen);

		// the lips' origin has no bone and is left out of the notice
		OpenView("Muscles of Facial Expression");
		screen = Pick("Orbicularis oris Pin Origin#~1000298_");
		Assert.Contains("Label \" Origin\" [OriginLabel]", screen);
		Assert.DoesNotContain("connective tissue", screen);
		Assert.DoesNotContain("Exception", screen);
	}

	[Fact]
	public void LandmarksAndAttachmentViewsSwapTheBoneMaps()
	{
		Viewer.Start();
		Viewer.Do("step 100", "click Attachments", "step 5", "click \"Femur Attachments\"", "step 30");
		Material femur = Find("Femur, R#~001060").renderer.material;
		Material teeth = GameObject.FindObjectsOfType(typeof(Renderer)).Cast<Renderer>().First(r => r.material != null && r.material.name.StartsWith("Skeletal-Teeth")).material;
		Texture teethMap = teeth.mainTexture;
		Assert.Equal("Femur_landmarks", femur.mainTexture.name);

		Viewer.Do("click \"Landmarks Off\"", "step 2");
		Assert.Null(femur.mainTexture);
		Viewer.Do("click \"Landmarks On\"", "step 2");
		Assert.Equal("Femur_landmarks", femur.mainTexture.name);
		// a material with no landmark map is left alone
		Assert.Same(teethMap, teeth.mainTexture);

		Viewer.Do("click HomeBtn", "step 2");
		Assert.Null(femur.mainTexture);
	}

	[Fact]
	public void TheBreadcrumbSoundButtonSaysTheSelectedPartsName()
	{
		OpenView();
		SelectLeftDeltoid();
		Assert.Contains("sound: 100088-100083", Viewer.Do("click SoundBtn", "step 2"));

		// a group with no recording gets no sound button
		Viewer.Do("click \"Shoulder girdle\"", "step 2");
		Assert.Contains("Button \"Shoulder girdle\" [BarTextBold]", Viewer.Screen());
		Assert.DoesNotContain("SoundBtn", Viewer.Screen());
	}
}
