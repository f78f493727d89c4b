// A plain stand-in for the Unity engine, not Unity: what the game's scripts call, and what a host needs to run them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
		/// <summary>
		/// Gives only x and y to two decimals; Unity's Vector3 prints z as well.
		/// </summary>
		public override string ToString() => $"({x:0.00}, {y:0.00})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Rect {
		/// <summary>
		/// Ignores its arguments; Unity's Rect keeps x, y, width and height.
		/// </summary>
		public Rect(float x, float y, float width, float height) { }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white = new Color(1, 1, 1, 1), yellow = new Color(1, 1, 0, 1);
	}

	public enum TouchPhase { Began, Ended, Canceled }
	public enum KeyCode { Return, Backspace }
	public struct Touch { public TouchPhase phase; }

	public class Object {
		public string name;

		/// <summary>
		/// Casts to GameObject, so passing a component throws here, while Unity would remove just
		/// that component.
		/// </summary>
		public static void Destroy(Object obj) { Engine.dead.Add((GameObject)obj); }

		// A live copy of the original's object and its components, at the root of the scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var from = ((Component)original).gameObject;
			var copy = new GameObject(from.name) { tag = from.tag };
			copy.components.Clear();
			foreach (var c in from.components) {
				var part = (Component)c.MemberwiseClone();
				part.gameObject = copy;
				if (part is MonoBehaviour b) b.started = false;
				copy.components.Add(part);
			}
			copy.transform.parent = null;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy.components[from.components.IndexOf((Component)original)];
		}
	}

	public class GameObject : Object {
		public static List<GameObject> all = new();
		public List<Component> components = new();
		public string tag = "Untagged";
		public bool active = true;

		public GameObject(string name) { this.name = name; AddComponent<Transform>(); all.Add(this); }
		public Transform transform => (Transform)components[0];
		public Camera camera => GetComponent<Camera>();
		public bool live => active && (transform.parent == null || transform.parent.gameObject.live);

		public T AddComponent<T>() where T : Component, new() => AddComponent(new T());
		public T AddComponent<T>(T component) where T : Component { component.gameObject = this; components.Add(component); return component; }
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		/// <summary>
		/// Finds hidden objects too, unlike Unity's GameObject.Find, which returns only active
		/// ones.
		/// </summary>
		public static GameObject Find(string name) => all.FirstOrDefault(o => o.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(o => o.live && o.tag == tag).ToArray();

		public void SendMessage(string method, params object[] args) {
			foreach (var b in components.OfType<MonoBehaviour>().ToArray()) b.Call(method, args);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public bool active { get => gameObject.active; set => gameObject.active = value; }
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
		public Rigidbody2D rigidbody2D => gameObject.GetComponent<Rigidbody2D>();
		public GUIText guiText => gameObject.GetComponent<GUIText>();
	}

	// A parent hides its children; it does not move them.
	public class Transform : Component {
		public Transform parent;
		public Vector3 position;
		public Quaternion rotation;
		/// <summary>
		/// Same as position even under a parent, unlike Unity, where localPosition is relative to
		/// the parent.
		/// </summary>
		public Vector3 localPosition { get => position; set => position = value; }
		public Quaternion localRotation { get => rotation; set => rotation = value; }
		public Vector3 up { get { var q = rotation; return new Vector3(2 * (q.x * q.y - q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z), 0); } }
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public virtual void StartCoroutine_Auto(IEnumerator routine) { Engine.Resume(new Engine.Routine { owner = this, body = routine }); }
		public virtual void InvokeRepeating(string method, float time, float repeatRate) {
			Engine.invokes.Add(new Engine.Routine { owner = this, name = method, wake = Time.time + time, rate = repeatRate });
		}

		// A message: calls the script's method of that name; a coroutine starts, an exception is logged.
		internal void Call(string method, params object[] args) {
			// GetMethod without binding flags finds public methods only, while Unity also calls
			// private Start, Update and message methods.
			var m = GetType().GetMethod(method);
			if (m != null && m.GetParameters().Length == args.Length)
				Engine.Try(this, method, () => { if (m.Invoke(this, args) is IEnumerator r) StartCoroutine_Auto(r); });
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity, force;
		public float mass = 1, gravityScale = 1;

		public virtual void AddForce(Vector2 add) { force.x += add.x; force.y += add.y; }
	}

	// A box collider: size and offset around its object's position.
	public class Collider2D : Component {
		public Vector2 size = new Vector2(1, 1), offset;
		public bool isTrigger;
	}

	public class Collision2D { public Transform transform; }
	public class Camera : Component { public float aspect; }
	public class AudioClip : Object { }
	public class Texture2D : Object { }
	public class GUISkin : Object { }
	public class Material { public Color color; }
	public class WaitForSeconds { public float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	public class AudioSource : Component {
		public virtual void PlayOneShot(AudioClip clip) { Debug.Log("Sound " + clip?.name); }
	}

	public class GUIText : Component {
		public string text;
		public Material material = new();
		public Vector2 pixelOffset;
	}

	// A real HTTP GET; its text is the body, empty on failure.
	public class WWW {
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
		public string text = "";

		public WWW(string url) {
			// Blocks until the response arrives; Unity's WWW loads in the background and is polled
			// or yielded on.
			try { text = client.GetStringAsync(url).Result; }
			catch (Exception e) { Debug.Log("WWW " + url + ": " + e.GetBaseException().Message); }
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time {
		public static float timeScale = 1, time, deltaTime;
	}

	public static class Screen {
		public static int width = 960, height = 600;
	}

	public static class Input {
		public static List<Touch> touches = new();
		public static HashSet<string> buttons = new();
		public static HashSet<KeyCode> keys = new();
		public static string inputString = "";
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetButton(string name) => buttons.Contains(name);
		public static bool GetKey(KeyCode key) => keys.Contains(key);
	}

	public static class Application {
		public static string[] levels;
		public static Action<string> build;
		public static int loadedLevel;
		public static bool quit;
		internal static string next;

		public static void LoadLevel(string name) { next = name; }
		public static void LoadLevel(int index) { next = levels[index]; }
		public static void Quit() { quit = true; }
	}

	// OnGUI draws text lines for the host; a button is clicked in the frame that the host names it.
	public static class GUI {
		public static Color color;
		public static GUISkin skin;
		public static bool enabled;
		public static List<string> lines = new();
		public static string click;

		public static void Label(Rect position, string text) { lines.Add(text); }
		public static void Box(Rect position, string text) { lines.Add(text); }
		public static void DrawTexture(Rect position, Texture2D image) { lines.Add($"{image?.name} alpha {color.a:0.0}"); }
		public static bool Button(Rect position, string text) {
			lines.Add("[" + text + "]" + (enabled ? "" : " disabled"));
			return enabled && text == click;
		}
		public static string TextField(Rect position, string text, int maxLength) {
			text += Input.inputString;
			if (Input.GetKey(KeyCode.Backspace) && text.Length > 0) text = text.Substring(0, text.Length - 1);
			if (text.Length > maxLength) text = text.Substring(0, maxLength);
			lines.Add("[" + text + "|]");
			return text;
		}
	}

	public static class GUILayout {
		public static void BeginVertical() { }
		public static void EndVertical() { }
	}

	// The host's side: one frame of the scene, a 60th of a second of game time.
	public static class Engine {
		public class Routine { public MonoBehaviour owner; public IEnumerator body; public string name; public float wake, rate; public int frame; }
		public static List<Routine> routines = new(), invokes = new();
		public static List<GameObject> dead = new();
		static HashSet<(Collider2D, Collider2D)> contacts = new();
		static int frame;

		public static void Frame() {
			frame++;
			// Each frame is a fixed 60th of a second scaled by timeScale, unlike Unity, where
			// deltaTime follows real frame time.
			Time.time += Time.deltaTime = Time.timeScale / 60;
			foreach (var b in Live<MonoBehaviour>().Where(b => !b.started)) { b.started = true; b.Call("Start"); }
			foreach (var b in Live<MonoBehaviour>()) b.Call("Update");
			foreach (var i in invokes.Where(i => Time.time >= i.wake && i.owner.gameObject.live).ToArray()) {
				i.wake += i.rate;
				i.owner.Call(i.name);
			}
			foreach (var r in routines.Where(r => r.frame < frame && Time.time >= r.wake).ToArray()) {
				routines.Remove(r);
				if (r.owner.gameObject.live) Resume(r);
			}
			Physics();
			GUI.lines.Clear();
			GUI.color = Color.white;
			GUI.enabled = true;
			foreach (var b in Live<MonoBehaviour>()) b.Call("OnGUI");
			foreach (var o in dead) { o.active = false; GameObject.all.Remove(o); }
			dead.Clear();
			Input.inputString = "";
			GUI.click = null;
			if (Application.next == null) return;
			GameObject.all.Clear();
			routines.Clear();
			invokes.Clear();
			Application.loadedLevel = Array.IndexOf(Application.levels, Application.next);
			Debug.Log("Level " + Application.next);
			Application.build(Application.next);
			Application.next = null;
		}

		static T[] Live<T>() => GameObject.all.Where(o => o.live).SelectMany(o => o.components.OfType<T>()).ToArray();

		// Runs a coroutine to its next yield: WaitForSeconds waits that much game time, anything else a frame.
		internal static void Resume(Routine r) {
			r.name ??= r.body.GetType().Name.Split('<', '>')[1];
			bool more = false;
			Try(r.owner, r.name, () => more = r.body.MoveNext());
			if (!more) return;
			r.wake = Time.time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
			r.frame = frame;
			routines.Add(r);
		}

		internal static void Try(MonoBehaviour owner, string method, Action action) {
			try { action(); }
			catch (Exception e) { Debug.Log($"{(e.InnerException ?? e).GetType().Name} in {owner.GetType().Name}.{method}"); }
		}

		// Forces and gravity move the bodies; boxes of two objects that begin to overlap send one message each way.
		static void Physics() {
			foreach (var body in Live<Rigidbody2D>()) {
				float dt = Time.deltaTime;
				body.velocity.x += body.force.x / body.mass * dt;
				body.velocity.y += (body.force.y / body.mass - 9.81f * body.gravityScale) * dt;
				body.force = new Vector2();
				body.transform.position.x += body.velocity.x * dt;
				body.transform.position.y += body.velocity.y * dt;
			}
			// Only enter messages are sent, with no stay or exit ones, and solid boxes that
			// overlap are not pushed apart, unlike Unity's 2D physics.
			var boxes = Live<Collider2D>();
			var now = new HashSet<(Collider2D, Collider2D)>();
			foreach (var a in boxes)
				foreach (var b in boxes.SkipWhile(b => b != a).Skip(1)) {
					Vector3 p = a.transform.position, q = b.transform.position;
					if (a.gameObject == b.gameObject || Math.Abs(p.x + a.offset.x - q.x - b.offset.x) * 2 >= a.size.x + b.size.x
						|| Math.Abs(p.y + a.offset.y - q.y - b.offset.y) * 2 >= a.size.y + b.size.y || !now.Add((a, b)) || contacts.Contains((a, b)))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					foreach (var (self, other) in new[] { (a, b), (b, a) })
						self.gameObject.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? other : new Collision2D { transform = other.transform });
				}
			contacts = now;
		}
	}
}
