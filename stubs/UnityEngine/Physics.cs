// Stand-in for the Unity engine (not Unity's code): sphere and capsule colliders, rays, and the
// trigger and collision messages sent when two colliders begin or stop overlapping.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		// A sphere collider gives its spherical mapping: x the longitude, y the latitude, both 0..1.
		public Vector2 textureCoord;
	}

	public struct ContactPoint {
		public Vector3 point;
	}

	public class Collision {
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		// The collider as a segment in world space with a radius around it (a sphere has a point).
		internal abstract void Shape(out Vector3 a, out Vector3 b, out float radius);

		internal float Distance(Vector3 p) {
			Shape(out Vector3 a, out Vector3 b, out float r);
			return Vector3.Distance(p, ClosestOnSegment(a, b, p)) - r;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			if (Distance(ray.origin) <= 0) return false;
			Shape(out Vector3 a, out Vector3 b, out float r);
			float t = 0;
			if (a == b) {
				Vector3 oc = ray.origin - a;
				float half = Vector3.Dot(oc, ray.direction), disc = half * half - (oc.sqrMagnitude - r * r);
				if (disc < 0 || -half - Mathf.Sqrt(disc) < 0) return false;
				t = -half - Mathf.Sqrt(disc);
			} else {
				for (int i = 0; ; i++) {
					float d = Distance(ray.origin + ray.direction * t);
					if (d < 1e-4f) break;
					t += d;
					if (i > 200 || t > distance) return false;
				}
			}
			if (t > distance) return false;
			Vector3 point = ray.origin + ray.direction * t;
			Vector3 normal = (point - ClosestOnSegment(a, b, point)).normalized;
			hitInfo = new RaycastHit { point = point, normal = normal, distance = t, collider = this };
			if (this is SphereCollider) {
				Vector3 n = Quaternion.Inverse(transform.rotation) * normal;
				hitInfo.textureCoord = new Vector2(0.5f + Mathf.Atan2(n.x, n.z) / (2 * Mathf.PI), 0.5f + Mathf.Asin(Mathf.Clamp(n.y, -1, 1)) / Mathf.PI);
			}
			return true;
		}

		internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p) {
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			return len == 0 ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		internal static float MaxScale(Transform t) {
			Vector3 s = t.lossyScale;
			return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		internal override void Shape(out Vector3 a, out Vector3 b, out float r) {
			a = b = transform.TransformPoint(center);
			r = radius * MaxScale(transform);
		}
	}

	// Its axis along the local y axis.
	public class CapsuleCollider : Collider {
		public float radius = 0.5f;
		public float height = 2f;
		internal override void Shape(out Vector3 a, out Vector3 b, out float r) {
			r = radius * MaxScale(transform);
			float half = Mathf.Max(height * MaxScale(transform) / 2 - r, 0);
			Vector3 c = transform.TransformPoint(center);
			a = c + transform.up * half;
			b = c - transform.up * half;
		}
	}

	public static class Physics {
		internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders() {
			return Player.SceneComponents().OfType<Collider>().Where(c => c.enabled).ToList();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			RaycastHit[] hits = RaycastAll(ray.origin, ray.direction, distance);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		// Every collider the ray enters, triggers too, nearest first; a ray that starts inside a
		// collider does not hit it.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) {
			var hits = new List<RaycastHit>();
			var ray = new Ray(origin, direction);
			foreach (Collider c in Colliders()) {
				if (c.Raycast(ray, out RaycastHit hit, distance)) hits.Add(hit);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// Called once a frame: OnTriggerEnter/OnTriggerExit where a trigger is involved, else
		// OnCollisionEnter, to the scripts of both objects. Parts of one object don't touch.
		internal static void Step() {
			List<Collider> all = Colliders();
			var shapes = all.Select(c => { c.Shape(out Vector3 a, out Vector3 b, out float r); return (a, b, r, c.transform.root); }).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					if (shapes[i].root == shapes[j].root) continue;
					if (Touching(shapes[i], shapes[j], out Vector3 pa, out Vector3 pb)) {
						now.Add((a, b));
						if (!overlaps.Contains((a, b))) Enter(a, b, pa, pb);
					}
				}
			}
			foreach (var (a, b) in overlaps.Where(p => !now.Contains(p)).ToList()) {
				if (a.destroyed || b.destroyed || !(a.isTrigger || b.isTrigger)) continue;
				Player.SendToObject(a.gameObject, "OnTriggerExit", b);
				Player.SendToObject(b.gameObject, "OnTriggerExit", a);
			}
			overlaps.Clear();
			overlaps.UnionWith(now);
		}

		static void Enter(Collider a, Collider b, Vector3 pointOnA, Vector3 pointOnB) {
			if (a.isTrigger || b.isTrigger) {
				Player.SendToObject(a.gameObject, "OnTriggerEnter", b);
				Player.SendToObject(b.gameObject, "OnTriggerEnter", a);
			} else {
				Player.SendToObject(a.gameObject, "OnCollisionEnter", Contact(b, pointOnB));
				Player.SendToObject(b.gameObject, "OnCollisionEnter", Contact(a, pointOnA));
			}
		}

		static Collision Contact(Collider other, Vector3 point) {
			return new Collision { collider = other, contacts = new[] { new ContactPoint { point = point } } };
		}

		// Whether two colliders overlap, with the point on each surface nearest to the other.
		static bool Touching((Vector3, Vector3, float, Transform) a, (Vector3, Vector3, float, Transform) b, out Vector3 onA, out Vector3 onB) {
			var (a0, a1, ra, _) = a;
			var (b0, b1, rb, _) = b;
			Vector3 ca = a0, cb = b0;
			for (int i = 0; i < 4; i++) {
				cb = Collider.ClosestOnSegment(b0, b1, ca);
				ca = Collider.ClosestOnSegment(a0, a1, cb);
			}
			Vector3 dir = (cb - ca).normalized;
			onA = ca + dir * ra;
			onB = cb - dir * rb;
			return Vector3.Distance(ca, cb) < ra + rb;
		}
	}
}
