// Stand-in for the Unity engine's physics (UnityEngine): 3D raycasts against box and sphere
// colliders (nearest hit, layer mask, triggers included), OnTriggerEnter when two colliders start to
// overlap and one is a trigger, and 2D contacts (OnTriggerEnter2D, OnCollisionEnter2D) with a
// Rigidbody2D that takes forces, velocity and rotation. Contacts are looked for only around objects
// that can receive them (a script with the message, or a Rigidbody2D), which keeps the step fast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
		internal abstract Vector3 Center { get; }
		internal abstract float BoundingRadius { get; }
		internal abstract bool Raycast(Ray ray, out float distance);
		internal abstract float DistanceTo(Vector3 point);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 Center => transform.TransformPoint(center);
		Vector3 Half { get { Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }
		internal override float BoundingRadius => Half.magnitude;

		internal override bool Raycast(Ray ray, out float distance)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (ray.origin - Center), d = inv * ray.direction, h = Half;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z, ha = axis == 0 ? h.x : axis == 1 ? h.y : h.z;
				if (Math.Abs(da) < 1e-8f)
				{
					if (oa < -ha || oa > ha) return false;
					continue;
				}
				float t1 = (-ha - oa) / da, t2 = (ha - oa) / da;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			// A ray that starts inside the box does not hit it, as in the engine.
			if (near > far || near < 0) return false;
			distance = near;
			return true;
		}

		internal override float DistanceTo(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (point - Center), h = Half;
			Vector3 outside = new Vector3(Math.Max(Math.Abs(local.x) - h.x, 0), Math.Max(Math.Abs(local.y) - h.y, 0), Math.Max(Math.Abs(local.z) - h.z, 0));
			return outside.magnitude;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		internal override Vector3 Center => transform.position;
		internal override float BoundingRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - Center;
			float r = BoundingRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
			distance = 0;
			if (c <= 0) return false;
			float disc = b * b - c;
			if (disc < 0) return false;
			distance = -b - (float)Math.Sqrt(disc);
			return distance >= 0;
		}

		internal override float DistanceTo(Vector3 point) => Math.Max(0, (point - Center).magnitude - BoundingRadius);
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
			Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			float best = maxDistance;
			foreach (Collider c in Engine.colliders)
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Raycast(ray, out float d) && d <= best)
				{
					best = d;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		static bool Overlap(Collider a, Collider b)
		{
			if ((a.Center - b.Center).magnitude > a.BoundingRadius + b.BoundingRadius) return false;
			if (a is SphereCollider sa) return b.DistanceTo(sa.Center) < sa.BoundingRadius;
			if (b is SphereCollider sb) return a.DistanceTo(sb.Center) < sb.BoundingRadius;
			// Two boxes: compared by their extents along the world axes.
			BoxCollider ba = (BoxCollider)a, bb = (BoxCollider)b;
			Vector3 d = ba.Center - bb.Center, ha = Extent(ba), hb = Extent(bb);
			return Math.Abs(d.x) < ha.x + hb.x && Math.Abs(d.y) < ha.y + hb.y && Math.Abs(d.z) < ha.z + hb.z;
		}

		static Vector3 Extent(BoxCollider box)
		{
			Vector3 h = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
			Quaternion q = box.transform.rotation;
			Vector3 x = q * new Vector3(h.x, 0, 0), y = q * new Vector3(0, h.y, 0), z = q * new Vector3(0, 0, h.z);
			return new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
		}

		internal static void Step()
		{
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<Collider> live = Engine.colliders.FindAll(c => c.Live);
			foreach (Collider a in live)
			{
				// No Rigidbody is needed for OnTriggerEnter in this stub, unlike Unity, where one
				// of the two colliders needs a Rigidbody; this step sends only OnTriggerEnter.
				if (!Engine.HasMessage(a.gameObject, "OnTriggerEnter")) continue;
				foreach (Collider b in live)
				{
					if (b.gameObject == a.gameObject || !(a.isTrigger || b.isTrigger) || !Overlap(a, b)) continue;
					var key = a.id < b.id ? (a, b) : (b, a);
					now.Add(key);
				}
			}
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			foreach (var pair in now) if (!touching.Contains(pair)) entered.Add(pair);
			touching.Clear();
			touching.UnionWith(now);
			foreach (var (a, b) in entered)
			{
				if (a.Live && b.Live) Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
				if (a.Live && b.Live) Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
			}
		}
	}

	public enum ForceMode2D { Impulse }

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }

		internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
		internal Vector2 Center => transform.position;
		internal abstract Vector2 HalfExtents { get; }
		internal Rigidbody2D Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		/// <summary>
		/// Half extents ignore the transform's rotation, so a rotated BoxCollider2D is treated as
		/// axis-aligned, unlike Unity.
		/// </summary>
		internal override Vector2 HalfExtents { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal override Vector2 HalfExtents => new Vector2(WorldRadius, WorldRadius);
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
	}

	public class Rigidbody2D : Component
	{
		float? targetRotation;

		public Vector2 velocity { get; set; }
		// In the engine a body's rotation is its transform's z angle.
		public float rotation { get => transform.eulerAngles.z; set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); } }

		// Bodies weigh one unit of mass, so an impulse is a change of velocity.
		public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;

		public void MoveRotation(float angle) => targetRotation = angle;

		/// <summary>
		/// Bodies move by velocity alone: no gravity, drag or pushing apart on contact, unlike a
		/// default dynamic body in Unity, which falls under gravity and is stopped by other
		/// colliders.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (targetRotation.HasValue) rotation = targetRotation.Value;
			targetRotation = null;
			transform.position += (Vector3)(velocity * dt);
		}
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static bool Overlap(Collider2D a, Collider2D b)
		{
			Vector2 d = a.Center - b.Center;
			if (a is CircleCollider2D ca && b is CircleCollider2D cb) return d.magnitude < ca.WorldRadius + cb.WorldRadius;
			if (a is CircleCollider2D || b is CircleCollider2D)
			{
				CircleCollider2D circle = a as CircleCollider2D ?? (CircleCollider2D)b;
				Collider2D box = circle == a ? b : a;
				Vector2 local = circle.Center - box.Center, h = box.HalfExtents;
				Vector2 outside = new Vector2(Math.Max(Math.Abs(local.x) - h.x, 0), Math.Max(Math.Abs(local.y) - h.y, 0));
				return outside.magnitude < circle.WorldRadius;
			}
			Vector2 ha = a.HalfExtents, hb = b.HalfExtents;
			return Math.Abs(d.x) < ha.x + hb.x && Math.Abs(d.y) < ha.y + hb.y;
		}

		internal static void Step()
		{
			foreach (Rigidbody2D body in Engine.bodies2D.ToArray())
			{
				if (!body.destroyed && body.gameObject.activeInHierarchy) body.Integrate(Time.fixedDeltaTime);
			}
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			List<Collider2D> live = Engine.colliders2D.FindAll(c => c.Live);
			foreach (Collider2D a in live)
			{
				if (a.Body == null) continue;
				foreach (Collider2D b in live)
				{
					if (b.Body == a.Body || !Overlap(a, b)) continue;
					now.Add(a.id < b.id ? (a, b) : (b, a));
				}
			}
			List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
			foreach (var pair in now) if (!touching.Contains(pair)) entered.Add(pair);
			touching.Clear();
			touching.UnionWith(now);
			foreach (var (a, b) in entered)
			{
				Contact(a, b);
				Contact(b, a);
			}
		}

		static void Contact(Collider2D self, Collider2D other)
		{
			if (!self.Live || !other.Live) return;
			if (self.isTrigger || other.isTrigger) Engine.SendToObject(self.gameObject, "OnTriggerEnter2D", other);
			else Engine.SendToObject(self.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
		}
	}
}
