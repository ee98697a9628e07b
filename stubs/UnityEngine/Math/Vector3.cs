// Stand-in for the Unity engine's Vector3: a 3D vector (left-handed, y up, z forward) with Unity's formulas and approximate ==.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3 : IEquatable<Vector3>
	{
		public const float kEpsilon = 1e-5f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { return Normalize(this); } }

		public void Normalize()
		{
			this = Normalize(this);
		}

		public void Set(float newX, float newY, float newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		public void Scale(Vector3 scale)
		{
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		// Unity: vectors shorter than 1e-5 become zero.
		public static Vector3 Normalize(Vector3 value)
		{
			float mag = Magnitude(value);
			if (mag > kEpsilon)
				return value / mag;
			return zero;
		}

		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }

		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(
				lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.x * rhs.y - lhs.y * rhs.x);
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Magnitude(Vector3 a) { return a.magnitude; }
		public static float SqrMagnitude(Vector3 a) { return a.sqrMagnitude; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return LerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 toTarget = target - current;
			float dist = toTarget.magnitude;
			if (dist <= maxDistanceDelta || dist == 0f)
				return target;
			return current + toTarget / dist * maxDistanceDelta;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

		// Angle in degrees (0..180) between two vectors; 0 if either is (nearly) zero.
		public static float Angle(Vector3 from, Vector3 to)
		{
			double denominator = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < 1e-15)
				return 0f;
			double cos = Dot(from, to) / denominator;
			if (cos > 1.0) cos = 1.0;
			if (cos < -1.0) cos = -1.0;
			return (float)(Math.Acos(cos) * (180.0 / Math.PI));
		}

		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float sqrMag = Dot(onNormal, onNormal);
			if (sqrMag < Mathf.Epsilon)
				return zero;
			return onNormal * (Dot(vector, onNormal) / sqrMag);
		}

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			if (vector.sqrMagnitude > maxLength * maxLength)
				return vector.normalized * maxLength;
			return vector;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		// Unity: equal when the squared distance is below 1e-10.
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public bool Equals(Vector3 other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z); }
		public override bool Equals(object other) { return other is Vector3 && Equals((Vector3)other); }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }

		public override string ToString() { return ToString("F1"); }

		public string ToString(string format)
		{
			return "(" + x.ToString(format, CultureInfo.InvariantCulture) + ", " + y.ToString(format, CultureInfo.InvariantCulture)
				+ ", " + z.ToString(format, CultureInfo.InvariantCulture) + ")";
		}
	}
}
