// Stand-in for the Unity engine's colliders (no physics simulation): box, sphere and capsule shapes in the local
// space of their transform, for Physics.Raycast/OverlapSphere and Collider.bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool m_Enabled = true;
		bool m_IsTrigger;

		public bool enabled { get { CheckAlive(); return m_Enabled; } set { CheckAlive(); m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// World-space axis-aligned box around the shape.
		public Bounds bounds { get { CheckAlive(); return ShapeBounds(); } }

		internal virtual Bounds ShapeBounds() { return new Bounds(transform.position, Vector3.zero); }

		// Distance along the (unit) ray to the surface; a ray starting inside the shape does not hit it (as in Unity).
		internal virtual bool RayShape(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}

		internal virtual bool OverlapsSphere(Vector3 center, float radius) { return false; }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			if (!RayShape(ray, out float d, out Vector3 n) || d > distance)
				return false;
			hitInfo = new RaycastHit(ray.GetPoint(d), n, d, this);
			return true;
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 min = b.min, max = b.max;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			Collider c = (Collider)src;
			m_Enabled = c.m_Enabled;
			m_IsTrigger = c.m_IsTrigger;
		}

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

		internal static float MaxComponent(Vector3 v) { return Math.Max(v.x, Math.Max(v.y, v.z)); }

		// A world normal for a local-space normal of a scaled transform.
		internal static Vector3 NormalToWorld(Transform t, Vector3 localNormal)
		{
			Vector3 s = t.lossyScale;
			Vector3 n = new Vector3(s.x == 0f ? 0f : localNormal.x / s.x, s.y == 0f ? 0f : localNormal.y / s.y, s.z == 0f ? 0f : localNormal.z / s.z);
			return (t.rotation * n).normalized;
		}

		// Nearest hit of a unit ray with a sphere, the origin outside.
		internal static bool RaySphere(Ray ray, Vector3 c, float r, out float t)
		{
			t = 0f;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float cc = Vector3.Dot(oc, oc) - r * r;
			if (cc <= 0f || b > 0f)
				return false;
			float disc = b * b - cc;
			if (disc < 0f)
				return false;
			t = -b - (float)Math.Sqrt(disc);
			return t >= 0f;
		}

		internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			if (len2 < 1e-12f)
				return a;
			float u = Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
			return a + ab * u;
		}
	}

	public sealed class BoxCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 extents { get { return m_Size * 0.5f; } set { m_Size = value * 2f; } }

		internal override Bounds ShapeBounds()
		{
			Transform t = transform;
			Vector3 h = Abs(m_Size) * 0.5f;
			var b = new Bounds(t.TransformPoint(m_Center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(m_Center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
			return b;
		}

		// Slab test in the box's local space; the ray parameter is the same as in world space.
		internal override bool RayShape(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin) - m_Center;
			Vector3 d = t.InverseTransformVector(ray.direction);
			Vector3 h = Abs(m_Size) * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = o[i], di = d[i], hi = h[i];
				if (Math.Abs(di) < 1e-12f)
				{
					if (oi < -hi || oi > hi)
						return false;
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				float s = -1f;
				if (t1 > t2)
				{
					float tmp = t1; t1 = t2; t2 = tmp;
					s = 1f;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					axis = i;
					sign = s;
				}
				if (t2 < tMax)
					tMax = t2;
				if (tMin > tMax)
					return false;
			}
			if (axis < 0 || tMin < 0f)
				return false;   // origin inside (or degenerate)
			Vector3 ln = Vector3.zero;
			ln[axis] = sign;
			distance = tMin;
			normal = NormalToWorld(t, ln);
			return true;
		}

		internal override bool OverlapsSphere(Vector3 center, float radius)
		{
			Transform t = transform;
			Vector3 p = t.InverseTransformPoint(center) - m_Center;
			Vector3 h = Abs(m_Size) * 0.5f;
			var q = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
			return (t.TransformPoint(q + m_Center) - center).sqrMagnitude <= radius * radius;
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			m_Center = ((BoxCollider)src).m_Center;
			m_Size = ((BoxCollider)src).m_Size;
		}
	}

	// Stays a sphere under non-uniform scale: the radius grows with the largest scale component, as in Unity.
	public sealed class SphereCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		void World(out Vector3 c, out float r)
		{
			Transform t = transform;
			c = t.TransformPoint(m_Center);
			r = Math.Abs(m_Radius) * MaxComponent(Abs(t.lossyScale));
		}

		internal override Bounds ShapeBounds()
		{
			World(out Vector3 c, out float r);
			return new Bounds(c, Vector3.one * (2f * r));
		}

		internal override bool RayShape(Ray ray, out float distance, out Vector3 normal)
		{
			World(out Vector3 c, out float r);
			normal = Vector3.zero;
			if (!RaySphere(ray, c, r, out distance))
				return false;
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}

		internal override bool OverlapsSphere(Vector3 center, float radius)
		{
			World(out Vector3 c, out float r);
			return (center - c).sqrMagnitude <= (radius + r) * (radius + r);
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			m_Center = ((SphereCollider)src).m_Center;
			m_Radius = ((SphereCollider)src).m_Radius;
		}
	}

	// direction 0/1/2 = local x/y/z axis; the radius scales with the larger of the two other scale components.
	public sealed class CapsuleCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f;
		float m_Height = 2f;
		int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		// The segment between the centres of the two end spheres, and the radius, in world space.
		void World(out Vector3 a, out Vector3 b, out float r)
		{
			Transform t = transform;
			Vector3 s = Abs(t.lossyScale);
			int dir = m_Direction < 0 || m_Direction > 2 ? 1 : m_Direction;
			Vector3 axisLocal = Vector3.zero;
			axisLocal[dir] = 1f;
			float axisScale = s[dir];
			float radiusScale = Math.Max(s[(dir + 1) % 3], s[(dir + 2) % 3]);
			r = Math.Abs(m_Radius) * radiusScale;
			float half = Math.Max(Math.Abs(m_Height) * axisScale * 0.5f - r, 0f);
			Vector3 c = t.TransformPoint(m_Center);
			Vector3 axis = t.rotation * axisLocal;
			a = c - axis * half;
			b = c + axis * half;
		}

		internal override Bounds ShapeBounds()
		{
			World(out Vector3 a, out Vector3 b, out float r);
			return new Bounds((a + b) * 0.5f, Abs(b - a) + Vector3.one * (2f * r));
		}

		internal override bool RayShape(Ray ray, out float distance, out Vector3 normal)
		{
			World(out Vector3 a, out Vector3 b, out float r);
			distance = 0f;
			normal = Vector3.zero;
			Vector3 ro = ray.origin, rd = ray.direction;
			if ((ClosestOnSegment(ro, a, b) - ro).sqrMagnitude <= r * r)
				return false;   // origin inside
			float best = float.PositiveInfinity;
			Vector3 ba = b - a, oa = ro - a;
			float baba = Vector3.Dot(ba, ba);
			if (baba > 1e-12f)
			{
				// the cylinder part
				float bard = Vector3.Dot(ba, rd), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(rd, oa), oaoa = Vector3.Dot(oa, oa);
				float qa = baba - bard * bard;
				float qb = baba * rdoa - baoa * bard;
				float qc = baba * oaoa - baoa * baoa - r * r * baba;
				float h = qb * qb - qa * qc;
				if (Math.Abs(qa) > 1e-12f && h >= 0f)
				{
					float tc = (-qb - (float)Math.Sqrt(h)) / qa;
					float y = baoa + tc * bard;
					if (tc >= 0f && y > 0f && y < baba)
						best = tc;
				}
			}
			if (RaySphere(ray, a, r, out float ta) && ta < best)
				best = ta;
			if (RaySphere(ray, b, r, out float tb) && tb < best)
				best = tb;
			if (float.IsPositiveInfinity(best))
				return false;
			distance = best;
			Vector3 p = ray.GetPoint(best);
			normal = (p - ClosestOnSegment(p, a, b)).normalized;
			return true;
		}

		internal override bool OverlapsSphere(Vector3 center, float radius)
		{
			World(out Vector3 a, out Vector3 b, out float r);
			return (ClosestOnSegment(center, a, b) - center).sqrMagnitude <= (radius + r) * (radius + r);
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			var c = (CapsuleCollider)src;
			m_Center = c.m_Center;
			m_Radius = c.m_Radius;
			m_Height = c.m_Height;
			m_Direction = c.m_Direction;
		}
	}
}
