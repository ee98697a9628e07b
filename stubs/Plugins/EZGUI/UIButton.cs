// Stand-in for the EZ GUI UIButton control (no rendering): control state, text, taps dispatched to bound actions, and the studio's disabled-click call.
using System;
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		DISABLED
	}

	CONTROL_STATE m_ControlState = CONTROL_STATE.NORMAL;

	/// <summary>Studio addition: method of ScriptToDisable called (no argument) when the button is tapped while DISABLED.</summary>
	public string MethodDisableClick { get; set; }
	public MonoBehaviour ScriptToDisable { get; set; }

	public CONTROL_STATE controlState
	{
		get { return m_ControlState; }
	}

	public void SetControlState(CONTROL_STATE i_State)
	{
		m_ControlState = i_State;
	}

	/// <summary>
	/// A DISABLED button only calls ScriptToDisable.MethodDisableClick, once per tap (on TAP), and nothing else.
	/// </summary>
	protected override void Dispatch(ControllerBloxx.POINTER_INFO.INPUT_EVENT i_Event)
	{
		if (m_ControlState == CONTROL_STATE.DISABLED)
		{
			if (i_Event == ControllerBloxx.POINTER_INFO.INPUT_EVENT.TAP && Alive(ScriptToDisable) && !string.IsNullOrEmpty(MethodDisableClick))
				UIActionInfo.InvokeMethod(ScriptToDisable, MethodDisableClick, null);
			return;
		}
		base.Dispatch(i_Event);
	}
}
