// Stand-in for the Unity engine's coroutine scheduler and Invoke timer, with Unity's yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines keeps every running routine in start order. Start steps a routine at once up to
	/// its first yield, and SetWait records what it now waits on. The host's frame phases ResumeAll
	/// and ResumeEndOfFrame step those whose wait is over. Finish steps the waiters the moment the
	/// coroutine they await ends. Invokes holds timed calls by method name, which RunDue fires once
	/// Time.time reaches them and then drops.
	/// </summary>
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, Coroutine, WWW, EndOfFrame }

		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal Wait m_Wait;
		internal int m_YieldFrame;
		internal float m_ResumeTime;
		internal Coroutine m_Awaited;
		internal WWW m_WWW;
		internal bool m_Done;
		internal List<Coroutine> m_Waiters;

		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		// Every running coroutine, in start order.
		static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { m_Owner = owner, m_MethodName = methodName };
			co.m_Stack.Push(routine);
			s_All.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine until its next yield (nested IEnumerators run as sub-coroutines) or its end.
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_Done)
					return;   // stopped from inside its own body
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.m_Stack.Push(nested);
					continue;
				}
				SetWait(co, y);
				return;
			}
		}

		static void SetWait(Coroutine co, object y)
		{
			co.m_YieldFrame = Time.frameCount;
			co.m_Awaited = null;
			co.m_WWW = null;
			switch (y)
			{
				case WaitForSeconds w:
					co.m_Wait = Coroutine.Wait.Seconds;
					co.m_ResumeTime = Time.time + w.m_Seconds;
					break;
				case Coroutine other:
					co.m_Wait = Coroutine.Wait.Coroutine;
					co.m_Awaited = other;
					if (!other.m_Done)
						(other.m_Waiters ??= new List<Coroutine>()).Add(co);
					break;
				case WWW www:
					co.m_Wait = Coroutine.Wait.WWW;
					co.m_WWW = www;
					break;
				case WaitForEndOfFrame _:
					co.m_Wait = Coroutine.Wait.EndOfFrame;
					break;
				default:   // null, numbers and anything else: next frame
					co.m_Wait = Coroutine.Wait.NextFrame;
					break;
			}
		}

		// A coroutine that ends resumes the ones waiting on it at once, as Unity does.
		static void Finish(Coroutine co)
		{
			if (co.m_Done)
				return;
			co.m_Done = true;
			s_All.Remove(co);
			if (co.m_Waiters == null)
				return;
			var waiters = co.m_Waiters;
			co.m_Waiters = null;
			foreach (Coroutine w in waiters)
				if (!w.m_Done && w.m_Wait == Coroutine.Wait.Coroutine && ReferenceEquals(w.m_Awaited, co) && Alive(w))
					Step(w);
		}

		static bool Alive(Coroutine co)
		{
			MonoBehaviour o = co.m_Owner;
			return !o.m_Destroyed && !o.m_GameObject.m_Destroyed;
		}

		static bool Ready(Coroutine co)
		{
			switch (co.m_Wait)
			{
				case Coroutine.Wait.NextFrame: return Time.frameCount > co.m_YieldFrame;
				case Coroutine.Wait.Seconds: return Time.frameCount > co.m_YieldFrame && Time.time >= co.m_ResumeTime;
				case Coroutine.Wait.Coroutine: return co.m_Awaited.m_Done;
				case Coroutine.Wait.WWW: return co.m_WWW.isDone;
				default: return false;
			}
		}

		// Frame phase after Update: every coroutine whose wait is over, once each.
		internal static void ResumeAll()
		{
			foreach (Coroutine co in s_All.ToArray())
			{
				if (co.m_Done)
					continue;
				if (!Alive(co))
				{
					Stop(co);
					continue;
				}
				if (Ready(co))
					Step(co);
			}
		}

		// Frame phase after LateUpdate: the ones that yielded WaitForEndOfFrame.
		internal static void ResumeEndOfFrame()
		{
			foreach (Coroutine co in s_All.ToArray())
				if (!co.m_Done && co.m_Wait == Coroutine.Wait.EndOfFrame && Alive(co))
					Step(co);
		}

		static void Stop(Coroutine co)
		{
			co.m_Done = true;
			s_All.Remove(co);
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_All.ToArray())
				if (ReferenceEquals(co.m_Owner, owner) && match(co))
					Stop(co);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			for (int i = s_All.Count - 1; i >= 0; i--)
				if (ReferenceEquals(s_All[i].m_Owner, owner))
				{
					s_All[i].m_Done = true;
					s_All.RemoveAt(i);
				}
		}

		internal static void Clear()
		{
			foreach (Coroutine co in s_All)
				co.m_Done = true;
			s_All.Clear();
		}
	}

	internal static class Invokes
	{
		sealed class Entry
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public bool done;
		}

		static readonly List<Entry> s_Entries = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string method, float time)
		{
			owner.CheckAlive();
			s_Entries.Add(new Entry { owner = owner, method = method, due = Time.time + time });
		}

		internal static void CancelAll(MonoBehaviour owner)
		{
			foreach (Entry e in s_Entries)
				if (ReferenceEquals(e.owner, owner))
					e.done = true;
			s_Entries.RemoveAll(e => e.done);
		}

		// Frame phase: the invokes that are due (scaled time). A missing method is reported like Unity.
		internal static void RunDue()
		{
			foreach (Entry e in s_Entries.ToArray())
			{
				if (e.done)
					continue;
				if (e.owner.m_Destroyed)
				{
					e.done = true;
					continue;
				}
				if (Time.time < e.due)
					continue;
				e.done = true;
				MethodInfo m = Runtime.FindMethod(e.owner.GetType(), e.method, false, null);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
					continue;
				}
				object r = Runtime.Call(e.owner, m, null);
				if (r is IEnumerator routine && !e.owner.m_Destroyed && e.owner.m_GameObject.ActiveInHierarchy)
					e.owner.StartCoroutine(routine);
			}
			s_Entries.RemoveAll(x => x.done);
		}

		internal static void Clear() { s_Entries.Clear(); }
	}
}
