using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as its users do and drives it with host input.</summary>
static class Viewer
{
	public static void Start(params string[] options)
	{
		PlayerPrefs.FilePath = Path.GetTempFileName();
		Restart(options);
	}

	/// <summary>Starts the program again on the prefs the last run saved.</summary>
	public static void Restart(params string[] options)
	{
		Engine.Output = null;
		Engine.Reset();
		Program.Start(options);
	}

	/// <summary>Runs host commands and returns what the program printed meanwhile.</summary>
	public static string Do(params string[] commands)
	{
		int from = Engine.Lines.Count;
		foreach (string c in commands) Program.Command(c);
		return string.Join("\n", Engine.Lines.Skip(from));
	}

	public static string Screen() { return Program.ScreenText(); }

	/// <summary>Where the main camera shows the named object, in screen pixels from the bottom left.</summary>
	public static Vector3 At(string name)
	{
		return GameObject.Find("Main Camera").camera.WorldToScreenPoint(GameObject.Find(name).transform.position);
	}
}
