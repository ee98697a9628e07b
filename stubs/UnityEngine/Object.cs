// Stand-in for the Unity engine's Object: identity, Unity's "destroyed equals null" semantics, Instantiate/Destroy/Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceId = 1;

		int m_InstanceId = s_NextInstanceId++;
		string m_Name = string.Empty;
		internal bool m_Destroyed;
		internal bool m_Destroying;

		public Object() { }

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public override string ToString()
		{
			return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public override int GetHashCode() { return m_InstanceId; }

		public override bool Equals(object other)
		{
			if (other == null)
				return m_Destroyed;
			return other is Object o && CompareBaseObjects(this, o);
		}

		internal static bool IsAlive(Object o) { return (object)o != null && !o.m_Destroyed; }

		static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool lNull = !IsAlive(lhs);
			bool rNull = !IsAlive(rhs);
			if (lNull || rNull)
				return lNull && rNull && ((object)lhs == null || (object)rhs == null || ReferenceEquals(lhs, rhs));
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return IsAlive(exists); }

		// Unity throws this when a script touches a destroyed object through a stale C# reference.
		internal void CheckAlive()
		{
			if (m_Destroyed)
				throw new MissingReferenceException("The object of type '" + GetType().Name +
					"' has been destroyed but you are still trying to access it.\nYour script should either check if it is null or you should not destroy the object.");
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		// Copy of a non-scene object (Texture, TextAsset...): a member-wise copy with a new identity.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(GetType());
			for (Type t = GetType(); t != null; t = t.BaseType)
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					f.SetValue(copy, f.GetValue(this));
			copy.m_InstanceId = s_NextInstanceId++;
			copy.CopyIdentityFrom(this);
			return copy;
		}

		void CopyIdentityFrom(Object src)
		{
			m_Name = src.m_Name + "(Clone)";
			m_Destroyed = false;
			m_Destroying = false;
		}

		// ---- Destroy ----

		// Destroyed at the end of the current frame (or once `t` seconds of game time have passed).
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null)
				return;
			Runtime.QueueDestroy(obj, Mathf.Max(0f, t));
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if ((object)obj == null)
				return;
			if (!allowDestroyingAssets && Runtime.IsAsset(obj))
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			Runtime.DestroyNow(obj);
		}

		// Marks the root GameObject of `target` so that Application.LoadLevel keeps its whole hierarchy.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component c)
				go = c.m_GameObject;
			if (!IsAlive(go))
				return;
			go.m_Transform.root.m_GameObject.m_DontDestroyOnLoad = true;
		}

		// ---- Find ----

		// Only objects of the scene (not prefab assets) whose GameObject is active in the hierarchy.
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Runtime.EnumerateSceneObjects(type, false))
				return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectOfType(typeof(T)) as T;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(Runtime.EnumerateSceneObjects(type, false)).ToArray();
		}
	}
}
