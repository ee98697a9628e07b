// Stand-in for the Unity engine's Bounds: an axis-aligned box (center, extents) with containment, union and ray tests.
using System;

namespace UnityEngine
{
	public struct Bounds : IEquatable<Bounds>
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }

		public Vector3 size
		{
			get { return m_Extents * 2f; }
			set { m_Extents = value * 0.5f; }
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		// Faces count as inside.
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x
				&& point.y >= lo.y && point.y <= hi.y
				&& point.z >= lo.z && point.z <= hi.z;
		}

		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 lo = min, hi = max, blo = bounds.min, bhi = bounds.max;
			return lo.x <= bhi.x && hi.x >= blo.x
				&& lo.y <= bhi.y && hi.y >= blo.y
				&& lo.z <= bhi.z && hi.z >= blo.z;
		}

		public bool IntersectRay(Ray ray)
		{
			float distance;
			return IntersectRay(ray, out distance);
		}

		// Slab method. distance is where the ray enters the box (negative when the origin is inside the box).
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
			double tNear = double.NegativeInfinity, tFar = double.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				double oi = o[i], di = d[i], loi = lo[i], hii = hi[i];
				if (Math.Abs(di) < 1e-12)
				{
					if (oi < loi || oi > hii)
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				double t1 = (loi - oi) / di;
				double t2 = (hii - oi) / di;
				if (t1 > t2)
				{
					double tmp = t1;
					t1 = t2;
					t2 = tmp;
				}
				if (t1 > tNear)
					tNear = t1;
				if (t2 < tFar)
					tFar = t2;
				if (tNear > tFar)
				{
					distance = 0f;
					return false;
				}
			}
			if (tFar < 0.0)
			{
				distance = 0f;
				return false;
			}
			distance = double.IsNegativeInfinity(tNear) ? 0f : (float)tNear;
			return true;
		}

		public static bool operator ==(Bounds lhs, Bounds rhs) { return lhs.center == rhs.center && lhs.extents == rhs.extents; }
		public static bool operator !=(Bounds lhs, Bounds rhs) { return !(lhs == rhs); }

		public bool Equals(Bounds other) { return m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents); }
		public override bool Equals(object other) { return other is Bounds && Equals((Bounds)other); }
		public override int GetHashCode() { return HashCode.Combine(m_Center, m_Extents); }

		public override string ToString()
		{
			return "Center: " + m_Center.ToString() + ", Extents: " + m_Extents.ToString();
		}
	}
}
