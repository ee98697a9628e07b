// Stand-in for the Unity engine's colliders (no physics simulation): box and capsule shapes in the local
// space of their transform, for Physics.Raycast/OverlapSphere.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool m_Enabled = true;

		public bool enabled { get { CheckAlive(); return m_Enabled; } set { CheckAlive(); m_Enabled = value; } }

		// Distance along the (unit) ray to the surface; a ray starting inside the shape does not hit it (as in Unity).
		internal virtual bool RayShape(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}

		internal virtual bool OverlapsSphere(Vector3 center, float radius) { return false; }

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			Collider c = (Collider)src;
			m_Enabled = c.m_Enabled;
		}

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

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
		// Slab test in the box's local space; the ray parameter is the same as in world space.
		internal override bool RayShape(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 d = t.InverseTransformVector(ray.direction);
			Vector3 h = Vector3.one * 0.5f;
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
			Vector3 p = t.InverseTransformPoint(center);
			var q = new Vector3(Mathf.Clamp(p.x, -0.5f, 0.5f), Mathf.Clamp(p.y, -0.5f, 0.5f), Mathf.Clamp(p.z, -0.5f, 0.5f));
			return (t.TransformPoint(q) - center).sqrMagnitude <= radius * radius;
		}
	}

	// Along the local y axis; the radius scales with the larger of the x and z scale components.
	public sealed class CapsuleCollider : Collider
	{
		float m_Radius = 0.5f;
		float m_Height = 2f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		// The segment between the centres of the two end spheres, and the radius, in world space.
		void World(out Vector3 a, out Vector3 b, out float r)
		{
			Transform t = transform;
			Vector3 s = Abs(t.lossyScale);
			r = Math.Abs(m_Radius) * Math.Max(s.x, s.z);
			float half = Math.Max(Math.Abs(m_Height) * s.y * 0.5f - r, 0f);
			Vector3 c = t.position;
			Vector3 axis = t.rotation * Vector3.up;
			a = c - axis * half;
			b = c + axis * half;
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
			m_Radius = c.m_Radius;
			m_Height = c.m_Height;
		}
	}
}
