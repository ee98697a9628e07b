// Stand-in for the Unity engine's Transform: the hierarchy and Unity's transform formulas (scale, then rotate, then
// translate, parent after child), with Unity's left-handed conventions (forward = +z).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		// ---- Hierarchy ----

		// Setting it keeps the world position, rotation and (as far as possible) scale, like Unity.
		public Transform parent
		{
			get { CheckAlive(); return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			CheckAlive();
			if (parent is not null && parent.m_Destroyed)
				parent = null;
			if (ReferenceEquals(parent, m_Parent))
				return;
			for (Transform t = parent; t is not null; t = t.m_Parent)
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Cannot make '" + name + "' a child of its own descendant '" + parent.name + "'.");
					return;
				}
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			if (m_Parent is not null)
				m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if (parent is not null)
				parent.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = parent is null ? Vector3.one : parent.lossyScale;
				m_LocalScale = new Vector3(SafeDiv(ws.x, ps.x), SafeDiv(ws.y, ps.y), SafeDiv(ws.z, ps.z));
			}
			Runtime.RefreshTree(m_GameObject);
		}

		public Transform root
		{
			get
			{
				CheckAlive();
				Transform t = this;
				while (t.m_Parent is not null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { CheckAlive(); return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			CheckAlive();
			if (index < 0 || index >= m_Children.Count)
				throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		public int GetSiblingIndex() { return m_Parent is null ? 0 : m_Parent.m_Children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (m_Parent is null)
				return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void DetachChildren()
		{
			CheckAlive();
			foreach (Transform child in m_Children.ToArray())
				child.parent = null;
		}

		// True for this transform itself or any of its ancestors.
		public bool IsChildOf(Transform parent)
		{
			CheckAlive();
			for (Transform t = this; t is not null; t = t.m_Parent)
				if (ReferenceEquals(t, parent))
					return true;
			return false;
		}

		// A path "a/b" below this transform; inactive children are found too.
		public Transform Find(string name)
		{
			CheckAlive();
			if (name == null)
				return null;
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in t.m_Children)
					if (!child.m_Destroyed && child.m_GameObject.name == part)
					{
						next = child;
						break;
					}
				if (next is null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		// Enumerates the direct children (a snapshot, so the loop may re-parent them).
		public IEnumerator GetEnumerator()
		{
			CheckAlive();
			return m_Children.ToArray().GetEnumerator();
		}

		// ---- Local and world pose ----

		public Vector3 localPosition
		{
			get { CheckAlive(); return m_LocalPosition; }
			set { CheckAlive(); m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { CheckAlive(); return m_LocalRotation; }
			set { CheckAlive(); m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { CheckAlive(); return m_LocalScale; }
			set { CheckAlive(); m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { CheckAlive(); return m_Parent is null ? m_LocalPosition : m_Parent.PointToWorld(m_LocalPosition); }
			set { CheckAlive(); m_LocalPosition = m_Parent is null ? value : m_Parent.PointToLocal(value); }
		}

		public Quaternion rotation
		{
			get
			{
				CheckAlive();
				Quaternion q = m_LocalRotation;
				for (Transform t = m_Parent; t is not null; t = t.m_Parent)
					q = t.m_LocalRotation * q;
				return q;
			}
			set
			{
				CheckAlive();
				m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		// Product of the local scales up the hierarchy (exact without rotated non-uniform scale, as Unity's is "lossy").
		public Vector3 lossyScale
		{
			get
			{
				CheckAlive();
				Vector3 s = m_LocalScale;
				for (Transform t = m_Parent; t is not null; t = t.m_Parent)
					s = Vector3.Scale(t.m_LocalScale, s);
				return s;
			}
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = FromTo(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = FromTo(Vector3.up, value); }
		}

		static Quaternion FromTo(Vector3 from, Vector3 to)
		{
			Vector3 f = from.normalized, t = to.normalized;
			float d = Vector3.Dot(f, t);
			if (d > 0.999999f)
				return Quaternion.identity;
			Vector3 axis = Vector3.Cross(f, t);
			if (axis.sqrMagnitude < 1e-12f)
			{
				axis = Vector3.Cross(f, Vector3.right);
				if (axis.sqrMagnitude < 1e-12f)
					axis = Vector3.Cross(f, Vector3.up);
			}
			return Quaternion.AngleAxis((float)(Math.Acos(Math.Max(-1f, Math.Min(1f, d))) * 180.0 / Math.PI), axis);
		}

		// ---- Space conversions ----

		internal Vector3 PointToWorld(Vector3 p)
		{
			for (Transform t = this; t is not null; t = t.m_Parent)
				p = t.m_LocalPosition + t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p);
			return p;
		}

		internal Vector3 PointToLocal(Vector3 p)
		{
			if (m_Parent is not null)
				p = m_Parent.PointToLocal(p);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(SafeDiv(p.x, m_LocalScale.x), SafeDiv(p.y, m_LocalScale.y), SafeDiv(p.z, m_LocalScale.z));
		}

		static float SafeDiv(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 TransformPoint(Vector3 position) { CheckAlive(); return PointToWorld(position); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 position) { CheckAlive(); return PointToLocal(position); }
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

		// Directions: rotation only, unaffected by scale.
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }

		// Vectors: rotation and scale, no translation.
		public Vector3 TransformVector(Vector3 vector) { CheckAlive(); return PointToWorld(vector) - PointToWorld(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 vector) { CheckAlive(); return PointToLocal(vector) - PointToLocal(Vector3.zero); }

		// ---- Movement ----

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position += translation;
			else
				position += TransformDirection(translation);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position += relativeTo is not null ? relativeTo.TransformDirection(translation) : translation;
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
			if (relativeTo == Space.Self)
				localRotation = localRotation * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else
				rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		// Rotates the transform about `axis` (world space) through `point`, changing position and rotation.
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { if (target is not null) LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
