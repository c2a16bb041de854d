// Stand-in for the game engine, which is not on these machines and is not rebuilt: transforms and the
// value types the scripts use, in 2D (rotation about z only), as shared/engine.md describes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Vector3 localPosition;
		internal float localAngle;
		Vector3 scale = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public void SetParent(Transform p) => SetParent(p, true);
		/// <summary>
		/// When worldPositionStays is set, only the world position and angle are kept and the local
		/// scale is left as it was, whereas Unity also adjusts the scale to keep the world scale.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position;
			float angle = worldAngle;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (!worldPositionStays) return;
			position = pos;
			worldAngle = angle;
		}
		public Transform root => parent == null ? this : parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string path) {
			Transform t = this;
			foreach (string n in path.Split('/')) {
				t = t.children.Find(c => c.name == n);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 localScale { get => scale; set => scale = value; }
		internal Vector3 lossyScale => parent == null ? scale : new Vector3(scale.x * parent.lossyScale.x, scale.y * parent.lossyScale.y, scale.z * parent.lossyScale.z);
		/// <summary>
		/// One angle about z stands for the whole rotation, so any x or y turn is lost here, while
		/// Unity keeps full 3D rotations.
		/// </summary>
		float worldAngle {
			get => parent == null ? localAngle : parent.worldAngle + localAngle;
			set => localAngle = parent == null ? value : value - parent.worldAngle;
		}
		public Vector3 position {
			get {
				if (parent == null) return localPosition;
				Vector3 s = parent.lossyScale;
				return parent.position + Turn(new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z), parent.worldAngle);
			}
			set {
				if (parent == null) {
					localPosition = value;
					return;
				}
				Vector3 s = parent.lossyScale, v = Turn(value - parent.position, -parent.worldAngle);
				localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
			}
		}
		public Vector3 eulerAngles {
			get => new Vector3(0, 0, ((worldAngle % 360) + 360) % 360);
			set => worldAngle = value.z;
		}
		public Quaternion rotation { get => Quaternion.Euler(0, 0, worldAngle); set => worldAngle = value.angle; }
		public Vector3 right => Turn(new Vector3(1, 0, 0), worldAngle);
		public Vector3 up => Turn(new Vector3(0, 1, 0), worldAngle);
		public Vector3 forward => Vector3.forward;
		public Vector3 TransformDirection(Vector3 direction) => Turn(direction, worldAngle);
		/// <summary>
		/// The x and y angles are ignored here, while Unity turns about all three axes.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) => localAngle += zAngle;

		static Vector3 Turn(Vector3 v, float degrees) {
			float r = degrees * MathF.PI / 180, c = MathF.Cos(r), s = MathF.Sin(r);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
		internal virtual void CopyFrom(Transform t) {
			localPosition = t.localPosition;
			localAngle = t.localAngle;
			scale = t.scale;
		}
	}

	// On an overlay canvas UI positions are screen pixels: the anchored position is the local one.
	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = value; }
		internal override void CopyFrom(Transform t) {
			base.CopyFrom(t);
			sizeDelta = ((RectTransform)t).sizeDelta;
		}
	}

	public static class RectTransformUtility {
		/// <summary>
		/// This always returns true and subtracts only the rect's position, ignoring the camera,
		/// pivot, rotation and scale that Unity takes into account.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
			localPoint = screenPoint - (Vector2)rect.position;
			return true;
		}
	}

	[Serializable]
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public override string ToString() => $"({x:0.00}, {y:0.00})";
	}

	[Serializable]
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	// Only the angle about z: the game is 2D.
	public struct Quaternion {
		internal float angle;
		public static Quaternion identity => default;
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color blue => new Color(0, 0, 1);
		public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
	}

	public static class Mathf {
		public const float Rad2Deg = 180 / MathF.PI;
		// Halves round to even, as the engine's does.
		public static float Round(float f) => MathF.Round(f);
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		public static float Abs(float f) => MathF.Abs(f);
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}
}
