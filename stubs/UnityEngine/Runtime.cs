// Stand-in for the Unity engine's object registry and script messaging: scene list, Awake/OnEnable/OnDisable/OnDestroy
// dispatch by reflection, destruction. Internal; the frame loop that drives it is Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		// Scene GameObjects (prefab assets excluded) and MonoBehaviours, both in creation order.
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		static bool s_Dirty;

		// While > 0 (a scene being built by LoadLevel), Awake/OnEnable wait until the build returns, as Unity
		// deserializes a whole scene before its first Awake.
		internal static int LoadingDepth;
		// While > 0 (Player.BuildPrefab), new GameObjects are prefab assets: no messages, not in the scene.
		internal static int AssetDepth;

		struct PendingDestroy { public Object obj; public float due; }
		static readonly List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();

		internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;

		internal static void Register(GameObject go)
		{
			go.m_IsAsset = AssetDepth > 0;
			if (!go.m_IsAsset)
				Objects.Add(go);
		}

		internal static void RegisterComponent(Component c)
		{
			if (c is MonoBehaviour mb && !c.m_GameObject.m_IsAsset)
				Behaviours.Add(mb);
		}

		internal static void MarkDirty() { s_Dirty = true; }

		internal static void Compact()
		{
			if (!s_Dirty)
				return;
			s_Dirty = false;
			Objects.RemoveAll(o => o.m_Destroyed);
			Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		internal static bool IsAsset(Object o)
		{
			if (o is GameObject g)
				return g.m_IsAsset;
			return o is Component c && (object)c.m_GameObject != null && c.m_GameObject.m_IsAsset;
		}

		// ---- Awake / OnEnable / OnDisable ----

		// Brings one component in line with its state: Awake the first time its GameObject is active in the scene,
		// OnEnable/OnDisable when (active && enabled) changes; coroutines stop when the GameObject goes inactive.
		internal static void Refresh(Component c)
		{
			if (LoadingDepth > 0 || c.m_Destroyed || c.m_Destroying)
				return;
			GameObject go = c.m_GameObject;
			if (go.m_IsAsset)
				return;
			bool active = go.ActiveInHierarchy;
			if (!active && c is MonoBehaviour mb)
				Coroutines.StopAll(mb);
			if (!(c is Behaviour b))
				return;
			if (active && !b.m_Awoken)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
				if (b.m_Destroyed || b.m_Destroying)
					return;
			}
			bool live = b.m_Awoken && b.m_Enabled && go.ActiveInHierarchy && !go.m_Destroying;
			if (live && !b.m_Live)
			{
				b.m_Live = true;
				Send(b, "OnEnable");
			}
			else if (!live && b.m_Live)
			{
				b.m_Live = false;
				Send(b, "OnDisable");
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			if (LoadingDepth > 0 || go.m_Destroyed)
				return;
			foreach (Component c in go.m_Components.ToArray())
				Refresh(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				RefreshTree(child.m_GameObject);
		}

		// End of a scene build: every object created meanwhile gets its Awake/OnEnable, in creation order.
		internal static void FlushLoading()
		{
			if (LoadingDepth > 0)
				return;
			foreach (GameObject go in Objects.ToArray())
				if (!go.m_Destroyed)
					foreach (Component c in go.m_Components.ToArray())
						Refresh(c);
		}

		// ---- Messages by reflection ----

		static readonly Dictionary<(Type, string), List<MethodInfo>> s_MethodCache = new Dictionary<(Type, string), List<MethodInfo>>();

		// Methods called `name` on the script's runtime type and its (non-engine) bases, most derived declaration first.
		static List<MethodInfo> MethodsNamed(Type type, string name)
		{
			if (s_MethodCache.TryGetValue((type, name), out var list))
				return list;
			list = new List<MethodInfo>();
			for (Type t = type; t != null && t.Assembly != EngineAssembly && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition)
						list.Add(m);
			s_MethodCache[(type, name)] = list;
			return list;
		}

		// A method taking no argument, or (when hasArg) one parameter that accepts `arg`; with an argument a parameterless
		// method is the fallback, as Unity's SendMessage does.
		internal static MethodInfo FindMethod(Type type, string name, bool hasArg, object arg)
		{
			MethodInfo noArg = null;
			foreach (MethodInfo m in MethodsNamed(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (!hasArg)
						return m;
					if (noArg == null)
						noArg = m;
				}
				else if (ps.Length == 1 && hasArg && Accepts(ps[0].ParameterType, arg))
					return m;
			}
			return noArg;
		}

		static bool Accepts(Type p, object arg)
		{
			if (arg == null)
				return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
			return p.IsInstanceOfType(arg);
		}

		// Calls the method; an exception thrown by the script is logged and swallowed, as Unity does.
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				if (m.GetParameters().Length == 0)
					args = null;
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// Sends a message to one script; a method returning IEnumerator runs as a coroutine (e.g. IEnumerator Start()).
		internal static bool Send(Component c, string name, bool hasArg = false, object arg = null)
		{
			if (!(c is MonoBehaviour mb))
				return false;
			MethodInfo m = FindMethod(c.GetType(), name, hasArg, arg);
			if (m == null)
				return false;
			object r = Call(c, m, new object[] { arg });
			if (r is IEnumerator e && !mb.m_Destroyed)
				mb.StartCoroutine(e);
			return true;
		}

		// ---- Destroy ----

		internal static void QueueDestroy(Object o, float delay)
		{
			if (IsAsset(o))
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			s_PendingDestroys.Add(new PendingDestroy { obj = o, due = Time.time + delay });
		}

		// End of frame: the Destroy calls that are due (OnDestroy may queue more; those due now go too).
		internal static void ProcessDestroys()
		{
			for (int pass = 0; pass < 16 && s_PendingDestroys.Count > 0; pass++)
			{
				var due = new List<Object>();
				for (int i = 0; i < s_PendingDestroys.Count; i++)
				{
					if (s_PendingDestroys[i].due <= Time.time)
					{
						due.Add(s_PendingDestroys[i].obj);
						s_PendingDestroys.RemoveAt(i--);
					}
				}
				if (due.Count == 0)
					break;
				foreach (Object o in due)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_Destroyed || o.m_Destroying)
				return;
			if (o is GameObject go)
				DestroyGameObject(go);
			else if (o is Transform t)
				Debug.LogError("Can't destroy Transform component of '" + t.m_GameObject.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
			else if (o is Component c)
				DestroyComponent(c);
			else
				o.m_Destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.m_GameObject, into);
		}

		// OnDisable then OnDestroy (scripts whose Awake ran), for the whole tree, then the objects are gone.
		static void DestroyGameObject(GameObject go)
		{
			var tree = new List<GameObject>();
			Collect(go, tree);
			foreach (GameObject g in tree)
			{
				g.m_Destroying = true;
				foreach (Component c in g.m_Components)
					c.m_Destroying = true;
			}
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
					if (c is Behaviour b && b.m_Live)
					{
						b.m_Live = false;
						Send(b, "OnDisable");
					}
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
					if (c is Behaviour b && b.m_Awoken)
						Send(b, "OnDestroy");
			Transform parent = go.m_Transform.m_Parent;
			if (parent != null)
				parent.m_Children.Remove(go.m_Transform);
			go.m_Transform.m_Parent = null;
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components)
					Kill(c);
				g.m_Destroyed = true;
			}
			MarkDirty();
		}

		static void DestroyComponent(Component c)
		{
			c.m_Destroying = true;
			if (c is Behaviour b)
			{
				if (b.m_Live)
				{
					b.m_Live = false;
					Send(b, "OnDisable");
				}
				if (b.m_Awoken)
					Send(b, "OnDestroy");
			}
			c.m_GameObject.m_Components.Remove(c);
			Kill(c);
			MarkDirty();
		}

		static void Kill(Component c)
		{
			c.m_Destroyed = true;
			if (c is MonoBehaviour mb)
			{
				Coroutines.StopAll(mb);
				Invokes.CancelAll(mb);
			}
		}

		// ---- Queries ----

		// Scene objects (GameObjects and their components) assignable to `type`, in creation order.
		internal static IEnumerable<Object> EnumerateSceneObjects(Type type, bool includeInactive)
		{
			bool wantGameObjects = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in Objects.ToArray())
			{
				if (go.m_Destroyed || (!includeInactive && !go.ActiveInHierarchy))
					continue;
				if (wantGameObjects)
					yield return go;
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		// Host side: OnApplicationPause/Focus/Quit to every script of an active GameObject.
		internal static void SendToAll(string message, bool hasArg, object arg)
		{
			foreach (MonoBehaviour mb in Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.ActiveInHierarchy)
					Send(mb, message, hasArg, arg);
		}

		// Player.Reset: everything goes (scripts get OnDisable/OnDestroy; their exceptions are only logged).
		internal static void DestroyAll()
		{
			foreach (GameObject go in Objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
					DestroyNow(go);
			foreach (GameObject go in Objects.ToArray())
				if (!go.m_Destroyed)
					DestroyNow(go);
			Objects.Clear();
			Behaviours.Clear();
			s_PendingDestroys.Clear();
			s_Dirty = false;
			LoadingDepth = 0;
			AssetDepth = 0;
		}
	}
}
