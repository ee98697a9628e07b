// Stand-in for the Unity engine's Component and Behaviour: the link to the GameObject, GetComponent forms, `enabled`.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { CheckAlive(); return m_GameObject; } }
		public Transform transform { get { CheckAlive(); return m_GameObject.m_Transform; } }

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

		// Instantiate: the engine's own state of a component (not the script fields, which Cloner copies).
		internal virtual void CopyFrom(Component src, Dictionary<Object, Object> map) { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_Awoken;
		internal bool m_Live;   // OnEnable sent and OnDisable not yet

		// Setting it sends OnEnable/OnDisable when the GameObject is active; coroutines keep running.
		public bool enabled
		{
			get { CheckAlive(); return m_Enabled; }
			set
			{
				CheckAlive();
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				Runtime.Refresh(this);
			}
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			m_Enabled = ((Behaviour)src).m_Enabled;
		}
	}
}
