// Stand-in for the Prime31 Facebook plugin's FacebookManager: the static events through which FacebookAndroid answers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
	public static event Action loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action loggedOutEvent;
	public static event Action sessionInvalidatedEvent;
	public static event Action failedToExtendTokenEvent;
	public static event Action dialogCompletedEvent;
	public static event Action<string> dialogFailedEvent;
	public static event Action<object> customRequestReceivedEvent;
	public static event Action<string> customRequestFailedEvent;

	// Events deferred to the next frame, delivered by the Update of a FacebookManager object made on demand.
	static readonly List<Action> s_Pending = new List<Action>();
	static FacebookManager s_Runner;

	#region Raised by FacebookAndroid
	internal static void RaiseLoginSucceeded()
	{
		Action vHandler = loginSucceededEvent;
		if (vHandler != null)
			vHandler();
	}

	internal static void RaiseLoginFailed(string i_Error)
	{
		Action<string> vHandler = loginFailedEvent;
		if (vHandler != null)
			vHandler(i_Error);
	}

	internal static void RaiseLoggedOut()
	{
		Action vHandler = loggedOutEvent;
		if (vHandler != null)
			vHandler();
	}

	internal static void RaiseDialogCompleted()
	{
		Action vHandler = dialogCompletedEvent;
		if (vHandler != null)
			vHandler();
	}

	internal static void RaiseCustomRequestReceived(object i_Result)
	{
		Action<object> vHandler = customRequestReceivedEvent;
		if (vHandler != null)
			vHandler(i_Result);
	}

	internal static void RaiseCustomRequestFailed(string i_Error)
	{
		Action<string> vHandler = customRequestFailedEvent;
		if (vHandler != null)
			vHandler(i_Error);
	}

	/// <summary>Runs i_Raise at the next frame's Update.</summary>
	internal static void RaiseNextFrame(Action i_Raise)
	{
		s_Pending.Add(i_Raise);
		if (s_Runner == null || !s_Runner)
		{
			GameObject vObject = new GameObject("FacebookManager");
			DontDestroyOnLoad(vObject);
			s_Runner = vObject.AddComponent<FacebookManager>();
		}
	}

	internal static void ClearPending()
	{
		s_Pending.Clear();
	}
	#endregion

	#region Host side
	/// <summary>Removes every handler of every event (between test runs).</summary>
	public static void ClearEvents()
	{
		loginSucceededEvent = null;
		loginFailedEvent = null;
		loggedOutEvent = null;
		sessionInvalidatedEvent = null;
		failedToExtendTokenEvent = null;
		dialogCompletedEvent = null;
		dialogFailedEvent = null;
		customRequestReceivedEvent = null;
		customRequestFailedEvent = null;
	}
	#endregion

	// Delivers the events waiting for the next frame.
	void Update()
	{
		if (!ReferenceEquals(s_Runner, this))
			return;
		Action[] vPending = s_Pending.ToArray();
		s_Pending.Clear();
		foreach (Action vRaise in vPending)
			vRaise();
	}
}
