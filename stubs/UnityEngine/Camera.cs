// Stand-in for the Unity engine's Camera (no rendering): settings and Unity's perspective/orthographic projection over
// Screen.width/height. The camera looks along its transform's +z; screen origin is bottom-left; the z of a
// screen/viewport point is the distance along the camera's forward axis in world units.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		float m_Near = 0.3f;
		bool m_Orthographic;
		float m_OrthographicSize = 5f;
		float m_Depth;
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }

		// Width / height of the pixel rect.
		public float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
		}

		// Normalized viewport rect.
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

		public Rect pixelRect
		{
			get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			Camera c = (Camera)src;
			m_FieldOfView = c.m_FieldOfView;
			m_Near = c.m_Near;
			m_Orthographic = c.m_Orthographic;
			m_OrthographicSize = c.m_OrthographicSize;
			m_Depth = c.m_Depth;
			m_Rect = c.m_Rect;
		}

		// ---- Projection ----

		// Half height and half width of the view at distance z along the forward axis.
		void HalfExtents(float z, out float halfW, out float halfH)
		{
			halfH = m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * 0.5 * Math.PI / 180.0) * z;
			halfW = halfH * aspect;
		}

		// World point -> camera space (rotation and position only, as Unity's view matrix ignores scale).
		Vector3 ToCamera(Vector3 world)
		{
			Transform t = transform;
			return Quaternion.Inverse(t.rotation) * (world - t.position);
		}

		Vector3 FromCamera(Vector3 local)
		{
			Transform t = transform;
			return t.position + t.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCamera(position);
			HalfExtents(c.z, out float hw, out float hh);
			if (hw == 0f || hh == 0f)
				return new Vector3(0.5f, 0.5f, c.z);
			return new Vector3(0.5f + c.x / (2f * hw), 0.5f + c.y / (2f * hh), c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			HalfExtents(position.z, out float hw, out float hh);
			return FromCamera(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width == 0f ? 0f : (position.x - p.x) / p.width, p.height == 0f ? 0f : (position.y - p.y) / p.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		// The ray starts on the near plane; perspective rays leave from the camera position, orthographic ones go along forward.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_Near));
			Vector3 dir = m_Orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, dir);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
