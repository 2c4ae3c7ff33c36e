// Stand-in for the engine's built-in components and assets: data only, nothing is drawn or played.
using System;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Vector2 mainTextureOffset;
		public Texture mainTexture;
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] Material own;
		/// <summary>The first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (own == null) { own = sharedMaterial != null ? (Material)Cloner.Clone(sharedMaterial) : new Material(); sharedMaterial = own; }
				return own;
			}
			set { own = value; sharedMaterial = value; }
		}
		/// <summary>Follows the object's collider box, or its scale where it has none.</summary>
		public Bounds bounds
		{
			get
			{
				Collider c = gameObject.collider;
				// Unity derives renderer bounds from what is drawn; in this stub, the bounds come
				// from the collider box or from the object's scale.
				return c != null ? c.Box() : new Bounds(transform.position, Abs(transform.lossyScale));
			}
		}
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Bounds Box() { return new Bounds(transform.position, Renderer.Abs(transform.lossyScale)); }
		internal bool Contains(float x, float y)
		{
			Bounds b = Box();
			return Math.Abs(x - b.center.x) < b.size.x / 2 && Math.Abs(y - b.center.y) < b.size.y / 2;
		}
		internal bool Overlaps(Collider o)
		{
			Bounds a = Box(), b = o.Box();
			return Math.Abs(a.center.x - b.center.x) < (a.size.x + b.size.x) / 2 && Math.Abs(a.center.y - b.center.y) < (a.size.y + b.size.y) / 2;
		}
		internal bool Live { get { return enabled && !destroyed && gameObject.inScene && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		internal override Bounds Box()
		{
			Vector3 s = transform.lossyScale;
			Vector3 c = center; c.Scale(s);
			Vector3 z = size; z.Scale(s);
			// The center offset and the size are scaled but never rotated, whereas Unity's bounds
			// enclose a rotated box.
			return new Bounds(transform.position + c, Renderer.Abs(z));
		}
	}

	/// <summary>One world unit per screen pixel around the camera's position; rays run along +z.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// In this stub, the camera is found by the object name "Main Camera", whereas Unity takes
		/// the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { GameObject go = GameObject.Find("Main Camera"); return go != null ? go.GetComponent<Camera>() : null; } }
		public static Camera mainCamera { get { return main; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + p.x - Screen.width / 2f, c.y + p.y - Screen.height / 2f, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3(w.x - c.x + Screen.width / 2f, w.y - c.y + Screen.height / 2f, w.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 w = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
			return new Ray(w, Vector3.forward);
		}
	}

	public class TextMesh : Component { public string text = ""; }

	public class GUIText : Behaviour
	{
		public string text = "";
		public Material material = new Material();
		public Vector2 pixelOffset;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying = true;
		/// <summary>Whether particles are still alive: data the scene or the host sets.</summary>
		public bool alive = true;
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.isPlaying = true;
		}
		public bool IsAlive(bool withChildren = true)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
				if (p.alive) return true;
			return false;
		}
	}
}
