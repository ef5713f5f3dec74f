// Stand-in for the Unity engine (UnityEngine): plain 2D physics — Collider2D (box, circle), Rigidbody2D,
// Physics2D.gravity and Simulate (gravity, forces, resting on solid colliders, rolling circles,
// trigger and collision messages). No other physics.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum RigidbodyConstraints2D { FreezeRotation = 4 }

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>(true);
		internal virtual Physics2D.Shape GetShape() => default;
	}

	public class BoxCollider2D : Collider2D {
		Vector2 m_Size = Vector2.one;
		bool m_Sized;
		public Vector2 size { get => m_Size; set { m_Size = value; m_Sized = true; } }

		// Added to an object with a sprite, the box takes the sprite's size, as in Unity.
		void Awake() {
			if (m_Sized) return;
			m_Sized = true;
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null && sr.sprite != null) { Bounds b = sr.sprite.bounds; m_Size = b.size; offset = b.center; }
		}
		internal override Physics2D.Shape GetShape() {
			Bounds b = Physics2D.WorldBox(transform, offset, size);
			return new Physics2D.Shape { c = b.center, h = b.extents };
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		internal override Physics2D.Shape GetShape() {
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			return new Physics2D.Shape { c = transform.TransformPoint(offset), h = new Vector2(r, r), r = r };
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity; // degrees per second
		public float gravityScale = 1;
		public bool isKinematic;
		public RigidbodyConstraints2D constraints;
		[NonSerialized] internal Vector2 force;
		[NonSerialized] internal float torque;

		public void AddForce(Vector2 force) { this.force += force; }
		public void AddTorque(float torque) { this.torque += torque; }

		// Moment of inertia (mass 1) from the first collider of the body (a solid box or disc), else 1.
		internal float Inertia() {
			foreach (Collider2D c in GetComponentsInChildren<Collider2D>(true)) {
				if (c.attachedRigidbody != this) continue;
				Physics2D.Shape s = c.GetShape();
				return s.r > 0 ? s.r * s.r / 2 : (s.h.x * s.h.x + s.h.y * s.h.y) / 3;
			}
			return 1;
		}
	}

	public class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);

		internal struct Shape { public Vector2 c, h; public float r; } // r > 0: circle, else a box of half size h

		const float Eps = 1e-4f;
		static Dictionary<long, (Collider2D a, Collider2D b)> triggers = new Dictionary<long, (Collider2D, Collider2D)>();
		static Dictionary<long, (Collider2D a, Collider2D b)> contacts = new Dictionary<long, (Collider2D, Collider2D)>();

		// The world box around a local box of a transform (the box of its corners if rotated).
		internal static Bounds WorldBox(Transform t, Vector2 center, Vector2 size) {
			Vector3 s = t.lossyScale, r = t.rotation * Vector3.right;
			float hx = Mathf.Abs(s.x * size.x) / 2, hy = Mathf.Abs(s.y * size.y) / 2, cos = Mathf.Abs(r.x), sin = Mathf.Abs(r.y);
			return new Bounds(t.TransformPoint(center), new Vector3(2 * (cos * hx + sin * hy), 2 * (sin * hx + cos * hy), 0));
		}

		// Moves the bodies one step, then sends OnCollisionEnter2D for new contacts of moving bodies and
		// OnTriggerEnter2D / OnTriggerExit2D for pairs with a trigger that start / stop overlapping.
		public static bool Simulate(float step) {
			var cols = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>()) if (c.enabled && c.gameObject.activeInHierarchy) cols.Add(c);
			var rbs = new Rigidbody2D[cols.Count];
			for (int i = 0; i < cols.Count; i++) rbs[i] = cols[i].attachedRigidbody;

			var newContacts = new Dictionary<long, (Collider2D a, Collider2D b)>();
			foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>()) Move(rb, step, cols, rbs, newContacts);

			var shapes = new Shape[cols.Count];
			for (int i = 0; i < cols.Count; i++) shapes[i] = cols[i].GetShape();
			var newTriggers = new Dictionary<long, (Collider2D a, Collider2D b)>();
			for (int i = 0; i < cols.Count; i++) {
				if (!cols[i].isTrigger) continue;
				for (int j = 0; j < cols.Count; j++) {
					if (i == j || (cols[j].isTrigger && j < i) || cols[i].gameObject == cols[j].gameObject || (rbs[i] != null && rbs[i] == rbs[j])) continue;
					if (Overlap(shapes[i], shapes[j], 1, out _, out _, out _, out _)) newTriggers[Key(cols[i], cols[j])] = (cols[i], cols[j]);
				}
			}

			var old = triggers;
			triggers = newTriggers;
			foreach (var kv in newTriggers) if (!old.ContainsKey(kv.Key)) Both(kv.Value.a, kv.Value.b, "OnTriggerEnter2D");
			foreach (var kv in old) if (!newTriggers.ContainsKey(kv.Key)) Both(kv.Value.a, kv.Value.b, "OnTriggerExit2D");

			// The receivers here take no argument: the other collider goes with the message.
			var oldContacts = contacts;
			contacts = newContacts;
			foreach (var kv in newContacts) if (!oldContacts.ContainsKey(kv.Key)) Both(kv.Value.a, kv.Value.b, "OnCollisionEnter2D");
			return true;
		}

		static long Key(Collider2D a, Collider2D b) {
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		static void Both(Collider2D a, Collider2D b, string message) { Send(a, message, b); Send(b, message, a); }

		// As in Unity, the collider's object gets the message, and its body's object too when that is another.
		static void Send(Collider2D self, string message, object arg) {
			if (!self) return;
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static void Move(Rigidbody2D rb, float step, List<Collider2D> cols, Rigidbody2D[] rbs, Dictionary<long, (Collider2D, Collider2D)> touched) {
			Transform t = rb.transform;
			if (!rb.isKinematic) {
				rb.velocity += (gravity * rb.gravityScale + rb.force) * step;
				if (rb.torque != 0) rb.angularVelocity += rb.torque / rb.Inertia() * Mathf.Rad2Deg * step;
			}
			rb.force = Vector2.zero; rb.torque = 0;
			bool fixedAngle = rb.constraints == RigidbodyConstraints2D.FreezeRotation;
			if (fixedAngle) rb.angularVelocity = 0;
			if (rb.isKinematic) {
				t.position += (Vector3)(rb.velocity * step);
				if (rb.angularVelocity != 0) t.Rotate(0, 0, rb.angularVelocity * step);
				return;
			}

			// The body's solid colliders, moved along x and then y; each overlap with another solid
			// collider pushes the body back out against its motion and stops that velocity component.
			var own = new List<Collider2D>();
			for (int i = 0; i < cols.Count; i++) if (rbs[i] == rb && !cols[i].isTrigger) own.Add(cols[i]);
			bool grounded = false;
			for (int axis = 0; axis < 2; axis++) {
				float d = (axis == 0 ? rb.velocity.x : rb.velocity.y) * step;
				if (d == 0) continue;
				Vector2 dir = axis == 0 ? Vector2.right : Vector2.up;
				t.position += (Vector3)(dir * d);
				if (own.Count == 0) continue;
				float s = d > 0 ? -1 : 1;
				var shapes = new Shape[own.Count];
				for (int n = 0; n < own.Count; n++) shapes[n] = own[n].GetShape();
				for (int j = 0; j < cols.Count; j++) {
					if (cols[j].isTrigger || rbs[j] == rb) continue;
					Shape other = cols[j].GetShape();
					for (int n = 0; n < own.Count; n++) {
						if (!Overlap(shapes[n], other, axis, out float aMin, out float aMax, out float bMin, out float bMax)) continue;
						float push = s > 0 ? bMax - aMin : aMax - bMin;
						if (push <= 0) continue;
						Vector2 p = dir * (s * push);
						t.position += (Vector3)p;
						for (int m = 0; m < own.Count; m++) shapes[m].c += p;
						rb.velocity = axis == 0 ? new Vector2(0, rb.velocity.y) : new Vector2(rb.velocity.x, 0);
						if (axis == 1 && s > 0) grounded = true;
						touched[Key(own[n], cols[j])] = (own[n], cols[j]);
					}
				}
			}
			if (rb.angularVelocity != 0) t.Rotate(0, 0, rb.angularVelocity * step);

			// A circle on the ground rolls without slipping: spin and speed meet as the angular momentum
			// about the contact point of a solid disc is kept (v = (2v - ωr) / 3, then ω = -v / r).
			if (grounded && !fixedAngle) {
				foreach (Collider2D c in own) {
					Shape sh = c.GetShape();
					if (sh.r <= 0) continue;
					float v = (2 * rb.velocity.x - rb.angularVelocity * Mathf.Deg2Rad * sh.r) / 3;
					rb.velocity = new Vector2(v, rb.velocity.y);
					rb.angularVelocity = -v / sh.r * Mathf.Rad2Deg;
					break;
				}
			}
		}

		static float At(Vector2 v, int i) => i == 0 ? v.x : v.y;

		// Whether two shapes overlap (by more than a tiny margin), with their extents along the axis
		// where they meet, taken at the nearest cross-section (a circle is narrower off its centre).
		static bool Overlap(Shape a, Shape b, int axis, out float aMin, out float aMax, out float bMin, out float bMax) {
			int p = 1 - axis;
			float ha = At(a.h, axis), hb = At(b.h, axis), dp = Mathf.Abs(At(a.c, p) - At(b.c, p));
			aMin = aMax = bMin = bMax = 0;
			if (a.r > 0 && b.r > 0) {
				float r = a.r + b.r;
				if (dp >= r - Eps) return false;
				ha = hb = Mathf.Sqrt(r * r - dp * dp) / 2;
			} else if (a.r > 0 || b.r > 0) {
				Shape c = a.r > 0 ? a : b, box = a.r > 0 ? b : a;
				float gap = Mathf.Max(0, dp - At(box.h, p));
				if (gap >= c.r - Eps) return false;
				float h = Mathf.Sqrt(c.r * c.r - gap * gap);
				if (a.r > 0) ha = h; else hb = h;
			} else if (dp >= At(a.h, p) + At(b.h, p) - Eps) return false;
			aMin = At(a.c, axis) - ha; aMax = At(a.c, axis) + ha;
			bMin = At(b.c, axis) - hb; bMax = At(b.c, axis) + hb;
			return aMax - bMin > Eps && bMax - aMin > Eps;
		}
	}
}
