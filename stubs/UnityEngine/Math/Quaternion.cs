// Stand-in for the Unity engine's Quaternion: rotations with Unity's conventions (left-handed, Euler order Z, then X, then Y; degrees).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Rotation by z degrees around z, then x degrees around x, then y degrees around y (all world axes).
		public static Quaternion Euler(float x, float y, float z)
		{
			const double halfDeg2Rad = Math.PI / 360.0;
			double hx = x * halfDeg2Rad, hy = y * halfDeg2Rad, hz = z * halfDeg2Rad;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qy * qx * qz
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		// The rotation whose +z axis points along forward and whose +y axis is as close to upwards as possible.
		// A zero forward gives identity (Unity logs "Look rotation viewing vector is zero").
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			double fx = forward.x, fy = forward.y, fz = forward.z;
			double fl = Math.Sqrt(fx * fx + fy * fy + fz * fz);
			if (fl < 1e-10)
				return identity;
			fx /= fl; fy /= fl; fz /= fl;
			double ux = upwards.x, uy = upwards.y, uz = upwards.z;
			// right = up x forward
			double rx = uy * fz - uz * fy;
			double ry = uz * fx - ux * fz;
			double rz = ux * fy - uy * fx;
			double rl = Math.Sqrt(rx * rx + ry * ry + rz * rz);
			if (rl < 1e-10)
			{
				// up is zero or parallel to forward: the rotation that turns +z onto forward along the shortest arc.
				return FromToForward(fx, fy, fz);
			}
			rx /= rl; ry /= rl; rz /= rl;
			// up' = forward x right
			double vx = fy * rz - fz * ry;
			double vy = fz * rx - fx * rz;
			double vz = fx * ry - fy * rx;
			return FromBasis(rx, ry, rz, vx, vy, vz, fx, fy, fz);
		}

		private static Quaternion FromToForward(double fx, double fy, double fz)
		{
			// axis = (0,0,1) x f = (-fy, fx, 0)
			double ax = -fy, ay = fx;
			double al = Math.Sqrt(ax * ax + ay * ay);
			if (al < 1e-10)
				return fz > 0 ? identity : new Quaternion(0f, 1f, 0f, 0f);
			double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, fz)));
			double s = Math.Sin(angle / 2.0) / al;
			return new Quaternion((float)(ax * s), (float)(ay * s), 0f, (float)Math.Cos(angle / 2.0));
		}

		// Quaternion from an orthonormal basis given as the matrix columns (right, up, forward).
		private static Quaternion FromBasis(double m00, double m10, double m20, double m01, double m11, double m21, double m02, double m12, double m22)
		{
			double qx, qy, qz, qw;
			double trace = m00 + m11 + m22;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return SlerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
			double bx = b.x, by = b.y, bz = b.z, bw = b.w;
			if (dot < 0.0)
			{
				dot = -dot;
				bx = -bx; by = -by; bz = -bz; bw = -bw;
			}
			double wa, wb;
			if (dot > 0.9999)
			{
				wa = 1.0 - t;
				wb = t;
			}
			else
			{
				double theta = Math.Acos(Math.Min(dot, 1.0));
				double sinTheta = Math.Sin(theta);
				wa = Math.Sin((1.0 - t) * theta) / sinTheta;
				wb = Math.Sin(t * theta) / sinTheta;
			}
			return Normalized(a.x * wa + bx * wb, a.y * wa + by * wb, a.z * wa + bz * wb, a.w * wa + bw * wb);
		}

		private static Quaternion Normalized(double qx, double qy, double qz, double qw)
		{
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			if (n < 1e-20)
				return identity;
			return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
		}

		// lhs * rhs: rotate by rhs first, then by lhs.
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
			float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
			float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
			float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}

		public bool Equals(Quaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }
		public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
		public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }

		public override string ToString() { return ToString("F1"); }

		public string ToString(string format)
		{
			return "(" + x.ToString(format, CultureInfo.InvariantCulture) + ", " + y.ToString(format, CultureInfo.InvariantCulture)
				+ ", " + z.ToString(format, CultureInfo.InvariantCulture) + ", " + w.ToString(format, CultureInfo.InvariantCulture) + ")";
		}
	}
}
