// Stand-in for the Unity engine's Rect: a 2D rectangle (x, y, width, height) with Unity's xMin/xMax/yMin/yMax semantics.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		private float m_X;
		private float m_Y;
		private float m_Width;
		private float m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_X = x;
			m_Y = y;
			m_Width = width;
			m_Height = height;
		}

		public Rect(Vector2 position, Vector2 size)
		{
			m_X = position.x;
			m_Y = position.y;
			m_Width = size.x;
			m_Height = size.y;
		}

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		public float x { get { return m_X; } set { m_X = value; } }
		public float y { get { return m_Y; } set { m_Y = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		public Vector2 position
		{
			get { return new Vector2(m_X, m_Y); }
			set { m_X = value.x; m_Y = value.y; }
		}

		public Vector2 size
		{
			get { return new Vector2(m_Width, m_Height); }
			set { m_Width = value.x; m_Height = value.y; }
		}

		public Vector2 center
		{
			get { return new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f); }
			set { m_X = value.x - m_Width / 2f; m_Y = value.y - m_Height / 2f; }
		}

		// Setting xMin/yMin moves that edge and keeps the opposite one; setting xMax/yMax changes the size.
		public float xMin
		{
			get { return m_X; }
			set { float oldMax = xMax; m_X = value; m_Width = oldMax - m_X; }
		}

		public float yMin
		{
			get { return m_Y; }
			set { float oldMax = yMax; m_Y = value; m_Height = oldMax - m_Y; }
		}

		public float xMax
		{
			get { return m_Width + m_X; }
			set { m_Width = value - m_X; }
		}

		public float yMax
		{
			get { return m_Height + m_Y; }
			set { m_Height = value - m_Y; }
		}

		public Vector2 min
		{
			get { return new Vector2(xMin, yMin); }
			set { xMin = value.x; yMin = value.y; }
		}

		public Vector2 max
		{
			get { return new Vector2(xMax, yMax); }
			set { xMax = value.x; yMax = value.y; }
		}

		public void Set(float x, float y, float width, float height)
		{
			m_X = x;
			m_Y = y;
			m_Width = width;
			m_Height = height;
		}

		// Left and bottom edges inside, right and top edges outside.
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Overlaps(Rect other)
		{
			return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
		}

		public static bool operator ==(Rect lhs, Rect rhs)
		{
			return lhs.m_X == rhs.m_X && lhs.m_Y == rhs.m_Y && lhs.m_Width == rhs.m_Width && lhs.m_Height == rhs.m_Height;
		}

		public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

		public bool Equals(Rect other)
		{
			return m_X.Equals(other.m_X) && m_Y.Equals(other.m_Y) && m_Width.Equals(other.m_Width) && m_Height.Equals(other.m_Height);
		}

		public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
		public override int GetHashCode() { return HashCode.Combine(m_X, m_Y, m_Width, m_Height); }

		public override string ToString()
		{
			return "(x:" + F(m_X) + ", y:" + F(m_Y) + ", width:" + F(m_Width) + ", height:" + F(m_Height) + ")";
		}

		private static string F(float f) { return f.ToString("F2", CultureInfo.InvariantCulture); }
	}
}
