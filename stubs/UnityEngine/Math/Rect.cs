// Stand-in for the Unity engine's Rect: a 2D rectangle (x, y, width, height) and its edges.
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

		public float x { get { return m_X; } set { m_X = value; } }
		public float y { get { return m_Y; } set { m_Y = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		public Vector2 center { get { return new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f); } }

		/// <summary>
		/// Read-only in this stub. In Unity, xMin, yMin, xMax and yMax can also be set, which moves
		/// that edge while the opposite edge stays put.
		/// </summary>
		public float xMin { get { return m_X; } }
		public float yMin { get { return m_Y; } }
		public float xMax { get { return m_Width + m_X; } }
		public float yMax { get { return m_Height + m_Y; } }

		// Left and bottom edges inside, right and top edges outside.
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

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
