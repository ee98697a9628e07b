// Stand-in for the Unity engine's Physics queries (no simulation): ray casts and sphere overlaps against the enabled
// colliders of active scene objects, filtered by layer mask; the nearest hit wins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
			m_Collider = collider;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return (object)m_Collider == null ? null : m_Collider.transform; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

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
					hits.Add(new RaycastHit(ray.GetPoint(d), n, d, c));
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(ray, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, distance, layerMask).Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), distance, layerMask);
		}

		// Every hit, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, distance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), distance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, (end - start).magnitude, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		// Colliders whose shape touches the sphere (Unity 3/4 tested only their bounding boxes).
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var list = new List<Collider>();
			foreach (Collider c in Candidates(layerMask))
				if (c.OverlapsSphere(position, radius))
					list.Add(c);
			return list.ToArray();
		}
	}
}
