// Stand-in for Unity's engine (outside code): the headless player loop, levels, resources, prefs and the host side.
// Frames advance a fixed step; levels load additively; the hosting page is replaced by printed lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Component> toAwake = new List<Component>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static bool building;
		public static List<string> LevelNames = new List<string>();
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		// Every line the program prints (log lines and page calls), for the host to read back.
		public static List<string> Lines = new List<string>();
		public static Action<string> Output = Console.WriteLine;

		public static void Print(string line)
		{
			Lines.Add(line);
			if (Output != null) Output(line);
		}

		/// <summary>Registers a level: a builder (code) or, when build is null, the data file Resources/levels/name.</summary>
		public static void AddLevel(string name, Action build)
		{
			LevelNames.Add(name);
			if (build != null) builders[name] = build;
		}

		/// <summary>Empties the scene and the clock, as for a new run of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) go.DestroyTree();
			objects.Clear(); toAwake.Clear(); started.Clear(); coroutines.Clear();
			LevelNames.Clear(); builders.Clear(); Lines.Clear();
			Time.time = 0;
			PlayerPrefs.Load();
			Input.Reset();
			GUIHost.Reset();
		}

		internal static void Added(Component c)
		{
			if (building) toAwake.Add(c);
			else Awake(c);
		}
		static void Awake(Component c)
		{
			if (c is MonoBehaviour && !c.destroyed) Call(c, "Awake", null);
		}

		/// <summary>Builds objects as a level load does: every Awake runs once the whole level stands.</summary>
		public static void Build(Action build)
		{
			bool outer = !building;
			building = true;
			try { build(); }
			finally { if (outer) building = false; }
			if (!outer) return;
			List<Component> pending = toAwake.ToList();
			toAwake.Clear();
			foreach (Component c in pending) Awake(c);
		}

		public static void LoadLevel(int index, bool additive)
		{
			if (!additive)
				foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) go.DestroyTree();
			string name = LevelNames[index];
			Build(() => {
				if (builders.ContainsKey(name)) builders[name]();
				else LoadTree(Resources.Text("levels/" + name), null);
			});
			foreach (MonoBehaviour m in Behaviours()) Call(m, "OnLevelWasLoaded", index);
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.ToList().Where(go => go.active).SelectMany(go => go.components.ToList())
				.OfType<MonoBehaviour>().Where(m => m.enabled && !m.destroyed);
		}

		// A script added during a frame waits for its Start, at the next frame, before its updates.
		static IEnumerable<MonoBehaviour> Started() { return Behaviours().Where(started.Contains); }

		/// <summary>Runs frames: FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines.</summary>
		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++) Frame();
		}
		static void Frame()
		{
			Input.NextFrame();
			foreach (MonoBehaviour m in Behaviours())
				if (!started.Contains(m))
				{
					started.Add(m);
					object r = CallResult(m, "Start", null);
					if (r is IEnumerator) Start(m, (IEnumerator)r);
				}
			foreach (MonoBehaviour m in Started()) Call(m, "FixedUpdate", null);
			foreach (MonoBehaviour m in Started()) Call(m, "Update", null);
			RunCoroutines(false);
			foreach (MonoBehaviour m in Started()) Call(m, "LateUpdate", null);
			foreach (Animation a in objects.ToList().SelectMany(go => go.components).OfType<Animation>().ToList()) a.Advance(Time.deltaTime);
			GUIHost.BeginPass();
			foreach (MonoBehaviour m in Started())
			{
				GUIHost.BeginOnGUI();
				Call(m, "OnGUI", null);
				GUIHost.EndOnGUI();
			}
			GUIHost.EndPass();
			RunCoroutines(true);
			Time.time += Time.deltaTime;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static bool Waiting(object w, bool endOfFrame)
		{
			if (w is WaitForEndOfFrame) return !endOfFrame;
			if (endOfFrame) return true;
			if (w is WaitForSeconds) return Time.time < ((WaitForSeconds)w).until;
			if (w is Coroutine) return !((Coroutine)w).done;
			if (w is WWW) return !((WWW)w).isDone;
			if (w is AsyncOperation) return !((AsyncOperation)w).isDone;
			return false;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || Waiting(c.waitingOn, endOfFrame)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.active) { c.done = true; coroutines.Remove(c); continue; }
				Advance(c);
			}
		}
		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (more) c.waitingOn = c.routine.Current;
			else { c.done = true; coroutines.Remove(c); }
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				methods[key] = m;
			}
			return m;
		}
		/// <summary>Calls a script's method by name, as Unity's messages do; false when it has none.</summary>
		internal static bool Call(Component target, string name, object value)
		{
			if (Method(target.GetType(), name) == null) return false;
			object r = CallResult(target, name, value);
			if (r is IEnumerator && target is MonoBehaviour && name != "Start") Start((MonoBehaviour)target, (IEnumerator)r);
			return true;
		}
		static object CallResult(Component target, string name, object value)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return null;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object arg = ps.Length == 0 ? null : Convert(value, ps[0].ParameterType);
				return m.Invoke(target, ps.Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}
		static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (type == typeof(string)) return value.ToString();
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}
		// A script's exception is logged and the frame goes on, as in Unity.
		static void Report(Exception e)
		{
			Print("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
		}

		/// <summary>Reads a scene tree (prefab or level) from its XML form.</summary>
		internal static GameObject LoadTree(string xml, Transform parent)
		{
			if (xml == null) return null;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			GameObject first = null;
			XmlElement root = doc.DocumentElement;
			IEnumerable<XmlElement> tops = root.Name == "object" ? new[] { root } : root.ChildNodes.OfType<XmlElement>();
			foreach (XmlElement e in tops)
			{
				GameObject go = Read(e, parent);
				if (first == null) first = go;
			}
			return first;
		}
		static GameObject Read(XmlElement e, Transform parent)
		{
			GameObject go = new GameObject(e.GetAttribute("name"));
			if (e.HasAttribute("tag")) go.tag = e.GetAttribute("tag");
			if (e.HasAttribute("layer")) go.layer = int.Parse(e.GetAttribute("layer"));
			if (e.GetAttribute("active") == "false") go.active = false;
			if (e.HasAttribute("position")) go.transform.position = Vec(e.GetAttribute("position"));
			if (e.HasAttribute("scale")) go.transform.localScale = Vec(e.GetAttribute("scale"));
			if (parent != null) go.transform.parent = parent;
			if (e.HasAttribute("materials"))
			{
				Renderer r = go.AddComponent<Renderer>();
				r.sharedMaterials = e.GetAttribute("materials").Split(',').Select(n => new Material(Shader.Find("Diffuse")) { name = n.Trim() }).ToArray();
			}
			if (e.HasAttribute("animation"))
			{
				Animation a = go.AddComponent<Animation>();
				foreach (string clip in e.GetAttribute("animation").Split(','))
				{
					string[] p = clip.Split(':');
					a.AddClip(new AnimationClip { name = p[0], length = float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) }, p[0]);
				}
			}
			foreach (XmlElement child in e.ChildNodes.OfType<XmlElement>()) Read(child, go.transform);
			return go;
		}
		static Vector3 Vec(string s)
		{
			float[] f = s.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(f[0], f[1], f[2]);
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Log(message); }
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, IPhonePlayer, Android, LinuxPlayer, OSXEditor, WindowsEditor }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public class AsyncOperation : YieldInstruction
	{
		internal int framesLeft;
		public bool isDone { get { return Loaded(); } }
		internal Func<bool> Loaded;
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		// Frames a streamed level takes to load, so the loading screen is seen.
		public static int AsyncLoadFrames = 50;

		public static void ExternalCall(string functionName, params object[] args)
		{
			Engine.Print("page call: " + functionName + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
		}
		public static void ExternalEval(string script) { Engine.Print("page eval: " + script); }
		public static void OpenURL(string url) { Engine.Print("open url: " + url); }
		public static void CaptureScreenshot(string filename)
		{
			try { File.WriteAllBytes(filename, Texture2D.BlankPng); Engine.Print("screenshot: " + filename); }
			catch (IOException e) { Debug.LogError("Failed to store screen shot (" + filename + "): " + e.Message); }
		}
		static int Index(string name) { return Engine.LevelNames.IndexOf(name); }
		public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < Engine.LevelNames.Count; }
		public static bool CanStreamedLevelBeLoaded(string name) { return Index(name) >= 0; }
		// LoadLevel replaces the scene but for DontDestroyOnLoad objects; a streamed level is added to it.
		public static void LoadLevel(int index) { Engine.LoadLevel(index, false); }
		public static void LoadLevel(string name) { LoadLevel(Index(name)); }
		public static AsyncOperation LoadLevelAsync(string name) { return LoadLevelAsync(Index(name)); }
		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation { framesLeft = AsyncLoadFrames };
			bool loaded = false;
			op.Loaded = () => {
				if (!loaded && --op.framesLeft <= 0) { loaded = true; Engine.LoadLevel(index, true); }
				return loaded;
			};
			return op;
		}
	}

	public static class PlayerPrefs
	{
		// Saved to this file, so saved values survive a restart.
		public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static PlayerPrefs() { Load(); }

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
			}
		}
		public static void Save()
		{
			File.WriteAllLines(FilePath, values.Select(kv => kv.Key + "\t" + kv.Value.Replace("\\", "\\\\").Replace("\n", "\\n")));
		}
		static void Set(string key, string value) { values[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); Save(); }
	}

	public static class Resources
	{
		static readonly string[] textExt = { ".xml", ".txt", ".csv", ".html" };
		static readonly string[] imageExt = { ".png", ".jpg" };
		static readonly string[] soundExt = { ".wav", ".ogg", ".mp3" };

		static string FindFile(string path, string[] exts)
		{
			foreach (string ext in exts)
			{
				string f = Path.Combine(Engine.ResourcesPath, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}
		internal static string Text(string path)
		{
			string f = FindFile(path, textExt.Concat(new[] { ".prefab" }).ToArray());
			return f == null ? null : File.ReadAllText(f);
		}
		static Object LoadFile(string f)
		{
			string ext = Path.GetExtension(f).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(f);
			if (textExt.Contains(ext)) return new TextAsset { name = name, text = File.ReadAllText(f) };
			if (imageExt.Contains(ext)) return Texture2D.FromFile(name, File.ReadAllBytes(f));
			if (soundExt.Contains(ext)) return new AudioClip { name = name, length = 1 };
			if (ext == ".guiskin") return GUISkin.FromText(name, File.ReadAllText(f));
			if (ext == ".prefab")
			{
				// A prefab is kept out of the scene, as an asset.
				GameObject go = Engine.LoadTree(File.ReadAllText(f), null);
				foreach (Transform t in go.transform.Tree()) Engine.objects.Remove(t.gameObject);
				return go;
			}
			return null;
		}
		static string[] AllExt { get { return textExt.Concat(imageExt).Concat(soundExt).Concat(new[] { ".guiskin", ".prefab" }).ToArray(); } }

		public static Object Load(string path)
		{
			string f = FindFile(path, AllExt);
			return f == null ? null : LoadFile(f);
		}
		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return type.IsInstanceOfType(o) ? o : null;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(Engine.ResourcesPath, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Where(f => AllExt.Contains(Path.GetExtension(f).ToLowerInvariant()))
				.Select(LoadFile).Where(type.IsInstanceOfType).ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { Loaded = () => true }; }
	}
}
