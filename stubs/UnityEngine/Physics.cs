// Stand-in for the Unity engine's Physics queries (no simulation): ray casts and sphere overlaps against the enabled
// colliders of active scene objects, filtered by layer mask; the nearest hit wins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 m_Point;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Vector3 point, float distance, Collider collider)
		{
			m_Point = point;
			m_Distance = distance;
			m_Collider = collider;
		}

		public Vector3 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Transform transform { get { return (object)m_Collider == null ? null : m_Collider.transform; } }
	}

	public static class Physics
	{
		static IEnumerable<Collider> Candidates(int layerMask)
		{
			foreach (Object o in Runtime.EnumerateSceneObjects(typeof(Collider), false))
			{
				var c = (Collider)o;
				if (c.m_Enabled && (layerMask & (1 << c.m_GameObject.layer)) != 0)
					yield return c;
			}
		}

		static List<RaycastHit> Cast(Ray ray, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			if (ray.direction.sqrMagnitude < 1e-12f)
				return hits;
			foreach (Collider c in Candidates(layerMask))
				if (c.RayShape(ray, out float d, out Vector3 n) && d <= distance)
					hits.Add(new RaycastHit(ray.GetPoint(d), d, c));
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			List<RaycastHit> hits = Cast(ray, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		// Colliders whose shape touches the sphere (Unity 3/4 tested only their bounding boxes).
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var list = new List<Collider>();
			foreach (Collider c in Candidates(layerMask))
				if (c.OverlapsSphere(position, radius))
					list.Add(c);
			return list.ToArray();
		}
	}
}
