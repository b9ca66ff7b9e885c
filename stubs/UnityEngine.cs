// Stand-in for the Unity engine, which cannot run here. It holds only the members that the game's scripts
// call, doing the work they rely on: messages by name, the Awake/OnEnable/Start/Update lifecycle with
// SetActive, Invoke and coroutines by name, Instantiate, a translation-only Transform hierarchy, PlayerPrefs in
// memory, a fixed frame clock. Engine and Input.down/held are the engine's own side, driven by the host example.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		public static Object FindObjectOfType (Type type)
		{
			foreach (GameObject go in GameObject.all)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType (c)) return c;
			return null;
		}

		// Clones the component's object with its components and children; returns the clone's component.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Component source = (Component)original;
			GameObject copy = Clone (source.gameObject, null);
			copy.transform.position = position;
			Engine.Refresh (copy);
			return copy.components[source.gameObject.components.IndexOf (source)];
		}

		static GameObject Clone (GameObject source, Transform parent)
		{
			GameObject copy = new GameObject (source.name);
			copy.activeSelf = source.activeSelf;
			copy.components.Clear ();
			foreach (Component c in source.components) {
				Component k = c.Clone ();
				k.gameObject = copy;
				copy.components.Add (k);
			}
			copy.transform = (Transform)copy.components[0];
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			foreach (Transform child in source.transform) Clone (child.gameObject, copy.transform);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();

		public Transform transform { get; internal set; }
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject (string name)
		{
			this.name = name;
			all.Add (this);
			AddComponent<Transform> ();
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
			Engine.Refresh (this);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof (T));
		}

		// As a scene's serializer does, public List fields start empty. A RectTransform replaces the Transform,
		// so add it before the object is parented.
		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			foreach (FieldInfo f in type.GetFields ())
				if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition () == typeof (List<>) && f.GetValue (c) == null)
					f.SetValue (c, Activator.CreateInstance (f.FieldType));
			if (c is Transform && components.Count > 0) components[0] = c; else components.Add (c);
			transform = (Transform)components[0];
			Engine.Refresh (this);
			return c;
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default (T);
		}

		public void SendMessage (string methodName, SendMessageOptions options)
		{
			SendMessage (methodName, null, options);
		}

		// Calls the method of that name, private ones too, with no parameter or the value, on every component.
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				foreach (MethodInfo m in c.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (m.Name != methodName || m.GetParameters ().Length > 1) continue;
					m.Invoke (c, m.GetParameters ().Length == 0 ? null : new[] { value });
					received = true;
					break;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogWarning ("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Every object is sent the message with DontRequireReceiver, so a broadcast never warns in
		/// this stub. Unity reports an error when nothing in the hierarchy has the method and the
		/// receiver is required.
		/// </summary>
		public void BroadcastMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage (methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform) child.gameObject.BroadcastMessage (methodName, value, options);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			gameObject.SendMessage (methodName, value, options);
		}

		internal virtual Component Clone ()
		{
			// A shallow copy: references to objects inside the copied hierarchy still point at the
			// originals. Unity's Instantiate redirects such references to the copies.
			return (Component)MemberwiseClone ();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awake, on, started;

		public void Invoke (string methodName, float time)
		{
			Engine.invokes.Add ((this, methodName, Time.realtimeSinceStartup + time));
		}

		public void CancelInvoke (string methodName)
		{
			Engine.invokes.RemoveAll (p => p.target == this && p.method == methodName);
		}

		// Runs the named IEnumerator method up to its first yield now, then one step a frame.
		public void StartCoroutine (string methodName)
		{
			// Each later step runs once a frame whatever is yielded, and it goes on after the
			// object is deactivated. Unity honours yielded waits such as WaitForSeconds and stops
			// coroutines when the GameObject is deactivated.
			IEnumerator routine = (IEnumerator)Engine.Call (this, methodName);
			if (routine.MoveNext ()) Engine.coroutines.Add (routine);
		}

		internal override Component Clone ()
		{
			MonoBehaviour b = (MonoBehaviour)base.Clone ();
			b.awake = b.on = b.started = false;
			return b;
		}
	}

	/// <summary>
	/// Translation only: position is the parent's position plus localPosition. Setting parent keeps position.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		private Transform parentT;
		private List<Transform> children = new List<Transform> ();

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1f, 1f, 1f);
		public Vector3 eulerAngles;

		public Transform parent {
			get { return parentT; }
			set {
				Vector3 world = position;
				if (parentT != null) parentT.children.Remove (this);
				parentT = value;
				if (value != null) value.children.Add (this);
				position = world;
			}
		}

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}

		public void Rotate (float x, float y, float z)
		{
			eulerAngles = eulerAngles + new Vector3 (x, y, z);
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToArray ().GetEnumerator ();
		}

		internal override Component Clone ()
		{
			Transform t = (Transform)base.Clone ();
			t.parentT = null;
			t.children = new List<Transform> ();
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}
	}

	/// <summary>
	/// The engine's own side: the frame step that the host drives, and a fresh scene.
	/// </summary>
	public static class Engine
	{
		internal static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)> ();
		internal static List<IEnumerator> coroutines = new List<IEnumerator> ();

		public static void NewScene ()
		{
			GameObject.all.Clear ();
			invokes.Clear ();
			coroutines.Clear ();
			Input.down.Clear ();
			Input.held.Clear ();
			Input.deviceOrientation = DeviceOrientation.Unknown;
		}

		// One frame: the clock moves on, then Start, Update, due Invokes and coroutine steps.
		public static void Frame ()
		{
			Time.realtimeSinceStartup += Time.deltaTime;
			List<MonoBehaviour> live = new List<MonoBehaviour> ();
			foreach (GameObject go in GameObject.all.ToArray ())
				foreach (Component c in go.components)
					if (c is MonoBehaviour b && b.on) live.Add (b);
			foreach (MonoBehaviour b in live) if (b.on && !b.started) { b.started = true; Call (b, "Start"); }
			foreach (MonoBehaviour b in live) if (b.on) Call (b, "Update");
			foreach (var p in invokes.ToArray ()) if (p.due <= Time.realtimeSinceStartup && invokes.Remove (p)) Call (p.target, p.method);
			foreach (IEnumerator r in coroutines.ToArray ()) if (!r.MoveNext ()) coroutines.Remove (r);
			Input.down.Clear ();
		}

		internal static object Call (object target, string method)
		{
			MethodInfo m = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return m == null ? null : m.Invoke (target, null);
		}

		// Awake once when first active in the hierarchy, then OnEnable; OnDisable when it goes inactive.
		internal static void Refresh (GameObject go)
		{
			bool active = go.activeInHierarchy;
			foreach (Component c in go.components.ToArray ()) {
				if (!(c is MonoBehaviour b) || b.on == active) continue;
				b.on = active;
				if (active && !b.awake) { b.awake = true; Call (b, "Awake"); }
				Call (b, active ? "OnEnable" : "OnDisable");
			}
			foreach (Transform child in go.transform) Refresh (child.gameObject);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3 (); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0f); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color (1f, 1f, 1f); } }
	}

	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs (f); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static float Range (float min, float max) { return min + (float)random.NextDouble () * (max - min); }
		public static int Range (int min, int max) { return max <= min ? min : random.Next (min, max); }
	}

	public static class Time
	{
		/// <summary>
		/// Fixed, so Application.targetFrameRate has no effect on the clock here, whereas in Unity
		/// it changes the frame rate and therefore deltaTime.
		/// </summary>
		public static float deltaTime = 1f / 60f;
		public static float realtimeSinceStartup;
	}

	public enum KeyCode { None, Return, Escape, Pause, C }

	public enum DeviceOrientation { Unknown, FaceDown }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public static class Input
	{
		// Keys the host presses for one frame, and keys it holds.
		public static HashSet<KeyCode> down = new HashSet<KeyCode> (), held = new HashSet<KeyCode> ();
		public static DeviceOrientation deviceOrientation;

		public static bool GetKeyDown (string name) { return GetKeyDown ((KeyCode)Enum.Parse (typeof (KeyCode), name, true)); }
		public static bool GetKeyDown (KeyCode key) { return down.Contains (key); }
		public static bool GetKey (KeyCode key) { return held.Contains (key); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept only in memory and lost when the process ends, unlike Unity, which stores the prefs
		/// on the device.
		/// </summary>
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();

		public static int GetInt (string key, int defaultValue = 0) { return prefs.TryGetValue (key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt (string key, int value) { prefs[key] = value; }
		public static string GetString (string key, string defaultValue = "") { return prefs.TryGetValue (key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString (string key, string value) { prefs[key] = value; }
		public static void DeleteAll () { prefs.Clear (); }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogWarning (object message) { Console.WriteLine ("warning: " + message); }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static event Action quitting;

		/// <summary>
		/// Only logs and raises quitting, and the process keeps running until Host's loop sees the
		/// flag. In Unity a built player ends.
		/// </summary>
		public static void Quit () { Debug.Log ("Application.Quit"); quitting?.Invoke (); }
		/// <summary>
		/// Only prints the address, while Unity opens it.
		/// </summary>
		public static void OpenURL (string url) { Debug.Log ("Application.OpenURL " + url); }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	// There is no sound device: a played clip prints its name.
	public class AudioSource : Component
	{
		public void PlayOneShot (AudioClip clip) { Debug.Log ("sound: " + clip.name); }
	}

	// One fixed orthographic mapping: 100 pixels a unit, world origin at the centre of an 800 x 600 screen.
	public class Camera : Component
	{
		public Vector3 WorldToScreenPoint (Vector3 p) { return new Vector3 (p.x * 100f + 400f, p.y * 100f + 300f, p.z); }
		public Vector3 ScreenToWorldPoint (Vector3 p) { return new Vector3 ((p.x - 400f) / 100f, (p.y - 300f) / 100f, p.z); }
	}

	public class Texture2D : Object { }

	public class Sprite : Object { }

	public class Material : Object
	{
		public Texture2D mainTexture;
	}

	// Each renderer has materials of its own, so a clone gets copies.
	public class Renderer : Component
	{
		public Material[] materials;

		internal override Component Clone ()
		{
			Renderer r = (Renderer)base.Clone ();
			r.materials = Array.ConvertAll (materials, m => new Material { name = m.name, mainTexture = m.mainTexture });
			return r;
		}
	}

	public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
	public class Graphic : Component
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IBeginDragHandler { void OnBeginDrag (PointerEventData eventData); }

	public interface IDragHandler { void OnDrag (PointerEventData eventData); }

	public interface IEndDragHandler { void OnEndDrag (PointerEventData eventData); }
}
