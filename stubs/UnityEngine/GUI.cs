// Stand-in for Unity's engine (outside code, not part of this project): immediate-mode GUI for a headless
// run. Nothing is drawn; each OnGUI pass records the controls it would draw (kind, absolute rect, text,
// style name), and GUIHost lets the host click, type and read the recorded screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) : this(text) { this.image = image; }
		public GUIContent(string text, string tooltip) : this(text) { this.tooltip = tooltip ?? ""; }
	}

	public class GUIStyle
	{
		// Text metrics of the stand-in: every character is 8 px wide and a line is 20 px high.
		public const float CharWidth = 8, LineHeight = 20;
		public string name = "";
		public GUIStyle() { }
		/// <summary>
		/// Only the name is copied, while Unity's copy constructor copies all the other settings of
		/// the style as well.
		/// </summary>
		public GUIStyle(GUIStyle other) { name = other.name; }
		static readonly GUIStyle noneStyle = new GUIStyle { name = "none" };
		public static GUIStyle none { get { return noneStyle; } }
		// As in Unity: a style name is looked up in the current GUI.skin.
		public static implicit operator GUIStyle(string styleName) { return GUI.skin.GetStyle(styleName); }

		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			Vector2 size = new Vector2(longest * CharWidth, lines.Length * LineHeight);
			if (content.image == null) return size;
			if (content.text == "") return new Vector2(content.image.width, content.image.height);
			return new Vector2(content.image.width + size.x, Math.Max(content.image.height, size.y));
		}

		// Height of the text word-wrapped to the width.
		public float CalcHeight(GUIContent content, float width)
		{
			int perLine = Math.Max(1, (int)(width / CharWidth)), lines = 0;
			foreach (string para in (content.text ?? "").Split('\n'))
			{
				int used = 0;
				lines++;
				foreach (string word in para.Split(' '))
				{
					int len = word.Length;
					if (used > 0 && used + 1 + len > perLine) { lines++; used = 0; }
					used += (used > 0 ? 1 : 0) + len;
					while (used > perLine) { lines++; used -= perLine; }
				}
			}
			float h = lines * LineHeight;
			return content.image != null ? Math.Max(h, content.image.height) : h;
		}
	}

	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		// Style names are matched without case, as Unity does; an unknown name makes a new style.
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			// Unity instead logs a warning for a name the skin lacks and returns the skin's error
			// style.
			if (!styles.TryGetValue(styleName ?? "", out s)) styles[styleName ?? ""] = s = new GUIStyle { name = styleName ?? "" };
			return s;
		}

		// A ".guiskin" resource: each non-empty line names a custom style.
		public static GUISkin FromText(string name, string text)
		{
			GUISkin skin = new GUISkin();
			skin.name = name;
			foreach (string line in (text ?? "").Split('\n'))
				if (line.Trim() != "") skin.GetStyle(line.Trim());
			return skin;
		}
	}

	public sealed class GUILayoutOption
	{
		internal readonly string kind;
		internal readonly float value;
		internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		internal static readonly GUISkin builtinSkin = GUISkin.FromText("builtin", "box\nbutton\nlabel\ntextfield\ntextarea\nwindow\nhorizontalslider\nhorizontalsliderthumb");
		static GUISkin current;
		public static GUISkin skin { get { return current ?? builtinSkin; } set { current = value; } }
		public static bool enabled = true;
		/// <summary>
		/// Nothing here reads this value, so no control is tinted, while in Unity it tints the
		/// controls drawn after it is set.
		/// </summary>
		public static Color color = Color.white;

		static GUIContent C(string t) { return new GUIContent(t); }
		static GUIContent C(Texture t) { return new GUIContent(t); }

		public static void Box(Rect r, string text) { GUIHost.Add("Box", r, C(text), "box"); }
		public static void Box(Rect r, Texture image) { GUIHost.Add("Box", r, C(image), "box"); }
		public static void Box(Rect r, GUIContent c) { GUIHost.Add("Box", r, c, "box"); }
		public static void Box(Rect r, string text, GUIStyle s) { GUIHost.Add("Box", r, C(text), s); }
		public static void Box(Rect r, Texture image, GUIStyle s) { GUIHost.Add("Box", r, C(image), s); }
		public static void Box(Rect r, GUIContent c, GUIStyle s) { GUIHost.Add("Box", r, c, s); }

		public static void Label(Rect r, string text) { GUIHost.Add("Label", r, C(text), "label"); }
		public static void Label(Rect r, Texture image) { GUIHost.Add("Label", r, C(image), "label"); }
		public static void Label(Rect r, GUIContent c) { GUIHost.Add("Label", r, c, "label"); }
		public static void Label(Rect r, string text, GUIStyle s) { GUIHost.Add("Label", r, C(text), s); }
		public static void Label(Rect r, Texture image, GUIStyle s) { GUIHost.Add("Label", r, C(image), s); }
		public static void Label(Rect r, GUIContent c, GUIStyle s) { GUIHost.Add("Label", r, c, s); }

		public static bool Button(Rect r, string text) { return GUIHost.Press("Button", r, C(text), "button"); }
		public static bool Button(Rect r, Texture image) { return GUIHost.Press("Button", r, C(image), "button"); }
		public static bool Button(Rect r, GUIContent c) { return GUIHost.Press("Button", r, c, "button"); }
		public static bool Button(Rect r, string text, GUIStyle s) { return GUIHost.Press("Button", r, C(text), s); }
		public static bool Button(Rect r, Texture image, GUIStyle s) { return GUIHost.Press("Button", r, C(image), s); }
		public static bool Button(Rect r, GUIContent c, GUIStyle s) { return GUIHost.Press("Button", r, c, s); }

		public static bool RepeatButton(Rect r, string text) { return GUIHost.Press("RepeatButton", r, C(text), "button"); }
		public static bool RepeatButton(Rect r, Texture image) { return GUIHost.Press("RepeatButton", r, C(image), "button"); }
		public static bool RepeatButton(Rect r, GUIContent c) { return GUIHost.Press("RepeatButton", r, c, "button"); }
		public static bool RepeatButton(Rect r, string text, GUIStyle s) { return GUIHost.Press("RepeatButton", r, C(text), s); }
		public static bool RepeatButton(Rect r, Texture image, GUIStyle s) { return GUIHost.Press("RepeatButton", r, C(image), s); }
		public static bool RepeatButton(Rect r, GUIContent c, GUIStyle s) { return GUIHost.Press("RepeatButton", r, c, s); }

		public static string TextField(Rect r, string text) { return GUIHost.Text("TextField", r, text, "textfield"); }
		public static string TextField(Rect r, string text, GUIStyle s) { return GUIHost.Text("TextField", r, text, s); }
		public static string TextArea(Rect r, string text) { return GUIHost.Text("TextArea", r, text, "textarea"); }
		public static string TextArea(Rect r, string text, GUIStyle s) { return GUIHost.Text("TextArea", r, text, s); }

		public static float HorizontalSlider(Rect r, float value, float leftValue, float rightValue)
		{
			return GUIHost.Slider(r, value, leftValue, rightValue);
		}

		/// <summary>
		/// Later controls are only shifted by the group's position, while Unity also clips them to
		/// the group's rect.
		/// </summary>
		public static void BeginGroup(Rect r) { GUIHost.PushOffset(GUIHost.Abs(r)); }
		public static void EndGroup() { GUIHost.PopOffset(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Rect a = GUIHost.Abs(position);
			GUIHost.Add("ScrollView", position, C(""), "scrollview");
			GUIHost.PushOffset(new Rect(a.x - scrollPosition.x - viewRect.x, a.y - scrollPosition.y - viewRect.y, viewRect.width, viewRect.height));
			// The position comes back as passed in because nothing here scrolls, while in Unity
			// the returned value carries the user's scrolling.
			return scrollPosition;
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			// Both always-show flags are ignored, while Unity uses them to keep the scrollbars
			// visible.
			return BeginScrollView(position, scrollPosition, viewRect);
		}
		public static void EndScrollView() { GUIHost.PopOffset(); }

		// As in Unity, the window function runs after the OnGUI code that placed the window, so what it
		// assigns to the caller's fields is kept; the rect passed in is returned.
		public static Rect Window(int id, Rect r, WindowFunction func, string title) { return GUIHost.Window(id, r, func, C(title), "window", false); }
		public static Rect Window(int id, Rect r, WindowFunction func, string title, GUIStyle s) { return GUIHost.Window(id, r, func, C(title), s, false); }
		public static Rect Window(int id, Rect r, WindowFunction func, GUIContent c) { return GUIHost.Window(id, r, func, c, "window", false); }
		public static Rect Window(int id, Rect r, WindowFunction func, GUIContent c, GUIStyle s) { return GUIHost.Window(id, r, func, c, s, false); }
	}

	// Layout in a simple flow: controls go top-down in a vertical group and left-right in a horizontal
	// one, starting at the top-left of the current group or window; no margins.
	public static class GUILayout
	{
		public static GUILayoutOption Width(float w) { return new GUILayoutOption("Width", w); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption("Height", h); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption("MinWidth", w); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption("MaxWidth", w); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption("MinHeight", h); }
		/// <summary>
		/// Place never reads this option, so it changes no width, unlike in Unity.
		/// </summary>
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand ? 1 : 0); }

		static GUIContent C(string t) { return new GUIContent(t); }
		static GUIContent C(Texture t) { return new GUIContent(t); }

		public static void Box(string text, params GUILayoutOption[] o) { Box(C(text), "box", o); }
		public static void Box(Texture image, params GUILayoutOption[] o) { Box(C(image), "box", o); }
		public static void Box(GUIContent c, params GUILayoutOption[] o) { Box(c, "box", o); }
		public static void Box(string text, GUIStyle s, params GUILayoutOption[] o) { Box(C(text), s, o); }
		public static void Box(Texture image, GUIStyle s, params GUILayoutOption[] o) { Box(C(image), s, o); }
		public static void Box(GUIContent c, GUIStyle s, params GUILayoutOption[] o) { GUIHost.Add("Box", GUIHost.Place(c, s, o), c, s); }

		public static void Label(string text, params GUILayoutOption[] o) { Label(C(text), "label", o); }
		public static void Label(Texture image, params GUILayoutOption[] o) { Label(C(image), "label", o); }
		public static void Label(GUIContent c, params GUILayoutOption[] o) { Label(c, "label", o); }
		public static void Label(string text, GUIStyle s, params GUILayoutOption[] o) { Label(C(text), s, o); }
		public static void Label(Texture image, GUIStyle s, params GUILayoutOption[] o) { Label(C(image), s, o); }
		public static void Label(GUIContent c, GUIStyle s, params GUILayoutOption[] o) { GUIHost.Add("Label", GUIHost.Place(c, s, o), c, s); }

		public static bool Button(string text, params GUILayoutOption[] o) { return Button(C(text), "button", o); }
		public static bool Button(Texture image, params GUILayoutOption[] o) { return Button(C(image), "button", o); }
		public static bool Button(GUIContent c, params GUILayoutOption[] o) { return Button(c, "button", o); }
		public static bool Button(string text, GUIStyle s, params GUILayoutOption[] o) { return Button(C(text), s, o); }
		public static bool Button(Texture image, GUIStyle s, params GUILayoutOption[] o) { return Button(C(image), s, o); }
		public static bool Button(GUIContent c, GUIStyle s, params GUILayoutOption[] o) { return GUIHost.Press("Button", GUIHost.Place(c, s, o), c, s); }

		public static void Space(float pixels) { GUIHost.Space(pixels); }
		/// <summary>
		/// The options are ignored here, while in Unity they size the group; BeginVertical ignores
		/// its options the same way.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] o) { GUIHost.BeginFlow(true); }
		public static void EndHorizontal() { GUIHost.EndFlow(); }
		public static void BeginVertical(params GUILayoutOption[] o) { GUIHost.BeginFlow(false); }
		public static void EndVertical() { GUIHost.EndFlow(); }

		/// <summary>
		/// The options are ignored and the rect comes back as passed in, while Unity sizes a layout
		/// window to fit its laid-out contents.
		/// </summary>
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, string title, params GUILayoutOption[] o) { return GUIHost.Window(id, r, func, C(title), "window", true); }
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, string title, GUIStyle s, params GUILayoutOption[] o) { return GUIHost.Window(id, r, func, C(title), s, true); }
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, GUIContent c, GUIStyle s, params GUILayoutOption[] o) { return GUIHost.Window(id, r, func, c, s, true); }
	}

	// One control drawn in a pass. rect is absolute, in GUI coordinates (top-left origin).
	public class GUIControl
	{
		public string kind, text, style, tooltip, image;
		public Rect rect;
		public bool enabled;
		public int window = -1;

		public override string ToString()
		{
			var sb = new StringBuilder(kind).Append(" \"").Append(text.Replace("\n", "\\n")).Append("\" [").Append(style).Append("] (")
				.Append(N(rect.x)).Append(',').Append(N(rect.y)).Append(',').Append(N(rect.width)).Append(',').Append(N(rect.height)).Append(')');
			if (!string.IsNullOrEmpty(tooltip)) sb.Append(" tip \"").Append(tooltip).Append('"');
			if (!string.IsNullOrEmpty(image)) sb.Append(" img ").Append(image);
			if (window >= 0) sb.Append(" win ").Append(window);
			if (!enabled) sb.Append(" disabled");
			return sb.ToString();
		}
		static string N(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
		internal string Key { get { return kind + "|" + style + "|" + rect; } }
	}

	// Host side of the GUI: the engine calls BeginPass before a frame's OnGUI calls and EndPass after
	// them; the host clicks, types and reads the controls the last pass recorded.
	public static class GUIHost
	{
		const int PassesToWait = 3;
		class Flow { public bool horizontal; public float x, y, w, h; }
		class Win { public int id; public Rect rect; public GUI.WindowFunction func; public GUIContent title; public GUIStyle style; public GUISkin skin; public bool enabled; }
		class Pending { public string query; public bool atPoint; public Vector2 point; public int level; public string target; public int passes; }

		static List<GUIControl> building = new List<GUIControl>();
		static List<GUIControl> last = new List<GUIControl>();
		static readonly List<Rect> offsets = new List<Rect>();
		static readonly List<Flow> flows = new List<Flow>();
		static readonly List<Win> windows = new List<Win>();
		static int windowId = -1;
		static Pending click;
		static string typed, focus;
		static bool focusSeen;
		static int typedPasses;

		internal static void Reset()
		{
			click = null; typed = focus = null;
			last = new List<GUIControl>();
		}

		public static List<GUIControl> Controls { get { return last; } }
		public static bool ClickPending { get { return click != null; } }
		public static bool LastClickFound { get; private set; }
		public static string LastClickMessage { get; private set; }

		public static void BeginPass()
		{
			building = new List<GUIControl>();
			windows.Clear();
			BeginOnGUI();
		}

		// Resets what Unity resets for each script's OnGUI; BeginPass does it once, the engine may also
		// call it before each script's OnGUI.
		public static void BeginOnGUI()
		{
			GUI.skin = null;
			GUI.enabled = true;
			windowId = -1;
			offsets.Clear();
			ResetFlow();
		}

		// Runs the windows placed so far (EndPass does it too).
		public static void EndOnGUI()
		{
			for (int i = 0; i < windows.Count; i++)
			{
				Win w = windows[i];
				GUI.skin = w.skin;
				GUI.enabled = w.enabled;
				offsets.Clear();
				windowId = w.id;
				Add("Window", w.rect, w.title, w.style);
				offsets.Add(w.rect);
				ResetFlow();
				w.func(w.id);
			}
			windows.Clear();
			BeginOnGUI();
		}

		public static void EndPass()
		{
			EndOnGUI();
			last = building;
			if (click != null && ++click.passes >= PassesToWait)
			{
				LastClickFound = false;
				LastClickMessage = "no control matched " + (click.atPoint ? "point " + click.point : "\"" + click.query + "\"");
				click = null;
			}
			if (!focusSeen) focus = null;
			focusSeen = false;
			if (typed != null && ++typedPasses >= PassesToWait) typed = null;
		}

		// Clicks the first clickable control (Button, RepeatButton, TextField, TextArea) of the next passes
		// whose text equals textOrStyle (exact, else ignoring case), else whose style name, else tooltip or
		// image name matches. The best kind of match on the last recorded screen decides.
		public static void Click(string textOrStyle)
		{
			int level = 3;
			foreach (GUIControl c in last) if (Clickable(c, false)) level = Math.Min(level, Level(c, textOrStyle));
			click = new Pending { query = textOrStyle, level = level };
		}

		// Clicks at a point in GUI coordinates (top-left origin). A window lies on top and takes every
		// click inside it; else the first control drawn under the point takes it. A slider takes the
		// value under the point.
		public static void ClickAt(Vector2 guiPoint)
		{
			int win = -1;
			GUIControl hit = null;
			foreach (GUIControl c in last) if (c.kind == "Window" && c.rect.Contains(guiPoint)) win = c.window;
			foreach (GUIControl c in last)
				if (hit == null && Clickable(c, true) && c.window == win && c.rect.Contains(guiPoint)) hit = c;
			click = new Pending { atPoint = true, point = guiPoint, target = hit != null ? hit.Key : last.Count > 0 ? "" : null };
		}

		// Sets the text of the text field clicked last, or if none, of the first one drawn next.
		public static void Type(string text) { typed = text; typedPasses = 0; }

		public static string[] Describe()
		{
			string[] lines = new string[last.Count];
			for (int i = 0; i < lines.Length; i++) lines[i] = last[i].ToString();
			return lines;
		}

		// ---- used by GUI and GUILayout ----

		internal static Rect Abs(Rect r)
		{
			if (offsets.Count == 0) return r;
			Rect o = offsets[offsets.Count - 1];
			return new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
		}
		internal static void PushOffset(Rect absolute) { offsets.Add(absolute); }
		internal static void PopOffset() { if (offsets.Count > 0) offsets.RemoveAt(offsets.Count - 1); }

		internal static GUIControl Add(string kind, Rect r, GUIContent c, GUIStyle s)
		{
			GUIControl ctl = new GUIControl
			{
				kind = kind, rect = Abs(r), text = c == null ? "" : c.text ?? "", style = s == null ? "" : s.name,
				tooltip = c == null ? "" : c.tooltip, image = c == null || c.image == null ? "" : c.image.name,
				enabled = GUI.enabled, window = windowId
			};
			building.Add(ctl);
			return ctl;
		}

		internal static bool Press(string kind, Rect r, GUIContent c, GUIStyle s) { return Hit(Add(kind, r, c, s)); }

		internal static string Text(string kind, Rect r, string text, GUIStyle s)
		{
			GUIControl ctl = Add(kind, r, new GUIContent(text), s);
			if (Hit(ctl)) focus = ctl.Key;
			if (typed != null && ctl.enabled && (focus == null || focus == ctl.Key))
			{
				focus = ctl.Key;
				ctl.text = text = typed;
				typed = null;
			}
			if (focus == ctl.Key) focusSeen = true;
			return text;
		}

		internal static float Slider(Rect r, float value, float left, float right)
		{
			GUIControl ctl = Add("HorizontalSlider", r, new GUIContent(value.ToString("0.###", CultureInfo.InvariantCulture)), "horizontalslider");
			Pending p = click;
			if (Hit(ctl)) value = left + (right - left) * Mathf.Clamp01((p.point.x - ctl.rect.x) / Math.Max(1f, ctl.rect.width));
			ctl.text = value.ToString("0.###", CultureInfo.InvariantCulture);
			return value;
		}

		internal static Rect Window(int id, Rect r, GUI.WindowFunction func, GUIContent title, GUIStyle s, bool layout)
		{
			windows.Add(new Win { id = id, rect = r, func = func, title = title, style = s, skin = GUI.skin, enabled = GUI.enabled });
			return r;
		}

		static bool Clickable(GUIControl c, bool atPoint)
		{
			return c.kind == "Button" || c.kind == "RepeatButton" || c.kind == "TextField" || c.kind == "TextArea" || (atPoint && c.kind == "HorizontalSlider");
		}

		static int Level(GUIControl c, string q)
		{
			if (c.text == q) return 0;
			if (string.Equals(c.text, q, StringComparison.OrdinalIgnoreCase)) return 1;
			if (string.Equals(c.style, q, StringComparison.OrdinalIgnoreCase)) return 2;
			if (string.Equals(c.tooltip, q, StringComparison.OrdinalIgnoreCase) || string.Equals(c.image, q, StringComparison.OrdinalIgnoreCase)) return 3;
			return 99;
		}

		// Whether the pending click lands on this control; a click is used up by the first control it lands on.
		static bool Hit(GUIControl c)
		{
			if (click == null || !Clickable(c, click.atPoint)) return false;
			bool match = click.atPoint ? c.rect.Contains(click.point) && (click.target == null || click.target == c.Key) : Level(c, click.query) <= click.level;
			if (!match) return false;
			click = null;
			LastClickFound = c.enabled;
			LastClickMessage = (c.enabled ? "clicked " : "disabled: ") + c;
			return c.enabled;
		}

		static void ResetFlow()
		{
			flows.Clear();
			flows.Add(new Flow());
		}

		internal static Rect Place(GUIContent c, GUIStyle s, GUILayoutOption[] options)
		{
			Vector2 size = s.CalcSize(c);
			float? w = null, h = null, minW = null, maxW = null, minH = null;
			foreach (GUILayoutOption o in options)
			{
				if (o.kind == "Width") w = o.value;
				else if (o.kind == "Height") h = o.value;
				else if (o.kind == "MinWidth") minW = o.value;
				else if (o.kind == "MaxWidth") maxW = o.value;
				else if (o.kind == "MinHeight") minH = o.value;
			}
			float width = w ?? Math.Min(Math.Max(size.x, minW ?? 0), maxW ?? float.MaxValue);
			float height = h ?? Math.Max(w != null ? s.CalcHeight(c, width) : size.y, minH ?? 0);
			return Advance(width, height);
		}

		static Rect Advance(float w, float h)
		{
			Flow f = flows[flows.Count - 1];
			Rect r;
			if (f.horizontal) { r = new Rect(f.x + f.w, f.y, w, h); f.w += w; f.h = Math.Max(f.h, h); }
			else { r = new Rect(f.x, f.y + f.h, w, h); f.h += h; f.w = Math.Max(f.w, w); }
			return r;
		}

		internal static void Space(float pixels)
		{
			Flow f = flows[flows.Count - 1];
			if (f.horizontal) f.w += pixels; else f.h += pixels;
		}

		internal static void BeginFlow(bool horizontal)
		{
			Flow p = flows[flows.Count - 1];
			flows.Add(new Flow { horizontal = horizontal, x = p.horizontal ? p.x + p.w : p.x, y = p.horizontal ? p.y : p.y + p.h });
		}

		internal static void EndFlow()
		{
			if (flows.Count < 2) return;
			Flow f = flows[flows.Count - 1];
			flows.RemoveAt(flows.Count - 1);
			Advance(f.w, f.h);
		}
	}
}
