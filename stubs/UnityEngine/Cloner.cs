// Stand-in for the Unity engine's Instantiate: copies a GameObject tree with its components following Unity's
// serialization rules, remapping references that point inside the copied tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// [Serializable]/[NonSerialized] are read as metadata flags here, the way Unity's serializer reads them.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject tree for Instantiate in two passes. CopyTree first creates every object
	/// and component and records each source-to-copy pair in the map. Each component pair is then
	/// filled through CopyFrom and, for script types, CopyFields, so references into the copied
	/// tree already resolve to the copies. RefreshTree then sends the copy its first messages.
	/// </summary>
	internal static class Cloner
	{
		enum Kind { None, Value, Reference, Array, List, Custom }

		static readonly Dictionary<(Type, bool), Kind> s_Kinds = new Dictionary<(Type, bool), Kind>();
		const int MaxDepth = 7;   // Unity's limit for nested serializable classes

		internal static Object Instantiate(Object original, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if ((object)srcGo == null && original is Component comp)
				srcGo = comp.m_GameObject;
			if ((object)srcGo == null)
				return original.CloneAsset();

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component src, Component dst)>();
			GameObject copy = CopyTree(srcGo, map, pairs, true);
			foreach (var (src, dst) in pairs)
			{
				dst.CopyFrom(src, map);
				if (src.GetType().Assembly != Runtime.EngineAssembly)
					CopyFields(src, dst, src.GetType(), map, 0);
			}
			Transform st = srcGo.m_Transform, dt = copy.m_Transform;
			dt.m_LocalPosition = hasPose ? position : st.position;
			dt.m_LocalRotation = hasPose ? rotation : st.rotation;
			dt.m_LocalScale = st.m_LocalScale;
			// As Unity does, the copy's scripts get Awake/OnEnable now (those on active objects).
			Runtime.RefreshTree(copy);
			return original is GameObject ? copy : map[original];
		}

		// New objects and components (constructors and field initializers run), no messages yet.
		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs, bool isRoot)
		{
			var go = new GameObject(isRoot ? src.name + "(Clone)" : src.name);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed || c is Transform)
					continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(nc);
				map[c] = nc;
				pairs.Add((c, nc));
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				if (child.m_Destroyed)
					continue;
				GameObject cc = CopyTree(child.m_GameObject, map, pairs, false);
				Transform ct = cc.m_Transform;
				ct.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(ct);
				ct.m_LocalPosition = child.m_LocalPosition;
				ct.m_LocalRotation = child.m_LocalRotation;
				ct.m_LocalScale = child.m_LocalScale;
			}
			return go;
		}

		// Serialized fields: public or [SerializeField], not [NonSerialized]/static/readonly/const, of a serializable type;
		// declared on the script's own classes (the engine's state is copied by Component.CopyFrom).
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != Runtime.EngineAssembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0)
						continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
						continue;
					Kind k = KindOf(f.FieldType, true);
					if (k == Kind.None)
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, k, map, depth));
				}
		}

		// Like Unity's serializer, a null array/list comes back empty and a null serializable class as a new instance.
		static object CopyValue(object v, Type t, Kind k, Dictionary<Object, Object> map, int depth)
		{
			switch (k)
			{
				case Kind.Value:
					return v;
				case Kind.Reference:
					if (v == null)
						return null;
					return map.TryGetValue((Object)v, out Object mapped) ? mapped : v;
				case Kind.Array:
				{
					Type elem = t.GetElementType();
					Kind ek = KindOf(elem, false);
					var src = v as Array;
					Array arr = Array.CreateInstance(elem, src == null ? 0 : src.Length);
					for (int i = 0; i < arr.Length; i++)
						arr.SetValue(CopyValue(src.GetValue(i), elem, ek, map, depth), i);
					return arr;
				}
				case Kind.List:
				{
					Type elem = t.GetGenericArguments()[0];
					Kind ek = KindOf(elem, false);
					var list = (IList)Activator.CreateInstance(t);
					if (v is IList src)
						foreach (object item in src)
							list.Add(CopyValue(item, elem, ek, map, depth));
					return list;
				}
				case Kind.Custom:
				{
					if (depth >= MaxDepth)
						return t.IsValueType ? Activator.CreateInstance(t) : null;
					object n = New(t);
					if (v != null)
						CopyFields(v, n, t, map, depth + 1);
					return n;
				}
				default:
					return v;
			}
		}

		static object New(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		static Kind KindOf(Type t, bool allowCollections)
		{
			if (s_Kinds.TryGetValue((t, allowCollections), out Kind k))
				return k;
			k = Classify(t, allowCollections);
			s_Kinds[(t, allowCollections)] = k;
			return k;
		}

		static Kind Classify(Type t, bool allowCollections)
		{
			if (t == typeof(IntPtr) || t == typeof(UIntPtr))
				return Kind.None;
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum)
				return Kind.Value;
			if (typeof(Object).IsAssignableFrom(t))
				return Kind.Reference;
			if (t.IsValueType && t.Assembly == Runtime.EngineAssembly)
				return Kind.Value;   // Vector3, Quaternion, Color, Rect, Bounds, LayerMask...
			if (t.IsArray)
				return allowCollections && t.GetArrayRank() == 1 && KindOf(t.GetElementType(), false) != Kind.None ? Kind.Array : Kind.None;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return allowCollections && KindOf(t.GetGenericArguments()[0], false) != Kind.None ? Kind.List : Kind.None;
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && t.Assembly != Runtime.EngineAssembly
				&& (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal)))
				return Kind.Custom;
			return Kind.None;
		}
	}
}
