// Stand-in for the Unity engine's Transform: the hierarchy and Unity's transform formulas (scale, then rotate, then
// translate, parent after child), with Unity's left-handed conventions (forward = +z).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a tree of transforms and works out each world pose from the local ones by walking up
	/// the parents. PointToWorld applies each level's scale, then its rotation, then its offset,
	/// going upward. PointToLocal undoes them from the root down. The rotation and lossyScale
	/// getters multiply up the chain, and SetParent recomputes the local values from the saved
	/// world pose. Space has only Self here, while Unity's Space has World and Self.
	/// </summary>
	public enum Space { Self }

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

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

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
		public Vector3 InverseTransformPoint(Vector3 position) { CheckAlive(); return PointToLocal(position); }
		public Vector3 InverseTransformVector(Vector3 vector) { CheckAlive(); return PointToLocal(vector) - PointToLocal(Vector3.zero); }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		// The scripts only rotate in local space.
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			// relativeTo is never read, so every call rotates in local space. That matches Unity's
			// Space.Self; Unity's world-space rotation has no counterpart in this stub.
			localRotation = localRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		public void LookAt(Transform target) { if (target is not null) LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f)
				rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}
}
