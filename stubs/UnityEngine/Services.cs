// Stand-in for the engine's static services: time, input, screen, device, application, prefs, resources, log, GUI, physics, social.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float fixedDeltaTime = 1f / 60f;
		public static float timeScale = 1f;
		/// <summary>
		/// Unity's deltaTime is the measured length of the last frame times timeScale; this stub
		/// gives every frame the same fixedDeltaTime * timeScale, which is 1/60 s at the defaults.
		/// </summary>
		public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
		public static float time { get { return Runtime.time; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape, Space, Return, Backspace, Menu }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The host sets each frame's pointer, touches and keys through EngineHost.</summary>
	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool held, down, up;
		internal static Touch[] touchList = new Touch[0];
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool multiTouchEnabled;
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is answered here: buttons 1 and 2, which Unity reports, are always false
		/// in this stub.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Touch GetTouch(int i) { return touchList[i]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	public static class Screen
	{
		internal static int w = 800, h = 480;
		internal static float d = 240;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static float dpi { get { return d; } }
	}

	public static class SystemInfo
	{
		internal static string deviceId = "device-0001";
		internal static string graphics = "OpenGL ES 2.0";
		public static string deviceUniqueIdentifier { get { return deviceId; } }
		public static string graphicsDeviceVersion { get { return graphics; } }
	}

	public static class Application
	{
		internal static string level = "";
		internal static string pendingLevel;
		internal static bool quit;
		public static string loadedLevelName { get { return level; } }
		/// <summary>The scene changes at the end of the frame, as in the engine.</summary>
		public static void LoadLevel(string name) { pendingLevel = name; }
		public static void Quit() { Debug.Log("[Application] Quit"); quit = true; }
	}

	/// <summary>Kept in memory for the life of the process.</summary>
	public static class PlayerPrefs
	{
		internal static SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		public static int GetInt(string key, int def = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : def; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string def = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : def; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		/// <summary>
		/// Save writes nothing here, unlike Unity, which writes the stored values to disk.
		/// </summary>
		public static void Save() { }
	}

	/// <summary>Reads Resources/PATH.json: an object tree, or a blank asset placeholder.</summary>
	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		public static Object Load(string path)
		{
			Object o;
			if (!cache.TryGetValue(path, out o))
			{
				o = SceneLoader.LoadAsset(path);
				cache[path] = o;
			}
			return o;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { EngineHost.Print("Warning: " + message); }
		public static void LogError(object message) { EngineHost.Print("Error: " + message); EngineHost.Errors.Add("" + message); }
	}

	/// <summary>Immediate-mode GUI: a button is true in the OnGUI call during which the host clicks inside it.</summary>
	public static class GUI
	{
		internal static Vector2? click;
		internal static string typed;
		internal static List<string> drawn = new List<string>();
		internal static List<string> shown = new List<string>();

		static bool Hit(Rect r)
		{
			if (click.HasValue && r.Contains(click.Value)) { click = null; return true; }
			return false;
		}
		public static bool Button(Rect r, string text) { drawn.Add("button \"" + text + "\" at " + (int)r.x + "," + (int)r.y); return Hit(r); }
		public static void Label(Rect r, string text) { drawn.Add("label \"" + text + "\""); }
		public static string TextField(Rect r, string text)
		{
			if (typed != null) { text = typed; typed = null; }
			drawn.Add("text field \"" + text + "\"");
			return text;
		}
		public static void DrawTexture(Rect r, Texture t) { drawn.Add("texture " + t.name); }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.MaxValue, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in Runtime.SceneObjects())
				foreach (Collider c in go.components.OfType<Collider>())
				{
					// Unlike Unity, the ray's direction is ignored: a collider is hit when the ray
					// origin's x, y lies inside it and its z is at or beyond the origin's z, and
					// the hit distance is only that z difference.
					float dist = c.transform.position.z - ray.origin.z;
					if (c.Live && (layerMask & (1 << go.layer)) != 0 && dist >= 0 && dist <= distance && c.Contains(ray.origin.x, ray.origin.y))
						hits.Add(new RaycastHit { collider = c, distance = dist, point = new Vector3(ray.origin.x, ray.origin.y, c.transform.position.z) });
				}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray) { return RaycastAll(ray).Length > 0; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.MaxValue, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}
	}

	public interface ILocalUser { bool authenticated { get; } }

	/// <summary>No sign-in service here: the user stays signed out unless a test signs in.</summary>
	public static class Social
	{
		class LocalUser : ILocalUser { public bool signedIn; public bool authenticated { get { return signedIn; } } }
		static LocalUser user = new LocalUser();
		public static ILocalUser localUser { get { return user; } }
		internal static void SignIn() { user.signedIn = true; }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("[Social] ReportProgress " + achievementID + " " + progress);
			if (callback != null) callback(user.signedIn);
		}
	}
}
