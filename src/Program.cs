/*
 * Builds the viewer's scenes in code and then drives them from text commands. Start stores the
 * touch and tools options, registers three levels with Engine and loads level 0; the viewer's
 * builder reads those two flags, so Start has to set them before level 1 is built. Main then feeds
 * Command one line at a time. Each command sets Input or GUIHost state and steps Engine frames,
 * and some commands print to the host through Engine.Print.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start. Unity starts these scripts from its scenes; here the scenes are built in code on the
/// headless engine stand-in: level 0 holds the Dispatcher, level 1 the viewer, level 2 ("full_body")
/// is the body model's data file. Host input then drives it, one command a line.
/// Options: "touch" attaches the touch menu (guiMenu) in GUIController's place; "tools" attaches the
/// maker and data tools.
/// </summary>
public static class Program
{
	static bool touch;
	static bool tools;

	public static void Main(string[] args)
	{
		TextReader input = Console.In;
		// Any argument that is not an option is taken as the path of a command file; if there are
		// several, the last one is read.
		foreach (string arg in args)
			if (arg != "touch" && arg != "tools") input = new StreamReader(arg);
		Start(args);
		string line;
		// Reading stops at the end of input or when Command returns false for quit.
		while ((line = input.ReadLine()) != null && Command(line)) { }
	}

	public static void Start(string[] options)
	{
		touch = options.Contains("touch");
		tools = options.Contains("tools");
		Engine.AddLevel("start", BuildStart);
		Engine.AddLevel("viewer", BuildViewer);
		Engine.AddLevel("full_body", null);
		Application.LoadLevel(0);
	}

	static void BuildStart()
	{
		loadFirstScene dispatcher = new GameObject("Dispatcher").AddComponent<loadFirstScene>();
		dispatcher.USE_SECURITY = true;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the new object at the scene root.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static void BuildViewer()
	{
		GameObject mainCamera = Child(null, "Main Camera");
		mainCamera.tag = "MainCamera";
		// Layers 0 and 11, the female parts: GUIController asks for content 0 (female) at the start.
		mainCamera.AddComponent<Camera>().cullingMask = 2049;
		mainCamera.AddComponent<ObjectInspectionCamera>();
		Child(null, "GUI Camera").AddComponent<Camera>();
		Light light = Child(null, "Main Light").AddComponent<Light>();
		light.cullingMask = 2049;
		GameObject joystick = Child(null, "Joystick");
		joystick.AddComponent<Renderer>();
		joystick.AddComponent<SphereCollider>();
		joystick.AddComponent<Joystick>();
		// The wheel is a flat plate through the joystick's ball, filling the space inside the arrows; it moves with it.
		GameObject disc = Child(joystick, "Disc");
		disc.AddComponent<GUITexture>();
		disc.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0);
		Child(null, "Saved Views");
		GameObject gui = Child(null, "GUI");
		// GUI.transform.Find looks these children up by name in the touch branch below, so each
		// button name there must also appear in this list.
		foreach (string name in new[] { "views", "top_bar", "tools", "search", "screenshot", "quiz", "logo", "help", "draw", "definition", "bottom_bar" })
			Child(gui, name).AddComponent<GUITexture>();
		Child(null, "systemLoadBarBg").AddComponent<GUITexture>();
		GameObject fill = Child(null, "systemLoadBarFill");
		fill.AddComponent<GUITexture>();
		fill.AddComponent<systemLoadingBar>();
		Child(null, "systemLoadSpinner").AddComponent<GUITexture>();
		Child(null, "systemLoadText").AddComponent<GUIText>().enabled = false;
		Child(null, "debugText").AddComponent<GUIText>();
		GameObject fps = Child(null, "FPS");
		fps.AddComponent<GUIText>().enabled = false;

		GameObject body = Child(null, "Body");
		GameObject anatomy = Child(body, "Anatomy");
		Child(anatomy, "Animation");
		Child(anatomy, "PointCacheAnimations");
		body.AddComponent<AudioSource>();
		ReferenceManager refMan = Child(null, "RefMan").AddComponent<ReferenceManager>();
		Main_VB main = refMan.mainScriptReference = body.AddComponent<Main_VB>();
		main.secretShader = Shader.Find("SecretShader");
		main.revealSecretShader = Shader.Find("RevealSecretShader");
		main.transSecretShader = Shader.Find("TransSecretShader");
		refMan.xmlFunctionsReference = body.AddComponent<XMLFunctions>();
		refMan.selectionFunctionsReference = body.AddComponent<SelectionFunctions>();
		refMan.guiFunctionsReference = body.AddComponent<GUIFunctions>();
		refMan.visibilityFunctionsReference = body.AddComponent<VisibilityFunctions>();
		refMan.cameraFunctionsReference = body.AddComponent<CameraFunctions>();
		refMan.utilityFunctionsReference = body.AddComponent<UtilityFunctions>();
		refMan.labelFunctionsReference = body.AddComponent<LabelFunctions>();
		refMan.keyboardMouseFunctionsReference = body.AddComponent<KeyboardMouseFunctions>();
		refMan.timelineManagerFunctionsReference = body.AddComponent<TimelineManagerFunctions>();
		// The disabled FPS text is handed to the timeline manager, which owns it from here on.
		refMan.timelineManagerFunctionsReference.FPS = fps;
		body.AddComponent<CannedAnimationFunctions>();
		body.AddComponent<MovieImageAssetFunctions>();
		refMan.searchFunctionsReference = body.AddComponent<SearchFunctions>();
		body.AddComponent<LoadingFunctions>();
		refMan.mobileControlFunctionsReference = body.AddComponent<mobileControlFunctions>();
		body.AddComponent<orientationFunctions>();
		refMan.textureSwapManagerReference = body.AddComponent<TextureSwapManager>();
		refMan.telestraterManagerReference = body.AddComponent<TelestraterManager>();
		refMan.pinManagerReference = body.AddComponent<PinManager>();
		refMan.pinManagerReference.originSelectedMap = (Texture2D)Resources.Load("textures/pin_origin_selected");
		refMan.pinManagerReference.insertionSelectedMap = (Texture2D)Resources.Load("textures/pin_insertion_selected");
		refMan.quizManagerReference = body.AddComponent<QuizManager>();
		// The touch menu takes the device's view choice (_choseQV) before ViewLoader's Update would.
		if (touch) body.AddComponent<guiMenu>().vbSkin = (GUISkin)Resources.Load("vbSkin");
		refMan.viewLoaderReference = body.AddComponent<ViewLoader>();
		refMan.viewSaverReference = body.AddComponent<ViewSaver>();
		refMan.systemLoaderReference = body.AddComponent<SystemLoader>();
		refMan.actionAnimationManagerReference = body.AddComponent<ActionAnimationManager>();
		refMan.pronunciationManagerReference = body.AddComponent<PronunciationManager>();
		refMan.versionCheckerReference = body.AddComponent<VersionChecker>();
		refMan.externalAssetFunctionsReference = body.AddComponent<ExternalAssetFunctions>();
		// The camera script lives on "Main Camera", not on "Body", so it is fetched from there.
		refMan.objectInspectionScript = mainCamera.GetComponent<ObjectInspectionCamera>();
		// The touch menu draws in GUIController's place; the other scripts still read GUIController's state.
		refMan.guiControllerReference = body.AddComponent<GUIController>();
		refMan.guiControllerReference.standardSkin = (GUISkin)Resources.Load("StandardSkin");
		if (touch)
		{
			refMan.guiControllerReference.enabled = false;
			// Its bottom-bar buttons, left to right, where the Inspector would place them.
			string[] buttons = { "definition", "tools", "views", "draw", "screenshot", "quiz", "help", "search" };
			// Buttons sit 100 px apart from x 200, each 50 by 50 at y 4: "definition" is at 200
			// and "search", the eighth, at 900.
			for (int i = 0; i < buttons.Length; i++) gui.transform.Find(buttons[i]).guiTexture.pixelInset = new Rect(200 + i * 100, 4, 50, 50);
		}
		if (tools)
		{
			body.AddComponent<Alphabetizer>();
			body.AddComponent<VoiceoversXMLGenerator>().enableGenerateXML = true;
			body.AddComponent<AutomatedScreenshotFunctions>();
			refMan.quickviewMakerReference = body.AddComponent<ActionViewBuilder>();
		}
	}

	/// <summary>One line of host input; false on quit.</summary>
	public static bool Command(string line)
	{
		string[] w = Words(line);
		if (w.Length == 0) return true;
		// Rest is the words after the command joined by single spaces, so quotes are dropped and
		// runs of spaces collapse: click "Show  All" gives "Show All".
		string rest = w.Length > 1 ? string.Join(" ", w.Skip(1)) : "";
		switch (w[0])
		{
			case "quit": return false;
			case "step": Engine.Step(w.Length > 1 ? int.Parse(w[1]) : 1); break;
			case "click": GUIHost.Click(rest); Clicked(); break;
			case "clickat": GUIHost.ClickAt(new Vector2(F(w[1]), F(w[2]))); Clicked(); break;
			case "type": GUIHost.Type(rest); Frame(); break;
			case "key":
				// The key is held for exactly one frame and then released for one, so scripts that
				// poll GetKey, such as Main_VB for "p", see it down once.
				Input.SetKey(w[1], true); Frame();
				Input.SetKey(w[1], false); Frame();
				break;
			case "mouse": Input.SetMousePosition(new Vector3(F(w[1]), F(w[2]), 0)); Frame(); break;
			case "press": Input.SetMouseButton(0, true); Frame(); break;
			case "release": Input.SetMouseButton(0, false); Frame(); break;
			case "drag":
				// The drag takes three frames: press at the start point, move to the end point,
				// then release. With the default xSpeed of 0.5, "drag 100 0 200 0" turns the orbit
				// camera 50 degrees.
				Input.SetMousePosition(new Vector3(F(w[1]), F(w[2]), 0)); Input.SetMouseButton(0, true); Frame();
				Input.SetMousePosition(new Vector3(F(w[3]), F(w[4]), 0)); Frame();
				Input.SetMouseButton(0, false); Frame();
				break;
			case "touch":
				// The phase name is matched without regard to case, so "began" and "Began" both
				// work.
				TouchPhase phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), w[1], true);
				// The words after the phase are x y pairs and a lone trailing word is ignored:
				// "touch moved 10 20 30 40" has 6 words, giving (6-2)/2 = 2 touches with fingerIds
				// 0 and 1.
				Touch[] touches = new Touch[(w.Length - 2) / 2];
				for (int i = 0; i < touches.Length; i++)
					touches[i] = new Touch { fingerId = i, phase = phase, position = new Vector2(F(w[2 + 2 * i]), F(w[3 + 2 * i])) };
				Input.SetTouches(touches); Frame();
				// The touches are cleared after one frame, so the next frame sees touchCount 0.
				Input.SetTouches(new Touch[0]);
				break;
			case "send":
				GameObject target = GameObject.Find(w[1]);
				if (target == null) Engine.Print("no object: " + w[1]);
				else target.SendMessage(w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
				Frame();
				break;
			case "pref":
				int number;
				// A value that parses as an integer is stored as an int pref. Otherwise the string
				// is rest minus the key and one space: "pref name Jo Smith" stores "Jo Smith".
				if (int.TryParse(w[2], out number)) PlayerPrefs.SetInt(w[1], number); else PlayerPrefs.SetString(w[1], rest.Substring(w[1].Length + 1));
				Frame();
				break;
			case "screen": Engine.Print(ScreenText()); break;
			default: Engine.Print("unknown command: " + w[0]); break;
		}
		return true;
	}

	static void Frame() { Engine.Step(1); }

	static void Clicked()
	{
		// At least one frame runs, and stepping goes on while GUIHost still has the click queued.
		// Only then is its message printed, and one more frame lets the click's effects settle.
		do Frame(); while (GUIHost.ClickPending);
		Engine.Print(GUIHost.LastClickMessage);
		Frame();
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same whatever the host's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	// Words split on spaces; "double quotes" keep a name with spaces together.
	static string[] Words(string line)
	{
		// Group 1 captures the inside of a quoted run without its quotes, and group 2 any other
		// run of non-space characters. A pair of empty quotes yields an empty word.
		return System.Text.RegularExpressions.Regex.Matches(line.Trim(), "\"([^\"]*)\"|(\\S+)")
			.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
	}

	/// <summary>The controls the last OnGUI pass drew, then the GUITexts shown.</summary>
	public static string ScreenText()
	{
		// Only enabled GUITexts on active objects with non-empty text are listed, each on its own
		// line as Text "...".
		string texts = string.Concat(UnityEngine.Object.FindObjectsOfType(typeof(GUIText)).Cast<GUIText>()
			.Where(t => t.enabled && t.gameObject.active && t.text != "").Select(t => "\nText \"" + t.text + "\""));
		// Each text entry already starts with a newline, so it follows the control lines without
		// an extra separator.
		return string.Join("\n", GUIHost.Describe()) + texts;
	}
}
