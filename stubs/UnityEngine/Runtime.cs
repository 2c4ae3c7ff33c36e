// Stand-in for the engine's player loop: scene objects in order, lifecycle messages, Invoke, coroutines, triggers, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static float time;
		internal static int frame;
		static List<GameObject> roots = new List<GameObject>();
		static List<Timer> timers = new List<Timer>();
		static List<Routine> routines = new List<Routine>();
		static HashSet<Tuple<Collider, Collider>> overlaps = new HashSet<Tuple<Collider, Collider>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int order;

		class Timer { public float at; public int seq; public MonoBehaviour owner; public string method; public Action action; }
		class Routine { public MonoBehaviour owner; public IEnumerator body; public float resumeAt; }

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return roots.Where(r => r.sceneObject && !r.destroyed).ToList().SelectMany(r => r.transform.Descendants()).Select(t => t.gameObject).ToList();
		}

		internal static GameObject FindPath(string path)
		{
			string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
			GameObject root = roots.FirstOrDefault(r => r.sceneObject && !r.destroyed && r.name == parts[0]);
			if (root == null || parts.Length == 1) return root;
			Transform t = root.transform.FindChild(parts[1]);
			return t != null ? t.gameObject : null;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Running(MonoBehaviour b) { return !b.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy && b.enabled && b.awoken; }

		/// <summary>Brings every script under go in line with its object's state: Awake once, then OnEnable or OnDisable.</summary>
		internal static void Sync(GameObject go)
		{
			if (go == null || go.destroyed) return;
			foreach (Transform t in go.transform.Descendants())
			{
				GameObject g = t.gameObject;
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (b.destroyed) continue;
					bool live = g.inScene && g.activeInHierarchy;
					if (live && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
					// Awake may have changed the object's state.
					live = g.inScene && g.activeInHierarchy;
					bool on = live && b.enabled && !b.destroyed;
					if (on && !b.onEnabled) { b.onEnabled = true; Call(b, "OnEnable"); }
					else if (!on && b.onEnabled)
					{
						b.onEnabled = false;
						if (!live) StopRoutines(b);
						Call(b, "OnDisable");
					}
				}
			}
		}

		/// <summary>
		/// Destruction happens at once here, callbacks included; in Unity, Object.Destroy takes
		/// effect only at the end of the current frame.
		/// </summary>
		internal static void Destroy(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform.Descendants().Reverse())
					foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
				foreach (Transform t in go.transform.Descendants()) t.gameObject.destroyed = true;
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				roots.Remove(go);
				return;
			}
			Component comp = o as Component;
			if (comp != null) { DestroyComponent(comp); comp.gameObject.RemoveComponent(comp); return; }
			o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
				StopRoutines(b);
				if (b.awoken) Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		/// <summary>Calls a script's method by name, as the engine's messages do; an exception is logged and the frame goes on.</summary>
		internal static object Call(Component c, string name, params object[] args)
		{
			Type type = c.GetType();
			string key = type.FullName + "." + name + "/" + args.Length;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= args.Length)
						.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				methods[key] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(c, args.Take(m.GetParameters().Length).ToArray()); }
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
				return null;
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay) { timers.Add(new Timer { at = time + delay, seq = order++, owner = owner, method = method }); }
		internal static void Schedule(float delay, Action action) { timers.Add(new Timer { at = time + delay, seq = order++, action = action }); }
		internal static void CancelInvokes(MonoBehaviour owner) { timers.RemoveAll(t => t.owner == (object)owner); }

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Advance(r);
			return new Coroutine();
		}
		internal static void StopRoutines(MonoBehaviour owner) { routines.RemoveAll(r => r.owner == (object)owner); }

		static void Advance(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message); more = false; }
			if (!more) { routines.Remove(r); return; }
			WaitForSeconds w = r.body.Current as WaitForSeconds;
			r.resumeAt = w != null ? time + w.seconds : time;
		}

		/// <summary>One frame: Start, FixedUpdate, triggers, Update, due Invokes and coroutines, OnGUI, then a pending scene load.</summary>
		internal static void Frame()
		{
			frame++;
			time += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours())
				if (Running(b) && !b.started) { b.started = true; Call(b, "Start"); }
			// FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
			// frame to keep a fixed timestep.
			foreach (MonoBehaviour b in Behaviours())
				if (Running(b) && b.started) Call(b, "FixedUpdate");
			Triggers();
			foreach (MonoBehaviour b in Behaviours())
				if (Running(b) && b.started) Call(b, "Update");
			foreach (Timer t in timers.Where(t => t.at <= time + 1e-4f).OrderBy(t => t.at).ThenBy(t => t.seq).ToList())
			{
				timers.Remove(t);
				if (t.action != null) t.action();
				else if (!t.owner.destroyed) Call(t.owner, t.method);
			}
			foreach (Routine r in routines.ToList())
				if (routines.Contains(r) && r.resumeAt < time - 1e-4f) Advance(r);
			GUI.drawn.Clear();
			// OnGUI is called once per frame here; Unity calls it at least twice, for the layout
			// and repaint events, plus once per input event.
			foreach (MonoBehaviour b in Behaviours())
				if (Running(b) && b.started) Call(b, "OnGUI");
			GUI.shown = GUI.drawn.ToList();
			GUI.click = null;
			if (Application.pendingLevel != null)
			{
				string name = Application.pendingLevel;
				Application.pendingLevel = null;
				LoadLevel(name);
			}
		}

		static void Triggers()
		{
			List<Collider> all = SceneObjects().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			foreach (Collider a in all.Where(c => c.isTrigger))
				foreach (Collider b in all)
					if (a != b && a.gameObject != b.gameObject && (!b.isTrigger || a.id < b.id) && a.Overlaps(b))
						now.Add(a.id < b.id ? Tuple.Create(a, b) : Tuple.Create(b, a));
			// No OnTriggerStay is sent, unlike Unity, which sends it every physics step while a
			// pair overlaps.
			foreach (Tuple<Collider, Collider> p in now.Where(p => !overlaps.Contains(p)).ToList()) Tell(p, "OnTriggerEnter");
			foreach (Tuple<Collider, Collider> p in overlaps.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList()) Tell(p, "OnTriggerExit");
			overlaps = now;
		}

		static void Tell(Tuple<Collider, Collider> p, string message)
		{
			foreach (MonoBehaviour b in p.Item1.gameObject.components.OfType<MonoBehaviour>().ToList()) if (Running(b)) Call(b, message, p.Item2);
			foreach (MonoBehaviour b in p.Item2.gameObject.components.OfType<MonoBehaviour>().ToList()) if (Running(b)) Call(b, message, p.Item1);
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad, builds the named scene and sends OnLevelWasLoaded.</summary>
		internal static void LoadLevel(string name)
		{
			string file = EngineHost.SceneFile(name);
			if (file == null) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			foreach (GameObject r in roots.Where(r => r.sceneObject && !r.keepOnLoad).ToList()) Destroy(r);
			overlaps.Clear();
			Application.level = name;
			List<GameObject> scene = SceneLoader.LoadScene(file);
			foreach (GameObject r in scene) { r.sceneObject = true; AddRoot(r); }
			foreach (GameObject r in scene) Sync(r);
			foreach (MonoBehaviour b in Behaviours()) if (Running(b)) Call(b, "OnLevelWasLoaded");
		}
	}
}
