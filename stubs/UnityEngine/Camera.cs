// Stand-in for the Unity engine's Camera (no rendering): settings and Unity's perspective/orthographic projection over
// Screen.width/height. The camera looks along its transform's +z; screen origin is bottom-left; the z of a
// screen/viewport point is the distance along the camera's forward axis in world units.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		float m_Near = 0.3f;
		float m_Far = 1000f;
		bool m_Orthographic;
		float m_OrthographicSize = 5f;
		float m_Aspect = -1f;     // < 0: from the pixel rect
		float m_Depth;
		int m_CullingMask = -1;
		CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		Color m_BackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_Near; } set { m_Near = value; } }
		public float farClipPlane { get { return m_Far; } set { m_Far = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public bool isOrthoGraphic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

		// Width / height of the pixel rect, unless set (ResetAspect goes back to that).
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f)
					return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { m_Aspect = value; }
		}

		public void ResetAspect() { m_Aspect = -1f; }

		// Normalized viewport rect (clamped to 0..1 like Unity).
		public Rect rect
		{
			get { return m_Rect; }
			set
			{
				float xMin = Mathf.Clamp01(value.xMin), yMin = Mathf.Clamp01(value.yMin);
				float xMax = Mathf.Clamp01(value.xMax), yMax = Mathf.Clamp01(value.yMax);
				m_Rect = new Rect(xMin, yMin, Math.Max(0f, xMax - xMin), Math.Max(0f, yMax - yMin));
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
			set
			{
				float w = Screen.width, h = Screen.height;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		// Enabled cameras of active scene objects, in creation order.
		public static Camera[] allCameras
		{
			get
			{
				var list = new List<Camera>();
				foreach (Object o in Runtime.EnumerateSceneObjects(typeof(Camera), false))
					if (((Camera)o).m_Enabled)
						list.Add((Camera)o);
				return list.ToArray();
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

		// The first enabled camera tagged "MainCamera"; failing that, the first enabled camera (Unity gives null).
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				foreach (Camera c in all)
					if (c.m_GameObject.CompareTag("MainCamera"))
						return c;
				return all.Length > 0 ? all[0] : null;
			}
		}

		public static Camera current { get { return main; } }

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			Camera c = (Camera)src;
			m_FieldOfView = c.m_FieldOfView;
			m_Near = c.m_Near;
			m_Far = c.m_Far;
			m_Orthographic = c.m_Orthographic;
			m_OrthographicSize = c.m_OrthographicSize;
			m_Aspect = c.m_Aspect;
			m_Depth = c.m_Depth;
			m_CullingMask = c.m_CullingMask;
			m_ClearFlags = c.m_ClearFlags;
			m_BackgroundColor = c.m_BackgroundColor;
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
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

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
