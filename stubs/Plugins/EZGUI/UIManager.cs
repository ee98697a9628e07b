// Stand-in for the EZ GUI UIManager (no input polling: taps come from the host through AutoSpriteControlBase.Tap): the scene's instance and the studio's AddAction/CleanActions.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	/// <summary>Set in Awake, cleared in OnDestroy; null until the UI scene is loaded.</summary>
	public static UIManager instance;

	public static bool Exists()
	{
		return AutoSpriteControlBase.Alive(instance);
	}

	/// <summary>
	/// Binds i_Event on i_Control to the method i_MethodName of the component T on i_Target, called with
	/// i_Argument when the method takes one parameter. Bindings run in the order they were added.
	/// </summary>
	public static void AddAction<T>(AutoSpriteControlBase i_Control, GameObject i_Target, string i_MethodName, ControllerBloxx.POINTER_INFO.INPUT_EVENT i_Event, string i_Argument = null) where T : Component
	{
		if (i_Control == null)
			return;
		UIActionInfo vInfo = new UIActionInfo();
		vInfo.goTarget = i_Target;
		vInfo.tComponent = typeof(T);
		vInfo.sMethodName = i_MethodName;
		vInfo.eInputEvent = i_Event;
		vInfo.sArgument = i_Argument;
		i_Control.Actions.Add(vInfo);
	}

	/// <summary>Removes every binding of i_Control.</summary>
	public static void CleanActions(AutoSpriteControlBase i_Control)
	{
		if (i_Control == null)
			return;
		i_Control.Actions.Clear();
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (ReferenceEquals(instance, this))
			instance = null;
	}
}
