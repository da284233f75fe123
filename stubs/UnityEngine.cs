// Stand-in for the Unity engine (a host no registry serves): only the members the scripts call, plus the host's frame loop (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {
		internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		public string name;
		public static implicit operator bool (Object o) => o != null;

		/// <summary>
		/// Only a GameObject can be cloned here, since any other Object fails the cast, while
		/// Unity's Instantiate also clones components and other assets.
		/// </summary>
		public static Object Instantiate (Object original) {
			var src = ((GameObject)original).transform;
			return Instantiate(original, src.position, src.rotation);
		}

		// The clone is placed before it is activated, so its OnEnable sees where it stands.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var src = (GameObject)original;
			var obj = new GameObject(src.name + "(Clone)") { layer = src.layer };
			obj.SetActive(false);
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.transform.localScale = src.transform.localScale;
			// Only components are copied, with each field declared below MonoBehaviour or
			// Component, private ones too, and the clone is always activated; Unity copies
			// serialized fields, clones child objects and keeps the original's active state.
			foreach (var c in src.components.Skip(1)) {
				var copy = obj.AddComponent(c.GetType());
				for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(Any | BindingFlags.DeclaredOnly))
						f.SetValue(copy, f.GetValue(c));
			}
			obj.SetActive(true);
			return obj;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public int layer;
		public bool activeSelf { get; private set; }
		public Transform transform => (Transform)components[0];

		public GameObject (string name) {
			this.name = name;
			activeSelf = true;
			AddComponent<Transform>();
			scene.Add(this);
		}

		/// <summary>
		/// Matches the name exactly; Unity's Find also accepts a path such as Parent/Child.
		/// </summary>
		public static GameObject Find (string name) => scene.FirstOrDefault(o => o.activeSelf && o.name == name);

		public T GetComponent<T> () where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent (Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (activeSelf) Wake(c);
			return c;
		}

		void Wake (Component c) {
			var b = c as MonoBehaviour;
			if (b == null) return;
			if (!b.awake) { b.awake = true; b.Call("Awake"); }
			b.Call("OnEnable");
		}

		public void SetActive (bool value) {
			if (value == activeSelf) return;
			activeSelf = value;
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) {
				if (value) Wake(b);
				else { b.routines.Clear(); b.Call("OnDisable"); }
			}
		}

		internal void Broadcast (string method, object arg) {
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				if (activeSelf) b.Call(method, arg);
		}

		public void SendMessage (string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) {
				var m = b.GetType().GetMethod(method, Any);
				if (m == null) continue;
				received = true;
				var ps = m.GetParameters();
				if (ps.Length == 0) m.Invoke(b, null);
				else if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) m.Invoke(b, new[] { value });
				else Debug.LogError("Failed to call function " + method + " of class " + b.GetType().Name);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage (string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			gameObject.SendMessage(method, value, options);
		}
	}

	public class MonoBehaviour : Component {
		internal bool awake, started;
		internal List<IEnumerator> routines = new List<IEnumerator>();

		public void StartCoroutine (IEnumerator routine) {
			// What the routine yields is never read, so each yield waits exactly one frame; Unity
			// honours yielded instructions such as WaitForSeconds and returns a Coroutine.
			if (routine.MoveNext()) routines.Add(routine);
		}

		public void StopAllCoroutines () { routines.Clear(); }

		internal void Call (string method, object arg = null) {
			var m = GetType().GetMethod(method, Any);
			if (m != null) m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		Transform p;

		public Transform parent {
			get { return p; }
			set { var pos = position; var rot = rotation; p = value; position = pos; rotation = rot; }
		}
		public Vector3 position {
			// Parent scale plays no part here, whereas Unity's world position also scales the
			// local position by the parent's scale.
			get { return p ? p.position + p.rotation * localPosition : localPosition; }
			set { localPosition = p ? Quaternion.Inverse(p.rotation) * (value - p.position) : value; }
		}
		public Quaternion rotation {
			get { return p ? p.rotation * localRotation : localRotation; }
			set { localRotation = p ? Quaternion.Inverse(p.rotation) * value : value; }
		}
		public Vector3 forward => rotation * Vector3.forward;

		public void Translate (Vector3 v) => position += rotation * v;
		public void Rotate (float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
		public void Rotate (Vector3 angles) => Rotate(angles.x, angles.y, angles.z);
		public void LookAt (Transform target) => rotation = Quaternion.LookRotation(target.position - position);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float)Math.Sqrt(Dot(this, this));
		public Vector3 normalized { get { var m = magnitude; return m > 0 ? this / m : zero; } }
		public static float Dot (Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => a * d;
		public static Vector3 operator / (Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public override string ToString () { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		static Quaternion AngleAxis (float degrees, Vector3 axis) {
			float h = degrees * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}
		// Turns about z, then x, then y.
		public static Quaternion Euler (float x, float y, float z) {
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion LookRotation (Vector3 forward) {
			var f = forward.normalized;
			return Euler(-(float)Math.Asin(f.y) * Mathf.Rad2Deg, (float)Math.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
		}
		public static Quaternion Inverse (Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator * (Quaternion q, Vector3 v) {
			var u = new Vector3(q.x, q.y, q.z);
			var t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180, Rad2Deg = 180 / (float)Math.PI;
		public static float Abs (float f) => Math.Abs(f);
		public static float Sin (float f) => (float)Math.Sin(f);
		// A critically damped spring toward target, over Time.deltaTime.
		public static float SmoothDamp (float current, float target, ref float velocity, float smoothTime) {
			float omega = 2f / smoothTime, x = omega * Time.deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target, temp = (velocity + omega * change) * Time.deltaTime;
			velocity = (velocity - omega * temp) * exp;
			return target + (change + temp) * exp;
		}
	}

	public static class Random {
		static System.Random rng = new System.Random();
		public static float Range (float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range (int min, int max) => rng.Next(min, max);
		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.magnitude <= 1) return v;
				}
			}
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine(message);
		public static void LogError (object message) => Console.Error.WriteLine(message);
	}

	public class Camera : Component { public float fieldOfView = 60; }
	public class Renderer : Component { public Material material = new Material(); }
	public class Material : Object { public Color color = new Color(1, 1, 1, 1); public Vector2 mainTextureOffset; }
	public class Texture2D : Object { public int width, height; }
	public class TextAsset : Object { public string text; }
	public class AudioClip : Object { }

	// There is no sound device: the clips played are kept in a list.
	public class AudioSource : Component {
		public List<AudioClip> played = new List<AudioClip>();
		public void PlayOneShot (AudioClip clip) => played.Add(clip);
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		// A push away from the centre lowered by upwardsModifier, fading to nothing at the radius.
		public void AddExplosionForce (float force, Vector3 position, float radius, float upwardsModifier) {
			float distance = Vector3.Distance(transform.position, position);
			if (distance >= radius) return;
			var away = (transform.position - (position - Vector3.up * upwardsModifier)).normalized;
			// The full force over mass goes straight into velocity, like an impulse; Unity's
			// default ForceMode.Force spreads it over one physics step instead.
			velocity += away * force * (1 - distance / radius) / mass;
		}
	}

	// A sphere about its object's position.
	public class Collider : Component {
		public float radius = 0.5f;
		public bool isTrigger;
		internal bool Touches (Vector3 centre, float r) => Vector3.Distance(transform.position, centre) <= radius + r;
	}

	public static class Physics {
		public static Collider[] OverlapSphere (Vector3 position, float radius) {
			return Engine.Colliders().Where(c => c.Touches(position, radius)).ToArray();
		}
	}

	public static class Resources {
		// From a Resources folder in the working directory: PATH.txt, PATH.png or PATH.prefab (one component class name a line).
		public static Object Load (string path) {
			var file = Path.Combine("Resources", path);
			if (File.Exists(file + ".txt")) return new TextAsset { name = path, text = File.ReadAllText(file + ".txt") };
			if (File.Exists(file + ".png")) {
				var b = File.ReadAllBytes(file + ".png");
				return new Texture2D { name = path, width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
			}
			if (!File.Exists(file + ".prefab")) return null;
			// The loaded prefab is itself an inactive object in the scene list; in Unity a prefab
			// asset belongs to no scene.
			var obj = new GameObject(Path.GetFileName(path));
			obj.SetActive(false);
			foreach (var line in File.ReadAllLines(file + ".prefab").Where(l => l.Trim() != ""))
				obj.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line.Trim())).First(t => t != null));
			return obj;
		}
	}

	// The host's part: one frame of Unity's loop a Step.
	public static class Engine {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void Reset () {
			GameObject.scene.Clear();
			touching.Clear();
			Time.time = 0;
		}

		internal static IEnumerable<Collider> Colliders () {
			return GameObject.scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider>()).ToList();
		}

		public static void Step (float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			var colliders = Colliders();
			var now = new HashSet<(Collider, Collider)>(from a in colliders from b in colliders
				where a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && a.Touches(b.transform.position, b.radius) select (a, b));
			// Trigger messages pass between any touching pair where one side is a trigger, with no
			// Rigidbody needed; Unity sends them only when one of the two has a Rigidbody.
			foreach (var pair in now) pair.Item1.gameObject.Broadcast(touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair.Item2);
			foreach (var pair in touching.Except(now)) pair.Item1.gameObject.Broadcast("OnTriggerExit", pair.Item2);
			touching = now;

			var behaviours = GameObject.scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in behaviours.Where(b => !b.started))
				if (b.gameObject.activeSelf) { b.started = true; b.Call("Start"); }
			var routines = behaviours.SelectMany(b => b.routines.Select(r => (b, r))).ToList();
			foreach (var b in behaviours) if (b.gameObject.activeSelf) b.Call("Update");
			foreach (var (b, r) in routines)
				if (b.routines.Contains(r) && !r.MoveNext()) b.routines.Remove(r);
			foreach (var b in behaviours) if (b.gameObject.activeSelf) b.Call("LateUpdate");
		}
	}
}
