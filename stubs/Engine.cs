// Stand-in for the game engine, which is not on these machines and is not rebuilt: objects, components,
// messages, the frame loop and scene loading, doing the plain work that shared/engine.md describes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {
		public virtual string name { get; set; }

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			Instantiate(original, t => { t.position = position; t.rotation = rotation; });
		// The copy is placed before it wakes.
		static T Instantiate<T>(T original, Action<Transform> place) where T : Object {
			// In this stub only GameObjects can be copied: passing a component fails this cast and
			// throws, unlike Unity, which copies the component's object and returns the copied
			// component.
			GameObject o = (GameObject)(Object)original;
			GameObject g = o.Clone();
			g.name = o.name + "(Clone)";
			place?.Invoke(g.transform);
			g.SetActive(o.activeSelf);
			return (T)(Object)g;
		}
		public static void Destroy(Object obj) {
			// In this stub, destroying a component or anything else that is not a GameObject does
			// nothing, unlike Unity, which removes the component.
			if (obj is GameObject g) EngineHost.destroyQueue.Add(g);
		}
		public static void DontDestroyOnLoad(Object obj) {
			(obj as GameObject ?? (obj as Component).gameObject).transform.root.gameObject.kept = true;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, kept, destroyed;
		public string tag = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name, params Type[] types) {
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineHost.objects.Add(this);
			foreach (Type t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
		}
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Turning an object off calls no OnDisable in this stub, unlike Unity, which sends it to
		/// each enabled script that goes inactive.
		/// </summary>
		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Wake();
		}
		// Awake (the first time) and OnEnable on each behaviour that has just become active, parents first.
		void Wake() {
			if (EngineHost.loading) return;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
				if (activeInHierarchy) b.Wake();
			}
			foreach (Transform c in transform.children.ToArray()) {
				if (c.gameObject.activeInHierarchy) c.gameObject.Wake();
			}
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		internal Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));
		Component Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) {
				if (EngineHost.loading) EngineHost.pending.Add(b);
				else if (activeInHierarchy) b.Wake();
			}
			return c;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
		public T[] GetComponentsInChildren<T>() {
			if (!activeInHierarchy) return new T[0];
			return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) received |= b.Call(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
			if (!activeInHierarchy) return;
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform c in transform.children.ToArray()) c.gameObject.BroadcastMessage(methodName, value, options);
		}

		/// <summary>
		/// In this stub, a tag with no matching active object gives null whether or not the tag is
		/// defined, unlike Unity, which throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) =>
			EngineHost.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		// The copy of a hierarchy, inactive at its root until Instantiate sets it.
		internal GameObject Clone() {
			GameObject g = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { tag = tag, active = false };
			g.transform.CopyFrom(transform);
			foreach (Component c in components.Where(c => !(c is Transform))) g.Attach(c.Copy());
			foreach (Transform child in transform.children) {
				GameObject k = child.gameObject.Clone();
				k.transform.SetParent(g.transform, false);
				k.active = child.gameObject.active;
			}
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
		// A copy of this component's settings for a cloned object.
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component {
		/// <summary>
		/// In this stub, changing enabled calls neither OnEnable nor OnDisable, unlike Unity, which
		/// calls them on an active object.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		internal bool live => awoken && enabled && gameObject.activeInHierarchy;
		internal void Wake() {
			if (!awoken) {
				awoken = true;
				Call("Awake", null);
			}
			if (enabled) Call("OnEnable", null);
		}
		// Calls a method of this name, of any access, with the value when it takes one; errors are logged.
		internal bool Call(string method, object value) {
			MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length < 2);
			if (m == null) return false;
			try {
				m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
			return true;
		}
		// A new instance, so field initializers run, with the original's public fields.
		internal override Component Copy() {
			MonoBehaviour b = (MonoBehaviour)Activator.CreateInstance(GetType());
			foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				object v = f.GetValue(this);
				f.SetValue(b, v is Array a ? a.Clone() : v);
			}
			b.enabled = enabled;
			return b;
		}
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { routine = routine, owner = this };
			if (c.Step()) EngineHost.coroutines.Add(c);
			return c;
		}
		public void StopCoroutine(Coroutine routine) => EngineHost.coroutines.Remove(routine);
		public static void print(object message) => Debug.Log(message);
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		float resumeAt;
		long frame;

		// Runs to the next yield; false once the routine has ended.
		internal bool Step() {
			frame = EngineHost.frameCount;
			try {
				if (!routine.MoveNext()) return false;
			} catch (Exception e) {
				Debug.LogException(e);
				return false;
			}
			resumeAt = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0);
			return true;
		}
		internal void Tick() {
			if (owner.gameObject.destroyed || !owner.gameObject.activeInHierarchy) EngineHost.coroutines.Remove(this);
			else if (EngineHost.frameCount > frame && Time.time >= resumeAt && !Step()) EngineHost.coroutines.Remove(this);
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// The engine's own part, driven by the host (the example or a test): frames, scenes, the object list.
	public static class EngineHost {
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static Action<string> sceneBuilder;
		public static string scene;
		internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
		internal static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool loading;
		internal static string sceneToLoad;
		internal static long frameCount;
		static float fixedTime;
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		// Everything gone, as at a new launch of the program.
		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) Remove(g);
			destroyQueue.Clear();
			coroutines.Clear();
			touching.Clear();
			sceneToLoad = scene = null;
			Time.timeScale = 1;
			Time.time = fixedTime = 0;
			Input.Reset();
			Application.platform = RuntimePlatform.WindowsPlayer;
			EventSystems.EventSystem.current.pointerOverUI = false;
		}

		// Destroys all that DontDestroyOnLoad did not keep, builds the scene, then wakes it in the order it was made.
		public static void Load(string name) {
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToArray()) Remove(g);
			scene = name;
			loading = true;
			sceneBuilder(name);
			loading = false;
			foreach (MonoBehaviour b in pending.ToArray()) {
				if (!b.awoken && b.gameObject.activeInHierarchy) b.Wake();
			}
			pending.Clear();
		}

		/// <summary>
		/// Removal calls no OnDestroy in this stub, unlike Unity, which sends it to the scripts of
		/// each destroyed object.
		/// </summary>
		static void Remove(GameObject g) {
			foreach (Transform c in g.transform.children.ToArray()) Remove(c.gameObject);
			g.transform.SetParent(null, false);
			g.destroyed = true;
			objects.Remove(g);
		}

		static MonoBehaviour[] Live() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.live).ToArray();
		internal static T[] Active<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

		// One frame of dt seconds: physics steps on scaled time, Start, Update, coroutines, animations, destroys.
		public static void Frame(float dt = 1f / 60) {
			frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime) PhysicsStep();
			MonoBehaviour[] live = Live();
			foreach (MonoBehaviour b in live.Where(b => !b.started)) {
				if (!b.live) continue;
				b.started = true;
				b.Call("Start", null);
			}
			foreach (MonoBehaviour b in live) {
				if (b.live) b.Call("Update", null);
			}
			foreach (Coroutine c in coroutines.ToArray()) c.Tick();
			foreach (Animation a in Active<Animation>()) a.Tick(Time.deltaTime);
			foreach (GameObject g in destroyQueue.ToArray()) {
				if (!g.destroyed) Remove(g);
			}
			destroyQueue.Clear();
			Input.EndFrame();
			if (sceneToLoad != null) {
				string n = sceneToLoad;
				sceneToLoad = null;
				Load(n);
			}
		}

		// FixedUpdate, bodies moved by their velocity, then trigger enter and exit for each non-static body.
		static void PhysicsStep() {
			foreach (MonoBehaviour b in Live()) b.Call("FixedUpdate", null);
			foreach (Rigidbody2D r in Active<Rigidbody2D>().Where(r => r.bodyType != RigidbodyType2D.Static)) {
				r.position += r.velocity * Time.fixedDeltaTime;
				r.transform.Rotate(0, 0, r.angularVelocity * Time.fixedDeltaTime);
			}
			Collider2D[] cols = Active<Collider2D>().Where(c => c.enabled).ToArray();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D c in cols) {
				Rigidbody2D r = c.GetComponentInParent<Rigidbody2D>();
				if (r == null || r.bodyType == RigidbodyType2D.Static) continue;
				foreach (Collider2D t in cols.Where(t => t.isTrigger && t.GetComponentInParent<Rigidbody2D>() != r)) {
					if (c.Overlaps(t)) now.Add((c, t));
				}
			}
			foreach ((Collider2D c, Collider2D t) in now.Except(touching).ToArray()) Trigger("OnTriggerEnter2D", c, t);
			foreach ((Collider2D c, Collider2D t) in touching.Except(now).ToArray()) Trigger("OnTriggerExit2D", c, t);
			touching = now;
		}
		// To each collider's object and to the object of the body it is attached to, with the other collider.
		static void Trigger(string message, Collider2D c, Collider2D t) {
			foreach ((Collider2D self, Collider2D other) in new[] { (t, c), (c, t) }) {
				if (self.gameObject.destroyed || other.gameObject.destroyed) continue;
				self.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
				GameObject body = self.GetComponentInParent<Rigidbody2D>()?.gameObject;
				if (body != null && body != self.gameObject) body.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
