// Stand-in for the Unity engine's MonoBehaviour: coroutines (by IEnumerator or by method name), Invoke, print.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;

		// Runs the routine at once up to its first yield; null when the GameObject is inactive (Unity logs an error).
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartNamed(routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null, false); }

		public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine(methodName, value, true); }

		Coroutine StartCoroutine(string methodName, object value, bool hasValue)
		{
			CheckAlive();
			MethodInfo m = Runtime.FindMethod(GetType(), methodName, hasValue && value != null, value);
			if (m == null && value == null)
				m = Runtime.FindMethod(GetType(), methodName, true, null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!CanStart())
				return null;
			object routine;
			try
			{
				routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			return StartNamed(routine as IEnumerator, methodName);
		}

		bool CanStart()
		{
			if (m_Destroyed || m_Destroying || m_GameObject.m_IsAsset || !m_GameObject.ActiveInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + m_GameObject.name + "' is inactive!");
				return false;
			}
			return true;
		}

		Coroutine StartNamed(IEnumerator routine, string methodName)
		{
			CheckAlive();
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started: the routine is null.");
				return null;
			}
			if (methodName == null && !CanStart())
				return null;
			return Coroutines.Start(this, routine, methodName);
		}

		// Stops only the coroutines that were started by this name.
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.m_MethodName == methodName); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		// ---- Invoke (scaled game time) ----

		public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time); }

		public static void print(object message) { Debug.Log(message); }
	}
}
