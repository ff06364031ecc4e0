// Stand-in for the Unity engine, which is not rebuilt: plain physics. Colliders are world-space
// bounding boxes, rigidbodies move by their velocity each step, and no physics engine is rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	/// <summary>
	/// Every collider here, whatever its shape, is tested as the world box that holds its local
	/// box. Unity uses the true sphere, box or mesh shape instead, so here a sphere or a rotated
	/// box is also hit at its bounding corners.
	/// </summary>
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public new Rigidbody rigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.rigidbody) return t.gameObject.rigidbody;
				return null;
			}
		}
		internal virtual bool LocalBox(out Vector3 min, out Vector3 max) {
			min = new Vector3(-0.5f, -0.5f, -0.5f);
			max = -min;
			return true;
		}
		// The world box of a root object is kept until its transform or shape changes.
		Vector3 keptLocalMin, keptLocalMax, keptMin, keptMax;
		int keptVersion = -1;
		internal bool Bounds(out Vector3 min, out Vector3 max) {
			Transform t = transform;
			min = max = Vector3.zero;
			if (!LocalBox(out Vector3 lmin, out Vector3 lmax)) return false;
			if (keptVersion == t.version && t.parent == null && lmin == keptLocalMin && lmax == keptLocalMax) {
				min = keptMin;
				max = keptMax;
				return true;
			}
			Matrix4x4 m = t.localToWorldMatrix;
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++) {
				Vector3 p = m.MultiplyPoint(new Vector3((i & 1) == 0 ? lmin.x : lmax.x, (i & 2) == 0 ? lmin.y : lmax.y, (i & 4) == 0 ? lmin.z : lmax.z));
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			keptVersion = t.version;
			keptLocalMin = lmin;
			keptLocalMax = lmax;
			keptMin = min;
			keptMax = max;
			return true;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool LocalBox(out Vector3 min, out Vector3 max) {
			min = center - size / 2f;
			max = center + size / 2f;
			return true;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		internal override bool LocalBox(out Vector3 min, out Vector3 max) {
			min = center - Vector3.one * radius;
			max = center + Vector3.one * radius;
			return true;
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		public bool convex;
		internal override bool LocalBox(out Vector3 min, out Vector3 max) {
			min = max = Vector3.zero;
			return sharedMesh != null && sharedMesh.LocalBox(out min, out max);
		}
	}

	public class Rigidbody : Component {
		public float mass = 1f;
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			if (isKinematic) return;
			switch (mode) {
				case ForceMode.Force: velocity += force * (Time.deltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			float distance = Vector3.Distance(transform.position, explosionPosition);
			if (distance > explosionRadius) return;
			AddForce((transform.position - from).normalized * explosionForce * (1f - distance / explosionRadius));
		}
	}

	public sealed class Collision {
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics {
		// Every collider in the scene, made again when the scene changes.
		internal static Collider[] all;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static IEnumerable<Collider> Colliders() {
			if (all == null) all = Host.scene.SelectMany(go => go.components).OfType<Collider>().ToArray();
			foreach (Collider c in all) if (c.enabled && !c.destroyed && c.gameObject.activeInHierarchy) yield return c;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) {
			return Raycast(new Ray(origin, direction), out hitInfo, distance);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			float nearest = distance;
			foreach (Collider c in Colliders()) {
				if (c.gameObject.layer == 2 || !c.Bounds(out Vector3 min, out Vector3 max)) continue;
				float enter = 0f, exit = float.MaxValue;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++) {
					float o = Get(ray.origin, axis), d = Get(ray.direction, axis), lo = Get(min, axis), hi = Get(max, axis);
					if (Math.Abs(d) < 1e-8f) {
						miss = o < lo || o > hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
					miss = enter > exit;
				}
				// A collider that holds the ray's origin is not hit, as in Unity.
				if (miss || Inside(ray.origin, min, max) || enter > nearest) continue;
				nearest = enter;
				hitInfo = new RaycastHit { collider = c, distance = enter, point = ray.origin + ray.direction * enter };
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return Colliders().Where(c => c.Bounds(out Vector3 min, out Vector3 max)
				&& Vector3.Distance(position, Closest(position, min, max)) <= radius).ToArray();
		}

		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
		static bool Inside(Vector3 p, Vector3 min, Vector3 max) {
			return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
		}
		static Vector3 Closest(Vector3 p, Vector3 min, Vector3 max) {
			return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
		}

		// One physics step: moves the rigidbodies, then tells the scripts of colliders that began
		// to overlap.
		internal static void Step() {
			// Bodies move only by their velocity and a gravity of -9.81, with no contact response,
			// so they pass through one another; Unity pushes colliding bodies apart.
			foreach (GameObject go in Host.scene.Where(g => g.activeInHierarchy).ToArray()) {
				Rigidbody body = go.rigidbody;
				if (body == null || body.isKinematic) continue;
				if (body.useGravity) body.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
				go.transform.position += body.velocity * Time.deltaTime;
			}
			var boxes = new List<(Collider c, Vector3 min, Vector3 max, Rigidbody body)>();
			foreach (Collider c in Colliders())
				if (c.Bounds(out Vector3 min, out Vector3 max)) boxes.Add((c, min, max, c.rigidbody));
			var now = new HashSet<(Collider, Collider)>();
			var began = new List<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++) {
					var a = boxes[i];
					var b = boxes[j];
					if ((a.body == null && b.body == null) || a.body == b.body) continue;
					if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
					now.Add((a.c, b.c));
					if (!touching.Contains((a.c, b.c))) began.Add((a.c, b.c));
				}
			touching = now;
			// Only Enter messages go out, and pairs that stay or part send nothing; Unity also
			// sends Stay and Exit messages.
			foreach ((Collider a, Collider b) in began) {
				if (a.destroyed || b.destroyed) continue;
				if (a.isTrigger || b.isTrigger) {
					Host.Send(a.gameObject, "OnTriggerEnter", b);
					Host.Send(b.gameObject, "OnTriggerEnter", a);
				} else {
					Host.Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
					Host.Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
				}
			}
		}
	}
}
