// Stand-in for the Unity engine's GameObject: components, active state (Unity 3 `active` and Unity 4 forms),
// layer, Find, SendMessage by reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each object keeps its components in attach order, with its Transform first. The constructor
	/// registers the object with Runtime and attaches that Transform; AddComponent attaches a new
	/// component and then lets Runtime.Refresh react. ActiveInHierarchy walks up the parent
	/// Transforms, so Find, SendMessage and the child searches skip any object under an inactive
	/// ancestor. SetActive and SetActiveRecursively pass the whole tree to Runtime.RefreshTree, and
	/// lookups pass over components flagged destroyed. Unlike Unity 3/4, whose GameObject also
	/// offers collider, rigidbody, camera, audio and other shortcuts, this stub has only renderer.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal Transform m_Transform;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		int m_Layer;

		public GameObject(string name)
		{
			base.name = name;
			Runtime.Register(this);
			m_Transform = new Transform();
			Attach(m_Transform);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			Runtime.RegisterComponent(c);
		}

		public Transform transform { get { CheckAlive(); return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public int layer
		{
			get { return m_Layer; }
			set
			{
				if (value < 0 || value > 31)
				{
					Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
					return;
				}
				m_Layer = value;
			}
		}

		// ---- Active state ----

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return ActiveInHierarchy; } }

		internal bool ActiveInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		// Unity 3's flag of this object alone: reading gives activeSelf, writing does not touch the children's flags.
		public bool active
		{
			get { return m_ActiveSelf; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			CheckAlive();
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			Runtime.RefreshTree(this);
		}

		public void SetActiveRecursively(bool state)
		{
			CheckAlive();
			SetFlagRecursively(m_Transform, state);
			Runtime.RefreshTree(this);
		}

		static void SetFlagRecursively(Transform t, bool state)
		{
			t.m_GameObject.m_ActiveSelf = state;
			foreach (Transform child in t.m_Children)
				SetFlagRecursively(child, state);
		}

		// ---- Component shortcuts (Unity 3/4) ----

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// ---- AddComponent ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			CheckAlive();
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType.IsInterface)
			{
				Debug.LogError("AddComponent: '" + componentType + "' is not a concrete Component type.");
				return null;
			}
			if (componentType == typeof(Transform))
			{
				Debug.LogError("Can't add component 'Transform' to " + name + " because such a component is already added to the game object!");
				return null;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Runtime.Refresh(c);
			return c;
		}

		static readonly Dictionary<string, Type> s_TypeByName = new Dictionary<string, Type>();

		// Unity 3/4: the class is looked up by its simple name among the loaded assemblies.
		internal static Type FindComponentType(string className)
		{
			lock (s_TypeByName)
			{
				if (s_TypeByName.TryGetValue(className, out Type cached) && cached != null)
					return cached;
				Type found = null;
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && (t.Name == className || t.FullName == className) && typeof(Component).IsAssignableFrom(t))
						{
							found = t;
							break;
						}
					if (found != null)
						break;
				}
				if (found != null)
					s_TypeByName[className] = found;
				return found;
			}
		}

		public Component AddComponent(string className)
		{
			Type t = FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: Can't add component because class '" + className + "' doesn't exist!");
				return null;
			}
			return AddComponent(t);
		}

		// ---- GetComponent ----

		public Component GetComponent(Type type)
		{
			CheckAlive();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		// Unconstrained like Unity 5, so interfaces work; default (null) when absent.
		public T GetComponent<T>()
		{
			return GetComponent(typeof(T)) is T t ? t : default(T);
		}

		public Component GetComponent(string type)
		{
			CheckAlive();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed)
					for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
						if (t.Name == type || t.FullName == type)
							return c;
			return null;
		}

		// Depth-first over this object and its descendants; only active ones unless includeInactive.
		internal void CollectInChildren(Type type, bool includeInactive, bool firstOnly, List<Component> into)
		{
			Walk(m_Transform, type, includeInactive, firstOnly, into);
		}

		static bool Walk(Transform t, Type type, bool includeInactive, bool firstOnly, List<Component> into)
		{
			GameObject go = t.m_GameObject;
			if (go.m_Destroyed || (!includeInactive && !go.ActiveInHierarchy))
				return false;
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					into.Add(c);
					if (firstOnly)
						return true;
				}
			foreach (Transform child in t.m_Children.ToArray())
				if (Walk(child, type, includeInactive, firstOnly, into))
					return true;
			return false;
		}

		public Component GetComponentInChildren(Type type)
		{
			CheckAlive();
			var list = new List<Component>();
			CollectInChildren(type, false, true, list);
			return list.Count > 0 ? list[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren(typeof(T)) is T t ? t : default(T);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			CheckAlive();
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, false, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive))
				list.Add((T)(object)c);
			return list.ToArray();
		}

		// ---- Find ----

		// An active scene object by name; a name with '/' is a path from a root object ("Root/Child/Leaf").
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				string rest = slash < 0 ? string.Empty : path.Substring(slash + 1);
				foreach (GameObject root in Runtime.Objects.ToArray())
				{
					if (root.m_Destroyed || root.m_Transform.m_Parent != null || root.name != first)
						continue;
					Transform t = rest.Length == 0 ? root.m_Transform : root.m_Transform.Find(rest);
					if (t != null && t.m_GameObject.ActiveInHierarchy)
						return t.m_GameObject;
				}
				return null;
			}
			foreach (GameObject go in Runtime.Objects.ToArray())
				if (!go.m_Destroyed && go.name == name && go.ActiveInHierarchy)
					return go;
			return null;
		}

		// ---- Messages ----

		// Calls the method (public or not) on every MonoBehaviour of this object; inactive objects get nothing.
		public void SendMessage(string methodName)
		{
			CheckAlive();
			bool received = SendToThis(methodName, null);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal bool SendToThis(string methodName, object value)
		{
			if (!ActiveInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour mb))
					continue;
				var m = Runtime.FindMethod(c.GetType(), methodName, value != null, value);
				if (m == null && value == null)
					m = Runtime.FindMethod(c.GetType(), methodName, true, null);
				if (m == null)
					continue;
				received = true;
				object r = Runtime.Call(c, m, new object[] { value });
				if (r is System.Collections.IEnumerator e && !mb.m_Destroyed)
					mb.StartCoroutine(e);
			}
			return received;
		}
	}
}
