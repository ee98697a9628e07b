// Stand-in for the Unity engine's Input (touches, keys, mouse), fed by the host for the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		Vector2 m_Position;
		TouchPhase m_Phase;

		// Host side.
		public Touch(Vector2 position, TouchPhase phase)
		{
			m_Position = position;
			m_Phase = phase;
		}

		public Vector2 position { get { return m_Position; } }
		public TouchPhase phase { get { return m_Phase; } set { m_Phase = value; } }
	}

	public enum KeyCode { None, A, C, N, Q, S, V, X, Z }

	// Host rules (applied at the start of the next Player.Frame):
	// - SetTouches(t...) shows exactly those touches in the next frame. In later frames, until SetTouches is called
	//   again, Ended/Canceled touches are gone and Began/Moved ones become Stationary.
	//   SetTouches() with no argument lifts every finger at once (no Ended phase).
	// - HoldKey(k, true/false): k is held from the next frame until released.
	// - Touch 0 also drives mouse button 0, as on a device.
	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static Touch[] s_QueuedTouches;
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Now = new HashSet<KeyCode>();
		static bool s_Button0;
		static bool s_Button0Before;

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length)
				throw new ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Button0 && !s_Button0Before; }

		public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }

		// ---- Host side ----

		public static void SetTouches(params Touch[] touches) { s_QueuedTouches = (Touch[])(touches ?? new Touch[0]).Clone(); }

		public static void HoldKey(KeyCode key, bool held)
		{
			if (held)
				s_Held.Add(key);
			else
				s_Held.Remove(key);
		}

		internal static void BeginFrame()
		{
			// touches
			if (s_QueuedTouches != null)
			{
				s_Touches = s_QueuedTouches;
				s_QueuedTouches = null;
			}
			else
			{
				var next = new List<Touch>();
				foreach (Touch t in s_Touches)
				{
					if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
						continue;
					Touch s = t;
					s.phase = TouchPhase.Stationary;
					next.Add(s);
				}
				s_Touches = next.ToArray();
			}

			// keys
			s_Now.Clear();
			s_Now.UnionWith(s_Held);

			// mouse
			s_Button0Before = s_Button0;
			s_Button0 = s_Touches.Length > 0 && s_Touches[0].phase != TouchPhase.Ended && s_Touches[0].phase != TouchPhase.Canceled;
		}

		internal static void Reset()
		{
			s_Touches = new Touch[0];
			s_QueuedTouches = null;
			s_Held.Clear();
			s_Now.Clear();
			s_Button0 = s_Button0Before = false;
		}
	}
}
