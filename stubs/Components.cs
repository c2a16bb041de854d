// Stand-in for the game engine, which is not on these machines and is not rebuilt: the camera, a plain 2D
// physics step, animation events, sound, renderers and UI components, as shared/engine.md describes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	// Orthographic, looking down z: one pixel is 2 * orthographicSize / pixelHeight world units.
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public int pixelWidth, pixelHeight;
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
		float unit => 2 * orthographicSize / pixelHeight;
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - pixelWidth / 2f) * unit, c.y + (p.y - pixelHeight / 2f) * unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unit + pixelWidth / 2f, (p.y - c.y) / unit + pixelHeight / 2f, p.z - c.z);
		}
	}

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	// No gravity and no collisions: a body that is not static moves by its velocity each physics step.
	public class Rigidbody2D : Component {
		public RigidbodyType2D bodyType;
		public Vector2 velocity;
		public float angularVelocity;
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		public void MovePosition(Vector2 p) => position = p;
		public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
	}

	public enum ForceMode { Force, Impulse }

	// No 3D physics runs: a force only changes the velocity.
	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime;
	}

	public class Collider : Component { }

	public class Collider2D : Behaviour {
		public bool isTrigger;

		// The box in the world; a turned box is taken by its bounds.
		(Vector2 min, Vector2 max) Bounds() {
			Vector2 size = (this as BoxCollider2D)?.size ?? Vector2.zero;
			Vector3 s = transform.lossyScale;
			float hx = MathF.Abs(size.x * s.x) / 2, hy = MathF.Abs(size.y * s.y) / 2, r = transform.eulerAngles.z * MathF.PI / 180;
			float c = MathF.Abs(MathF.Cos(r)), n = MathF.Abs(MathF.Sin(r));
			Vector2 e = new Vector2(c * hx + n * hy, n * hx + c * hy), p = transform.position;
			return (p - e, p + e);
		}
		internal bool Overlaps(Collider2D other) {
			(Vector2 a, Vector2 b) = Bounds();
			(Vector2 c, Vector2 d) = other.Bounds();
			return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y;
		}
		internal bool Contains(Vector2 p) {
			(Vector2 a, Vector2 b) = Bounds();
			return a.x <= p.x && p.x <= b.x && a.y <= p.y && p.y <= b.y;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
	}

	public static class Physics2D {
		public static Collider2D OverlapPoint(Vector2 point) => EngineHost.Active<Collider2D>().LastOrDefault(c => c.enabled && c.Contains(point));
	}

	public class AnimationEvent {
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object {
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) => events.Add(evt);
		public float length => events.Max(e => e.time);
	}

	// A playing clip sends each event to this object as its time passes, and ends after its last one.
	public class Animation : Behaviour {
		public AnimationClip clip;
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		AnimationClip playing;
		float time;

		public void AddClip(AnimationClip clip, string newName) {
			clip.name = newName;
			clips[newName] = clip;
		}
		public AnimationClip GetClip(string name) => clips.GetValueOrDefault(name);
		public void Play() {
			playing = clip;
			time = 0;
		}
		public void Stop() => playing = null;
		internal void Tick(float dt) {
			AnimationClip c = playing;
			if (c == null) return;
			float from = time;
			time += dt;
			foreach (AnimationEvent e in c.events.Where(e => (e.time > from || from == 0) && e.time <= time)) {
				if (playing == c) SendMessage(e.functionName);
			}
			if (playing == c && time >= c.length) playing = null;
		}
		internal override Component Copy() {
			Animation a = (Animation)base.Copy();
			a.clips = new Dictionary<string, AnimationClip>(clips);
			return a;
		}
	}

	public class Animator : Behaviour {
		internal string trigger;
		public void SetTrigger(string name) => trigger = name;
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component {
		public Color color = Color.white;
	}

	public class Material {
		public Vector2 mainTextureOffset;
	}

	public class MeshRenderer : Component {
		public Material material = new Material();
		internal override Component Copy() {
			MeshRenderer m = (MeshRenderer)base.Copy();
			m.material = new Material { mainTextureOffset = material.mainTextureOffset };
			return m;
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class InputField : Behaviour {
		public string text = "";
	}

	public class Slider : Behaviour {
		float current;
		// The Inspector's On Value Changed: called whenever the value changes.
		public Action<float> onValueChanged;
		public float value {
			get => current;
			set {
				if (current == value) return;
				current = value;
				onValueChanged?.Invoke(value);
			}
		}
	}
}
