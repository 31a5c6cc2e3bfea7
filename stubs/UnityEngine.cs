// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI), which cannot run here. It is not a
// rebuilt engine: it holds only the members that the game calls, plus Player, which runs frames on
// a fixed step as Unity's player loop would (Start, Update, coroutines, delayed Destroy, audio).
// Nothing is drawn; each sound that plays is printed as a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI {
}

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static Object Instantiate(Object original) {
			// Unity's Instantiate copies any Object, a component included; here only a GameObject
			// can be copied, and anything else throws InvalidCastException.
			return ((GameObject)original).Clone(null);
		}
		public static void Destroy(Object obj, float t = 0f) {
			Player.doomed.Add((obj, Time.time + t));
		}
		internal virtual void DestroyNow() {
			destroyed = true;
		}
		// As in Unity, a destroyed object equals null and converts to false.
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object obj) { return obj != null; }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) {
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
		}
		internal bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable is called; only the flag that Player.Run reads is
		/// set.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Attach((Component)Activator.CreateInstance(type, true)); }
		Component Attach(Component component) {
			component.gameObject = this;
			component.name = name;
			components.Add(component);
			(component as MonoBehaviour)?.Call("Awake");
			return component;
		}
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() where T : Component {
			// Inactive children are included here, while Unity's overload without arguments skips
			// them.
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}
		public void SendMessage(string methodName) {
			// A message that no behaviour receives is dropped silently here; Unity's default logs
			// an error.
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				behaviour.Call(methodName);
		}
		// Copies this object with its components and children, as Instantiate does.
		internal GameObject Clone(Transform parent) {
			GameObject clone = new GameObject(parent == null ? name + "(Clone)" : name);
			clone.activeSelf = activeSelf;
			clone.transform.parent = parent;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			foreach (Component component in components.Where(c => !(c is Transform)))
				clone.Attach(component.Copy());
			foreach (Transform child in transform.children)
				child.gameObject.Clone(clone.transform);
			return clone;
		}
		internal override void DestroyNow() {
			if (destroyed)
				return;
			base.DestroyNow();
			all.Remove(this);
			transform.parentTransform?.children.Remove(transform);
			foreach (Transform child in transform.children.ToList())
				child.gameObject.DestroyNow();
			foreach (Component component in components)
				component.destroyed = true;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
		internal override void DestroyNow() {
			base.DestroyNow();
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// Unity finds Awake, Start, Update and message receivers by name, whatever their access.
		internal void Call(string methodName) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(this, null);
		}
		internal override Component Copy() {
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			return copy;
		}
		public void StartCoroutine(IEnumerator routine) { Player.Resume(this, routine); }
	}

	/// <summary>
	/// Runs frames on a fixed step. Not part of Unity's API: it is the player loop that the example
	/// and the tests drive.
	/// </summary>
	public static class Player {
		public const float Step = 0.02f;
		static List<(MonoBehaviour owner, IEnumerator routine, float wake)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
		internal static List<(Object obj, float at)> doomed = new List<(Object, float)>();

		public static void Run(float seconds) {
			for (int frame = (int)Math.Round(seconds / Step); frame > 0; frame--) {
				Time.deltaTime = Step;
				Time.time += Step;
				List<MonoBehaviour> behaviours = GameObject.all.Where(g => g.activeInHierarchy)
					.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
				foreach (MonoBehaviour behaviour in behaviours.Where(b => b)) {
					if (!behaviour.started) {
						behaviour.started = true;
						behaviour.Call("Start");
					}
					behaviour.Call("Update");
				}
				foreach (var coroutine in coroutines.Where(c => c.wake <= Time.time).ToList()) {
					coroutines.Remove(coroutine);
					Resume(coroutine.owner, coroutine.routine);
				}
				foreach (var item in doomed.Where(d => d.at <= Time.time).ToList()) {
					doomed.Remove(item);
					item.obj.DestroyNow();
				}
			}
		}
		// Runs a coroutine up to its next yield; it stops with its owner.
		internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
			if (owner && routine.MoveNext())
				coroutines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
		}
		/// <summary>Unloads the scene: every object is destroyed and the clock starts again.</summary>
		public static void Reset() {
			foreach (GameObject gameObject in GameObject.all.ToList())
				gameObject.DestroyNow();
			coroutines.Clear();
			doomed.Clear();
			Time.time = 0f;
		}
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		internal Transform parentTransform;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		public Vector3 position {
			// World position only adds the parents' positions; unlike Unity, parent rotation and
			// scale are ignored.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public Quaternion rotation {
			get { return parent == null ? localRotation : Quaternion.Euler(parent.rotation.eulerAngles + localRotation.eulerAngles); }
			set { localRotation = parent == null ? value : Quaternion.Euler(value.eulerAngles - parent.rotation.eulerAngles); }
		}
		// A new parent keeps the world position and rotation.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return $"({x:0.##}, {y:0.##}, {z:0.##})"; }
	}

	/// <summary>Keeps Euler angles, each in 0..360, which is all that a 2D game turns.</summary>
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion Euler(Vector3 euler) {
			return new Quaternion { eulerAngles = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)) };
		}
		static float Wrap(float angle) { return (angle % 360f + 360f) % 360f; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Bounds {
		public Vector3 size;
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
	}

	public static class Time {
		public static float deltaTime;
		public static float time;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Sprite : Object {
		public Bounds bounds;
		/// <summary>A sprite asset of the given name and size in world units.</summary>
		public Sprite(string name, float width, float height) {
			this.name = name;
			bounds.size = new Vector3(width, height, 0f);
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public int sortingOrder;
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
	}

	public class TextMesh : Component {
		public string text;
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> parameters = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out bool value) && value; }
		// No state machine consumes it here, so a trigger stays set.
		public void SetTrigger(string name) { parameters[name] = true; }
		internal override Component Copy() {
			Animator copy = (Animator)base.Copy();
			copy.parameters = new Dictionary<string, bool>(parameters);
			return copy;
		}
	}

	public class AudioClip : Object {
		public float length;
		internal string file;
		/// <summary>A clip asset of the given name and length in seconds.</summary>
		public AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>Plays on the stand-in's clock: a clip stops after its length unless it loops.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		bool playing, paused;
		float startedAt, pausedAt;

		public bool isPlaying {
			get { return playing && !paused && clip != null && (loop || Time.time - startedAt < clip.length); }
		}
		public void Play() {
			playing = true;
			paused = false;
			startedAt = Time.time;
			Console.WriteLine("[sound] " + clip.name + (clip.file == null ? "" : " (" + clip.file + ")"));
		}
		public void Stop() { playing = false; }
		public void Pause() {
			if (!paused) {
				paused = true;
				pausedAt = Time.time;
			}
		}
		public void UnPause() {
			if (paused) {
				paused = false;
				startedAt += Time.time - pausedAt;
			}
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour {
		public float orthographicSize;
		public float aspect;
		public static Camera main {
			// Unity returns the first enabled camera tagged MainCamera; here it is the first
			// camera on any object, with no tag, enabled or active check.
			get { return GameObject.all.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
	}

	public static class Resources {
		/// <summary>
		/// Loads an AudioClip from a file under Resources/ next to the program, whatever its
		/// extension; a file holds no sound here, so every clip lasts one second.
		/// </summary>
		public static T Load<T>(string path) where T : Object {
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null)
				return null;
			// Only a request for AudioClip or one of its base types gets a clip back; any other
			// type gives null even when a file matches.
			return new AudioClip(Path.GetFileName(path), 1f) { file = Path.GetRelativePath(AppContext.BaseDirectory, file) } as T;
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> values = new Dictionary<string, int>();
		/// <summary>
		/// Values live in memory for this run only, while Unity keeps them in persistent storage.
		/// </summary>
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out int value) ? value : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
	}
}
