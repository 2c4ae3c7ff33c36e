// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;
		internal bool keepOnLoad;
		static int nextId;
		internal int id = ++nextId;
		internal Object Copy() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Cloner.Clone(original);
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) { go.transform.position = position; go.transform.localRotation = rotation; }
			return o;
		}
		public static void Destroy(Object o) { Runtime.Destroy(o); }
		public static void Destroy(Object o, float delay) { Runtime.Schedule(delay, () => Runtime.Destroy(o)); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Runtime.SceneObjects())
				if (go.activeInHierarchy)
				{
					Component c = go.GetComponent(type);
					if (c != null) return c;
				}
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool sceneObject;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			sceneObject = inScene;
			if (inScene) Runtime.AddRoot(this);
		}

		internal bool inScene { get { return transform.root.gameObject.sceneObject && !destroyed; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			Runtime.Sync(this);
		}

		public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in transform.Descendants()) t.gameObject.activeFlag = value;
			Runtime.Sync(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Runtime.Sync(this);
			return c;
		}
		internal void RemoveComponent(Component c) { components.Remove(c); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => !c.destroyed).ToArray(); }
		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return transform.Descendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.components.OfType<T>()).Where(c => !c.destroyed).ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) Runtime.Call(c, methodName, value == null ? new object[0] : new[] { value });
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/")) return Runtime.FindPath(name);
			return Runtime.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		public bool active { get { return gameObject.active; } set { gameObject.active = value; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag != value) { enabledFlag = value; Runtime.Sync(gameObject); } }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, onEnabled, started;

		public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Runtime.CancelInvokes(this); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Runtime.Call(this, methodName, new object[0])); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartRoutine(this, routine); }
		public void StopAllCoroutines() { Runtime.StopRoutines(this); }
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}
		public Vector3 eulerAngles { get { return localRotation.euler; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				for (Transform p = parentT; p != null; p = p.parentT) s.Scale(p.localScale);
				return s;
			}
		}
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }

		/// <summary>Keeps the world position, as the engine does.</summary>
		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 world = position;
				bool wasInScene = gameObject.inScene;
				if (parentT != null) parentT.children.Remove(this); else Runtime.RemoveRoot(gameObject);
				parentT = value;
				if (value != null) value.children.Add(this); else Runtime.AddRoot(gameObject);
				position = world;
				Runtime.Sync(gameObject);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform Find(string name) { return FindChild(name); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		internal IEnumerable<Transform> Descendants()
		{
			yield return this;
			foreach (Transform c in children.ToList())
				foreach (Transform d in c.Descendants()) yield return d;
		}

		public void Rotate(Vector3 euler, Space space = Space.Self) { eulerAngles = eulerAngles + euler; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Translate(Vector3 v, Space space = Space.Self) { position = position + v; }

		/// <summary>Turns the position about an axis through point (Rodrigues' formula).</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Vector3 k = axis.normalized, v = position - point;
			float a = angle * Mathf.PI / 180f, c = Mathf.Cos(a), s = Mathf.Sin(a);
			float dot = k.x * v.x + k.y * v.y + k.z * v.z;
			Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
			position = point + v * c + cross * s + k * (dot * (1 - c));
			Rotate(axis.normalized * angle);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
