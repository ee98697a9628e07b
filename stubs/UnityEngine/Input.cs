// Stand-in for the Unity engine's Input (touches, keys, mouse), fed by the host for the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		int m_FingerId;
		Vector2 m_Position;
		Vector2 m_DeltaPosition;
		float m_DeltaTime;
		int m_TapCount;
		TouchPhase m_Phase;

		// Host side. A zero deltaPosition is filled in from the same finger's previous position when applied.
		public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition = default(Vector2), int tapCount = 1)
		{
			m_FingerId = fingerId;
			m_Position = position;
			m_Phase = phase;
			m_DeltaPosition = deltaPosition;
			m_DeltaTime = 0f;
			m_TapCount = tapCount;
		}

		public int fingerId { get { return m_FingerId; } set { m_FingerId = value; } }
		public Vector2 position { get { return m_Position; } set { m_Position = value; } }
		public Vector2 deltaPosition { get { return m_DeltaPosition; } set { m_DeltaPosition = value; } }
		public float deltaTime { get { return m_DeltaTime; } set { m_DeltaTime = value; } }
		public int tapCount { get { return m_TapCount; } set { m_TapCount = value; } }
		public TouchPhase phase { get { return m_Phase; } set { m_Phase = value; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
	}

	// Host rules (applied at the start of the next Player.Frame):
	// - SetTouches(t...) shows exactly those touches in the next frame. In later frames, until SetTouches is called
	//   again, Ended/Canceled touches are gone and Began/Moved ones become Stationary (deltaPosition zero).
	//   SetTouches() with no argument lifts every finger at once (no Ended phase).
	// - PressKey(k): k is down during the next frame only (GetKeyDown and GetKey), then up (GetKeyUp) in the one after.
	//   HoldKey(k, true/false): k is held from the next frame until released.
	// - SetMouse(pos, down): mouse position and button 0 from the next frame on, until changed.
	// - simulateMouseWithTouches (default true, as on a device): touch 0 also drives mouse button 0 and mousePosition.
	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static Touch[] s_QueuedTouches;
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_PressOnce = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Now = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Before = new HashSet<KeyCode>();
		static Vector3 s_QueuedMouse;
		static bool s_QueuedButton0;
		static Vector3 s_MousePosition;
		static readonly bool[] s_Buttons = new bool[3];
		static readonly bool[] s_ButtonsBefore = new bool[3];

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length)
				throw new ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool mousePresent { get { return true; } }

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_Buttons[button] && !s_ButtonsBefore[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && !s_Buttons[button] && s_ButtonsBefore[button]; }

		static int MouseButtonOf(KeyCode key) { return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6 ? key - KeyCode.Mouse0 : -1; }

		public static bool GetKey(KeyCode key)
		{
			int b = MouseButtonOf(key);
			return b >= 0 ? GetMouseButton(b) : s_Now.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			int b = MouseButtonOf(key);
			return b >= 0 ? GetMouseButtonDown(b) : s_Now.Contains(key) && !s_Before.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			int b = MouseButtonOf(key);
			return b >= 0 ? GetMouseButtonUp(b) : !s_Now.Contains(key) && s_Before.Contains(key);
		}

		public static bool anyKey { get { return s_Now.Count > 0 || s_Buttons[0] || s_Buttons[1] || s_Buttons[2]; } }

		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyCode k in s_Now)
					if (!s_Before.Contains(k))
						return true;
				for (int i = 0; i < 3; i++)
					if (s_Buttons[i] && !s_ButtonsBefore[i])
						return true;
				return false;
			}
		}

		// ---- Host side ----

		public static void SetTouches(params Touch[] touches) { s_QueuedTouches = (Touch[])(touches ?? new Touch[0]).Clone(); }
		public static void PressKey(KeyCode key) { s_PressOnce.Add(key); }

		public static void HoldKey(KeyCode key, bool held)
		{
			if (held)
				s_Held.Add(key);
			else
				s_Held.Remove(key);
		}

		public static void SetMouse(Vector3 position, bool button0Down)
		{
			s_QueuedMouse = position;
			s_QueuedButton0 = button0Down;
		}

		internal static void BeginFrame()
		{
			// touches
			Touch[] previous = s_Touches;
			if (s_QueuedTouches != null)
			{
				s_Touches = s_QueuedTouches;
				s_QueuedTouches = null;
				for (int i = 0; i < s_Touches.Length; i++)
				{
					s_Touches[i].deltaTime = Time.unscaledDeltaTime;
					if (s_Touches[i].deltaPosition == Vector2.zero)
						foreach (Touch p in previous)
							if (p.fingerId == s_Touches[i].fingerId)
								s_Touches[i].deltaPosition = s_Touches[i].position - p.position;
				}
			}
			else
			{
				var next = new List<Touch>();
				foreach (Touch t in previous)
				{
					if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
						continue;
					Touch s = t;
					s.phase = TouchPhase.Stationary;
					s.deltaPosition = Vector2.zero;
					s.deltaTime = Time.unscaledDeltaTime;
					next.Add(s);
				}
				s_Touches = next.ToArray();
			}
			if (!multiTouchEnabled && s_Touches.Length > 1)
				s_Touches = new[] { s_Touches[0] };

			// keys
			var swap = s_Before;
			s_Before = s_Now;
			s_Now = swap;
			s_Now.Clear();
			s_Now.UnionWith(s_Held);
			s_Now.UnionWith(s_PressOnce);
			s_PressOnce.Clear();

			// mouse
			Array.Copy(s_Buttons, s_ButtonsBefore, 3);
			s_MousePosition = s_QueuedMouse;
			s_Buttons[0] = s_QueuedButton0;
			s_Buttons[1] = s_Buttons[2] = false;
			if (simulateMouseWithTouches && s_Touches.Length > 0)
			{
				Touch t0 = s_Touches[0];
				s_MousePosition = s_QueuedMouse = new Vector3(t0.position.x, t0.position.y, 0f);
				if (t0.phase != TouchPhase.Ended && t0.phase != TouchPhase.Canceled)
					s_Buttons[0] = true;
			}
		}

		internal static void Reset()
		{
			s_Touches = new Touch[0];
			s_QueuedTouches = null;
			s_Held.Clear();
			s_PressOnce.Clear();
			s_Now.Clear();
			s_Before.Clear();
			s_QueuedMouse = Vector3.zero;
			s_QueuedButton0 = false;
			s_MousePosition = Vector3.zero;
			Array.Clear(s_Buttons, 0, 3);
			Array.Clear(s_ButtonsBefore, 0, 3);
			multiTouchEnabled = true;
			simulateMouseWithTouches = true;
		}
	}
}
