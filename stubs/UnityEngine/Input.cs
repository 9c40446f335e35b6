// Stand-in for Unity's engine (outside code, not part of this project): Screen and Input for a headless
// run. Nothing is read from a device; the host sets the screen size and feeds mouse, keys and touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static bool fullScreen;
		public static bool showCursor = true;
		public static ScreenOrientation orientation = ScreenOrientation.Landscape;
		// The desktop the player window sits on; the host may change it.
		public static Resolution currentResolution = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		// Live state set by the host, and the edges seen between the last two NextFrame calls.
		static Vector3 mouse;
		static readonly bool[] held = new bool[3], pressed = new bool[3], released = new bool[3];
		static readonly bool[] frameDown = new bool[3], frameUp = new bool[3];
		static readonly HashSet<string> keys = new HashSet<string>(), keysPressed = new HashSet<string>(), keysDown = new HashSet<string>();
		static Touch[] current = new Touch[0];

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return frameDown[button]; }
		public static bool GetMouseButtonUp(int button) { return frameUp[button]; }
		public static bool GetKey(string name) { return keys.Contains(name); }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index) { return current[index]; }

		// Host side. Mouse position is in screen pixels with Unity's bottom-left origin.
		public static void SetMousePosition(Vector3 position) { mouse = position; }
		public static void SetMouseButton(int button, bool down)
		{
			if (down && !held[button]) pressed[button] = true;
			if (!down && held[button]) released[button] = true;
			held[button] = down;
		}
		public static void SetKey(string name, bool down)
		{
			if (down && !keys.Contains(name)) keysPressed.Add(name);
			if (down) keys.Add(name); else keys.Remove(name);
		}
		// As on a touch device, a moved finger's deltaPosition is measured from where it was last set,
		// and the first finger drives the mouse: its position, and button 0 from Began to Ended.
		static readonly Dictionary<int, Vector2> lastTouch = new Dictionary<int, Vector2>();
		public static void SetTouches(Touch[] list)
		{
			current = list == null ? new Touch[0] : (Touch[])list.Clone();
			for (int i = 0; i < current.Length; i++)
			{
				if (current[i].phase == TouchPhase.Moved && current[i].deltaPosition == Vector2.zero && lastTouch.ContainsKey(current[i].fingerId))
					current[i].deltaPosition = current[i].position - lastTouch[current[i].fingerId];
				lastTouch[current[i].fingerId] = current[i].position;
			}
			if (current.Length == 0) return;
			mouse = current[0].position;
			if (current[0].phase == TouchPhase.Began) SetMouseButton(0, true);
			if (current[0].phase == TouchPhase.Ended || current[0].phase == TouchPhase.Canceled) SetMouseButton(0, false);
		}

		internal static void Reset()
		{
			mouse = Vector3.zero;
			for (int i = 0; i < 3; i++) held[i] = pressed[i] = released[i] = frameDown[i] = frameUp[i] = false;
			keys.Clear(); keysPressed.Clear(); keysDown.Clear(); lastTouch.Clear();
			current = new Touch[0];
		}

		// The engine calls this at the start of each frame: presses and releases made since the last
		// call are what GetMouseButtonDown/Up and GetKeyDown report during this frame.
		public static void NextFrame()
		{
			for (int i = 0; i < 3; i++) { frameDown[i] = pressed[i]; frameUp[i] = released[i]; pressed[i] = released[i] = false; }
			keysDown.Clear();
			keysDown.UnionWith(keysPressed);
			keysPressed.Clear();
		}
	}
}
