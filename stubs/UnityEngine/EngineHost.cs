// Stand-in for the engine's host side (not called by the game): frames, input, device values, scene registry, restart.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static unsafe class EngineHost
	{
		/// <summary>Folder of the Resources JSON files.</summary>
		public static string ResourcesDir;
		/// <summary>The scene registry: scene name to its JSON file, or null for an unknown scene.</summary>
		public static Func<string, string> Scenes = name => null;
		/// <summary>Each frame takes at least its game time in real time, for scripts that read the clock.</summary>
		public static bool Paced = true;
		public static TextWriter Output = Console.Out;
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> Log = new List<string>();
		static readonly List<Assembly> assemblies = new List<Assembly> { typeof(EngineHost).Assembly };
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static Stopwatch clock = Stopwatch.StartNew();

		internal static string SceneFile(string name) { return Scenes(name); }
		internal static void Print(string line) { Log.Add(line); Output.WriteLine(line); }

		/// <summary>Adds the game's assembly: its component types can be named in scene files and its statics are reset on Restart.</summary>
		public static void Register(Assembly assembly) { if (!assemblies.Contains(assembly)) assemblies.Add(assembly); }

		internal static Type FindType(string name)
		{
			Type t;
			if (!types.TryGetValue(name, out t))
				types[name] = t = assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(x => x.Name == name && (x.Namespace == null || x.Namespace == "UnityEngine"));
			return t;
		}

		/// <summary>Starts the game afresh: engine state cleared and every static field of the game back to its initial value.</summary>
		public static void Restart()
		{
			List<Type> all = assemblies.SelectMany(a => a.GetTypes())
				.Where(t => t != typeof(EngineHost) && !t.ContainsGenericParameters && !t.IsInterface && !t.IsEnum).ToList();
			foreach (Type t in all)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			// A type initializer runs once per process; its code is called directly to run it again.
			foreach (Type t in all)
				if (t.TypeInitializer != null) ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
			Errors.Clear();
			Log.Clear();
			clock.Restart();
		}

		/// <summary>Loads a scene at once, as the engine does for the first scene.</summary>
		public static void LoadScene(string name) { Runtime.LoadLevel(name); }

		public static void Frame()
		{
			if (Paced)
			{
				double wait = Time.fixedDeltaTime - clock.Elapsed.TotalSeconds;
				if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
				clock.Restart();
			}
			Runtime.Frame();
			Input.down = Input.up = false;
			Input.keysDown.Clear();
			Input.touchList = Input.touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToArray();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-3);
			for (int i = 0; i < frames && !Application.quit; i++) Frame();
		}

		public static float GameTime { get { return Runtime.time; } }
		public static bool QuitRequested { get { return Application.quit; } }

		/// <summary>The pointer for the next frame: a press and a release are read from the change of held.</summary>
		public static void Pointer(Vector2 position, bool held)
		{
			Input.mouse = position;
			Input.down = held && !Input.held;
			Input.up = !held && Input.held;
			Input.held = held;
		}
		public static void Touches(params Touch[] touches) { Input.touchList = touches; }
		public static void Key(KeyCode key) { Input.keysDown.Add(key); }
		public static void GuiClick(float x, float y) { GUI.click = new Vector2(x, y); }
		public static void GuiType(string text) { GUI.typed = text; }
		public static List<string> GuiShown { get { return GUI.shown; } }

		public static void SetScreen(int width, int height, float dpi) { Screen.w = width; Screen.h = height; Screen.d = dpi; }
		public static void SetDevice(string uniqueId, string graphicsDeviceVersion) { SystemInfo.deviceId = uniqueId; SystemInfo.graphics = graphicsDeviceVersion; }
		/// <summary>For a test only: there is no sign-in service here.</summary>
		public static void SignIn() { Social.SignIn(); }

		public static List<GameObject> Objects() { return Runtime.SceneObjects().ToList(); }
		public static Dictionary<string, object> Prefs() { return new Dictionary<string, object>(PlayerPrefs.values); }
	}
}
