// Stand-in for the game engine's math and physics types: Mathf, vectors, quaternions, colours,
// rays and sphere raycasts, computed for real.
using System;
using System.Linq;

namespace UnityEngine {
	public static class Mathf {
		public static int Abs(int value) {
			return Math.Abs(value);
		}

		public static float Abs(float value) {
			return Math.Abs(value);
		}

		public static int FloorToInt(float value) {
			return (int)Math.Floor(value);
		}

		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
	}

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static float Distance(Vector2 a, Vector2 b) {
			return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}

		public override string ToString() {
			return string.Format("({0:F5}, {1:F5})", x, y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
		public static readonly Vector3 one = new Vector3(1f, 1f, 1f);
		public static readonly Vector3 up = new Vector3(0f, 1f, 0f);
		public static readonly Vector3 forward = new Vector3(0f, 0f, 1f);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(float d, Vector3 a) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static float Dot(Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}
	}

	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public static readonly Quaternion identity = new Quaternion(0f, 0f, 0f, 1f);

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		const float Radians = (float)(Math.PI / 180.0);

		// Rotates about z, then x, then y, as the engine does.
		public static Quaternion Euler(Vector3 euler) {
			double cx = Math.Cos(euler.x * Radians / 2), sx = Math.Sin(euler.x * Radians / 2);
			double cy = Math.Cos(euler.y * Radians / 2), sy = Math.Sin(euler.y * Radians / 2);
			double cz = Math.Cos(euler.z * Radians / 2), sz = Math.Sin(euler.z * Radians / 2);
			return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz), (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
		}

		public Vector3 eulerAngles {
			get {
				double ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
				double ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				double ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(double radians) {
			float degrees = (float)(radians / Radians) % 360f;
			return degrees < 0f ? degrees + 360f : degrees;
		}

		// Eases along the shorter way and normalizes the result.
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
			Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
			float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b) : this(r, g, b, 1f) {
		}

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color operator +(Color c, Color d) {
			return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
		}

		public static Color operator -(Color c, Color d) {
			return new Color(c.r - d.r, c.g - d.g, c.b - d.b, c.a - d.a);
		}

		public static Color operator *(Color c, float f) {
			return new Color(c.r * f, c.g * f, c.b * f, c.a * f);
		}

		public static Color operator /(Color c, float f) {
			return new Color(c.r / f, c.g / f, c.b / f, c.a / f);
		}

		// Equal within the engine's small tolerance.
		public static bool operator ==(Color c, Color d) {
			Color e = c - d;
			return e.r * e.r + e.g * e.g + e.b * e.b + e.a * e.a < 1e-10f;
		}

		public static bool operator !=(Color c, Color d) {
			return !(c == d);
		}

		public override bool Equals(object other) {
			return other is Color color && this == color;
		}

		public override int GetHashCode() {
			return (r, g, b, a).GetHashCode();
		}
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		/// <summary>
		/// Keeps the direction as given, while Unity's Ray normalizes it; Raycast above assumes a
		/// unit direction.
		/// </summary>
		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Transform transform;
		public float distance;
	}

	public class SphereCollider : Component {
		public float radius = 0.5f;
	}

	public static class Physics {
		// The nearest active sphere collider that the ray crosses, centred on its object's position.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit { distance = float.MaxValue };
			// Only sphere colliders are tested here; in Unity every collider shape can block or
			// take the hit.
			foreach (SphereCollider collider in Object.FindObjectsOfType(typeof(SphereCollider)).Cast<SphereCollider>()) {
				Vector3 toCentre = collider.transform.position - ray.origin;
				float along = Vector3.Dot(toCentre, ray.direction);
				float apartSquared = Vector3.Dot(toCentre, toCentre) - along * along;
				// Uses the radius alone and the object's position as centre; Unity scales a sphere
				// collider's radius by the object's largest scale axis and offsets it by its
				// center.
				float radiusSquared = collider.radius * collider.radius;
				if (apartSquared > radiusSquared) {
					continue;
				}
				float halfChord = (float)Math.Sqrt(radiusSquared - apartSquared);
				// When the origin is inside the sphere, the exit point is reported; Unity's
				// raycast does not detect a collider that contains the ray's origin.
				float distance = along - halfChord >= 0f ? along - halfChord : along + halfChord;
				if (distance >= 0f && distance < hitInfo.distance) {
					hitInfo = new RaycastHit { transform = collider.transform, distance = distance };
				}
			}
			return hitInfo.transform != null;
		}
	}
}
