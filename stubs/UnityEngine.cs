// Stand-in for the game engine's script API (UnityEngine). It is not the engine: it holds only the
// members the game's scripts call, run the way the scripts expect (life cycle, coroutines, a
// simulated clock), plus EngineHost, through which a host loads the scene, steps frames and sets
// input. Nothing is drawn or played: world units are screen pixels and text is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b) { return IsNull (a) ? IsNull (b) : !IsNull (b) && ReferenceEquals (a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object other) { return other is Object o ? this == o : other == null && IsNull (this); }
		public override int GetHashCode () { return base.GetHashCode (); }

		/// <summary>
		/// Clones the whole hierarchy; fields of the clones that point into the original hierarchy
		/// are pointed at the matching clones.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object> ();
			GameObject copy = CloneTree (((GameObject) original).transform, null, map);
			foreach (Component c in map.Values.OfType<Component> ())
				for (Type t = c.GetType (); t != typeof (Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue (c) is Object o && map.TryGetValue (o, out Object clone))
							f.SetValue (c, clone);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (EngineHost.loaded)
				foreach (GameObject g in copy.Tree ())
					if (g.activeInHierarchy) g.Activate ();
			return copy;
		}

		static GameObject CloneTree (Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject (source.name + (parent == null ? "(Clone)" : ""));
			go.SetActive (source.gameObject.activeSelf);
			map [source.gameObject] = go;
			map [source] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = source.localPosition;
			go.transform.rotation = source.rotation;
			go.transform.localScale = source.localScale;
			foreach (Component c in source.gameObject.components.Skip (1))
			{
				// MemberwiseClone makes a shallow copy. Arrays, lists and other references are
				// shared with the original, and fields Unity does not serialize keep their values.
				// Unity's Instantiate instead copies serialized fields into new arrays and lists.
				var clone = (Component) c.MemberwiseClone ();
				if (clone is MonoBehaviour b) b.awoken = b.started = false;
				go.components.Add (clone);
				map [c] = clone;
			}
			foreach (Transform child in source.children)
				CloneTree (child, go.transform, map);
			return go;
		}

		public static void Destroy (Object obj)
		{
			// Destruction here takes effect at once, and the object compares equal to null
			// immediately, unlike Unity, which carries out Destroy after the current frame's
			// Update loop.
			if (obj is GameObject go)
			{
				foreach (GameObject g in go.Tree ().ToList ())
				{
					if (g.activeInHierarchy) g.Deactivate ();
					g.destroyed = true;
					EngineHost.objects.Remove (g);
					foreach (Component c in g.components) c.destroyed = true;
				}
				go.transform.parent = null;
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b && c.gameObject.activeInHierarchy) b.Disable ();
				c.gameObject.components.Remove (c);
				c.destroyed = true;
			}
		}

		public static Object FindObjectOfType (Type type)
		{
			return EngineHost.objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components).FirstOrDefault (c => type.IsInstanceOfType (c));
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		public Transform transform;
		public int layer;
		bool active = true;

		public GameObject (string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			EngineHost.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		internal IEnumerable<GameObject> Tree ()
		{
			yield return this;
			foreach (Transform child in transform.children.ToList ())
				foreach (GameObject g in child.gameObject.Tree ())
					yield return g;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add (c);
			if (c is MonoBehaviour b && EngineHost.loaded && activeInHierarchy)
			{
				b.Wake ();
				if (b.enabled) EngineHost.Call (b, "OnEnable");
			}
			return c;
		}

		/// <summary>
		/// Enabling runs Awake (once) and OnEnable on the subtree that became active; disabling runs
		/// OnDisable and stops the coroutines of its behaviours.
		/// </summary>
		public void SetActive (bool value)
		{
			if (active == value) return;
			var before = Tree ().Where (g => g.activeInHierarchy).ToList ();
			active = value;
			if (!EngineHost.loaded || !EngineHost.objects.Contains (this)) return;
			foreach (GameObject g in Tree ().ToList ())
			{
				if (g.activeInHierarchy && !before.Contains (g)) g.Activate ();
				else if (!g.activeInHierarchy && before.Contains (g)) g.Deactivate ();
			}
		}

		internal void Activate ()
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ())
			{
				b.Wake ();
				if (b.enabled && activeInHierarchy) EngineHost.Call (b, "OnEnable");
			}
		}

		internal void Deactivate ()
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ())
				b.Disable ();
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T[] GetComponents<T> () { return components.OfType<T> ().ToArray (); }
		public T GetComponentInChildren<T> () { return GetComponentsInChildren<T> (false).FirstOrDefault (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			return Tree ().Where (g => includeInactive || g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}

		/// <summary>
		/// Calls the named method, of any access, on every behaviour of this object.
		/// </summary>
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ())
			{
				MethodInfo m = EngineHost.Find (b.GetType (), methodName, 1) ?? EngineHost.Find (b.GetType (), methodName, 0);
				if (m == null) continue;
				received = true;
				EngineHost.Invoke (b, m, m.GetParameters ().Length == 1 ? new [] { value } : null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver on " + name);
		}

		public void BroadcastMessage (string methodName, object value, SendMessageOptions options)
		{
			// The options argument is ignored and a missing receiver is never reported, while
			// Unity with RequireReceiver logs an error when no component takes the message.
			foreach (GameObject g in Tree ().Where (g => g.activeInHierarchy).ToList ())
				g.SendMessage (methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
		public T GetComponentInChildren<T> () { return gameObject.GetComponentInChildren<T> (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return gameObject.GetComponentsInChildren<T> (includeInactive); }
		public void BroadcastMessage (string methodName, object value, SendMessageOptions options) { gameObject.BroadcastMessage (methodName, value, options); }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Reparenting keeps the world position.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null) value.children.Add (this);
				position = world;
			}
		}

		public Vector3 position
		{
			// World position is the parent's position plus localPosition; the parent's rotation
			// and scale are not applied, unlike Unity.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 up { get { return rotation * new Vector3 (0, 1, 0); } }

		public void Rotate (float x, float y, float z)
		{
			rotation = rotation * Quaternion.Euler (x, y, z);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				// Disabling a behaviour here also stops its coroutines, unlike Unity, where
				// coroutines keep running on a disabled behaviour and stop only when its object is
				// deactivated or destroyed.
				if (this is MonoBehaviour b && EngineHost.loaded && gameObject.activeInHierarchy)
				{
					if (value) EngineHost.Call (b, "OnEnable");
					else b.Disable (true);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal void Wake ()
		{
			if (awoken) return;
			awoken = true;
			EngineHost.Call (this, "Awake");
		}

		internal void Disable (bool force = false)
		{
			if (enabled || force) EngineHost.Call (this, "OnDisable");
			StopAllCoroutines ();
		}

		/// <summary>
		/// Runs the routine at once up to its first yield; the engine loop resumes it.
		/// </summary>
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError ("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			EngineHost.coroutines.Add (c);
			c.Advance ();
			return c;
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine ((IEnumerator) EngineHost.Invoke (this, EngineHost.Find (GetType (), methodName, 0), null));
		}

		public void StopAllCoroutines ()
		{
			foreach (Coroutine c in EngineHost.coroutines)
				if (c.owner == this) c.done = true;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, failed;
		object waitFor;
		double resumeAt;
		int frame;

		internal bool Ready
		{
			get
			{
				if (waitFor is WaitForSeconds) return Time.now >= resumeAt - 1e-6;
				if (waitFor is Coroutine child) return child.done;
				return Time.frameCount > frame;
			}
		}

		/// <summary>
		/// A routine that throws is logged and ends, and so do those waiting on it.
		/// </summary>
		internal void Advance ()
		{
			bool more;
			if (waitFor is Coroutine child && child.failed) { done = failed = true; return; }
			try { more = routine.MoveNext (); }
			catch (Exception e) { Debug.LogError (e); more = false; failed = true; }
			if (!more) { done = true; return; }
			waitFor = routine.Current;
			frame = Time.frameCount;
			if (waitFor is WaitForSeconds wait) resumeAt = Time.now + wait.seconds;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// What a host calls to run the engine: load the built scene, step frames, reset between runs.
	/// </summary>
	public static class EngineHost
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static bool loaded;
		public static bool quit;
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo> ();

		/// <summary>
		/// Destroys the scene and starts a fresh clock, input, screen and PlayerPrefs file.
		/// </summary>
		public static void Reset (string dataPath, string prefsPath)
		{
			foreach (GameObject g in objects) { g.destroyed = true; g.components.ForEach (c => c.destroyed = true); }
			objects.Clear ();
			coroutines.Clear ();
			Resources.prefabs.Clear ();
			loaded = quit = false;
			Time.now = 0;
			Time.frameCount = 0;
			Input.Reset ();
			Screen.width = 1280;
			Screen.height = 720;
			Screen.fullScreen = false;
			Random.seed = 0;
			Application.dataPath = dataPath;
			PlayerPrefs.Open (prefsPath);
		}

		public static void AddPrefab (string path, GameObject prefab)
		{
			foreach (GameObject g in prefab.Tree ()) objects.Remove (g);
			Resources.prefabs [path] = prefab;
		}

		public static IEnumerable<GameObject> ActiveObjects { get { return objects.Where (g => g.activeInHierarchy); } }

		/// <summary>
		/// Awake and OnEnable for every active object of the built scene.
		/// </summary>
		public static void Load ()
		{
			loaded = true;
			foreach (GameObject g in objects.ToList ())
				if (g.activeInHierarchy) g.Activate ();
		}

		/// <summary>
		/// One frame: the clock moves, Start runs for new behaviours, then Update, then the
		/// coroutines whose wait is over.
		/// </summary>
		public static void Step ()
		{
			Time.frameCount++;
			Time.now += Time.deltaTime;
			var behaviours = ActiveObjects.SelectMany (g => g.components).OfType<MonoBehaviour> ().ToList ();
			foreach (MonoBehaviour b in behaviours.Where (b => !b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy).ToList ())
			{
				b.started = true;
				if (Call (b, "Start") is IEnumerator routine) b.StartCoroutine (routine);
			}
			foreach (MonoBehaviour b in behaviours)
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call (b, "Update");
			foreach (Coroutine c in coroutines.ToList ())
				if (!c.done && c.Ready) c.Advance ();
			coroutines.RemoveAll (c => c.done);
			Input.EndFrame ();
		}

		internal static MethodInfo Find (Type type, string name, int parameters)
		{
			if (methods.TryGetValue ((type, name, parameters), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == parameters);
			return methods [(type, name, parameters)] = found;
		}

		internal static object Call (MonoBehaviour b, string name)
		{
			MethodInfo m = Find (b.GetType (), name, 0);
			return m == null ? null : Invoke (b, m, null);
		}

		/// <summary>
		/// As in the engine, an exception in a script is logged and the frame goes on.
		/// </summary>
		internal static object Invoke (object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke (target, args); }
			catch (TargetInvocationException e) { Debug.LogError (e.InnerException); return null; }
		}
	}

	public static class Time
	{
		internal static double now;
		public static int frameCount;
		/// <summary>
		/// A fixed 1/30 s for every frame, so 30 steps make one second of game time; Unity measures
		/// the real frame time.
		/// </summary>
		public static float deltaTime { get { return 1 / 30f; } }
	}

	public enum KeyCode { Mouse0, Mouse1, Mouse2 }

	/// <summary>
	/// Input as the host sets it; down and up are the changes since the last frame.
	/// </summary>
	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float> ();
		static HashSet<object> held = new HashSet<object> (), heldLastFrame = new HashSet<object> ();
		public static Vector3 mousePosition;

		public static float GetAxis (string axisName) { return axes.TryGetValue (axisName, out float v) ? v : 0; }
		public static bool GetButtonDown (string buttonName) { return held.Contains (buttonName) && !heldLastFrame.Contains (buttonName); }
		public static bool GetKeyDown (KeyCode key) { return held.Contains (key) && !heldLastFrame.Contains (key); }
		public static bool GetKeyUp (KeyCode key) { return !held.Contains (key) && heldLastFrame.Contains (key); }

		public static void SetAxis (string axisName, float value) { axes [axisName] = value; }
		public static void SetHeld (object buttonOrKey, bool down) { if (down) held.Add (buttonOrKey); else held.Remove (buttonOrKey); }
		internal static void EndFrame () { heldLastFrame = new HashSet<object> (held); }
		internal static void Reset () { axes.Clear (); held.Clear (); heldLastFrame.Clear (); mousePosition = new Vector3 (0, 0); }
	}

	public struct Resolution { public int width, height; }

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen;

		public static Resolution[] resolutions
		{
			// A fixed list of three, unlike Unity, which reports the display's supported modes.
			get { return new [] { new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } }; }
		}

		public static void SetResolution (int newWidth, int newHeight, bool full)
		{
			width = newWidth;
			height = newHeight;
			fullScreen = full;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The first active Camera found, with no check of its tag, unlike Unity, which returns the
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return (Camera) FindObjectOfType (typeof (Camera)); } }
		/// <summary>
		/// Returns the point unchanged, where Unity projects it through the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint (Vector3 position) { return position; }
		public Ray ScreenPointToRay (Vector3 position) { return new Ray { origin = new Vector3 (position.x, position.y, -1000) }; }
	}

	public struct Ray { public Vector3 origin; }
	public struct RaycastHit { public BoxCollider collider; }
	public struct LayerMask
	{
		public int value;
		public static implicit operator int (LayerMask mask) { return mask.value; }
	}

	public class BoxCollider : Component
	{
		public Vector3 size;
	}

	public static class Physics
	{
		/// <summary>
		/// The rays go straight into the screen, so a hit is a collider of a layer in the mask
		/// whose box holds the ray's x and y.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			// Distance and direction are ignored, and the first matching collider in scene order
			// wins, unlike Unity, which casts along the ray and returns the nearest hit.
			hit = new RaycastHit {
				collider = EngineHost.ActiveObjects.Where (g => (layerMask & (1 << g.layer)) != 0).SelectMany (g => g.components).OfType<BoxCollider> ()
					.FirstOrDefault (c => Math.Abs (ray.origin.x - c.transform.position.x) <= c.size.x / 2 && Math.Abs (ray.origin.y - c.transform.position.y) <= c.size.y / 2)
			};
			return hit.collider != null;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject> ();

		/// <summary>
		/// A registered prefab, else the text of dataPath/Resources/PATH.txt, else null.
		/// </summary>
		public static Object Load (string path, Type type = null)
		{
			// The type argument is ignored, and only registered prefabs and .txt files on disk can
			// be loaded, unlike Unity, which loads built assets from Resources folders.
			if (prefabs.TryGetValue (path, out GameObject prefab)) return prefab;
			string file = Application.dataPath + "/Resources/" + path + ".txt";
			return File.Exists (file) ? new TextAsset { name = path, text = File.ReadAllText (file) } : null;
		}
	}

	public static class Application
	{
		public static string dataPath = AppContext.BaseDirectory + "Assets";

		public static void OpenURL (string url) { Debug.Log ("open " + url); }
		/// <summary>
		/// Ends the host's command loop through EngineHost.quit, where Unity closes the player.
		/// </summary>
		public static void Quit () { Debug.Log ("quit"); EngineHost.quit = true; }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogWarning (object message) { Console.WriteLine (message); }
		public static void LogError (object message) { Console.WriteLine ("error: " + message); }
	}

	/// <summary>
	/// Saved settings, written to a file of "key=value" lines on each change.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string> ();
		static string path;

		internal static void Open (string file)
		{
			path = file;
			values = File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=', 2)).ToDictionary (p => p [0], p => p [1]) : new Dictionary<string, string> ();
		}

		/// <summary>
		/// Each SetInt, SetString and DeleteKey rewrites the whole file at once, whereas Unity
		/// writes to disk on PlayerPrefs.Save and on quit.
		/// </summary>
		static void Save () { if (path != null) File.WriteAllLines (path, values.Select (p => p.Key + "=" + p.Value)); }

		public static int GetInt (string key, int defaultValue = 0) { return values.TryGetValue (key, out string v) ? int.Parse (v) : defaultValue; }
		public static string GetString (string key, string defaultValue = "") { return values.TryGetValue (key, out string v) ? v : defaultValue; }
		public static void SetInt (string key, int value) { SetString (key, value.ToString ()); }
		public static void SetString (string key, string value) { values [key] = value; Save (); }
		public static void DeleteKey (string key) { values.Remove (key); Save (); }
	}

	public static class Random
	{
		static System.Random generator = new System.Random (0);
		public static int seed { set { generator = new System.Random (value); } }
		public static int Range (int min, int max) { return generator.Next (min, max); }
		public static float Range (float min, float max) { return min + (float) generator.NextDouble () * (max - min); }
	}

	public static class Mathf
	{
		public static int CeilToInt (float f) { return (int) Math.Ceiling (f); }
		public static int FloorToInt (float f) { return (int) Math.Floor (f); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float f) { return new Vector3 (a.x * f, a.y * f, a.z * f); }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		static Quaternion AngleAxis (float degrees, Vector3 axis)
		{
			double half = degrees * Math.PI / 360;
			float s = (float) Math.Sin (half);
			return new Quaternion (axis.x * s, axis.y * s, axis.z * s, (float) Math.Cos (half));
		}

		/// <summary>
		/// Turns about z, then x, then y.
		/// </summary>
		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis (y, new Vector3 (0, 1, 0)) * AngleAxis (x, new Vector3 (1, 0, 0)) * AngleAxis (z, new Vector3 (0, 0, 1));
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			var u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Cross (u, v) * 2;
			return v + t * q.w + Cross (u, t);
		}

		static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color (1, 1, 1); } }
		public static Color Lerp (Color from, Color to, float t)
		{
			return new Color (from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	public class AudioClip : Object
	{
		public AudioClip (string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip loadedClip;
		// As in the engine, another clip stops the source until Play.
		public AudioClip clip { get { return loadedClip; } set { if (value != loadedClip) isPlaying = false; loadedClip = value; } }
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only sets the flag: no sound is made, and isPlaying stays true past the clip's end,
		/// unlike Unity.
		/// </summary>
		public void Play () { isPlaying = true; }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		public void AddField (string fieldName, string value) { fields.Add (new KeyValuePair<string, string> (fieldName, value)); }
	}

	/// <summary>
	/// A real HTTP request, made at once; the setting WWW_HOST (e.g. http://127.0.0.1:8085)
	/// replaces the scheme and host of every URL. An unreachable server gives empty text.
	/// </summary>
	public class WWW
	{
		public static string host = Environment.GetEnvironmentVariable ("WWW_HOST");
		public string text = string.Empty;

		public WWW (string url, WWWForm form = null)
		{
			if (!string.IsNullOrEmpty (host)) url = host.TrimEnd ('/') + new Uri (url).PathAndQuery;
			try
			{
				using var client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
				HttpResponseMessage response = form == null ? client.GetAsync (url).Result : client.PostAsync (url, new FormUrlEncodedContent (form.fields)).Result;
				text = response.Content.ReadAsStringAsync ().Result;
			}
			catch (Exception) { }
		}
	}
}
