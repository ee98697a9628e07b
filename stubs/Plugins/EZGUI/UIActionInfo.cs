// Stand-in for the action binding that the studio added to EZ GUI (UIManager.AddAction): target, component type, method, input event and string argument, run by reflection.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UIActionInfo
{
	public GameObject goTarget;
	/// <summary>Type of the component on goTarget whose method runs.</summary>
	public Type tComponent;
	public string sMethodName;
	public ControllerBloxx.POINTER_INFO.INPUT_EVENT eInputEvent;
	/// <summary>Passed to the method when it takes one parameter; may be null.</summary>
	public string sArgument;

	internal void Run()
	{
		if (!AutoSpriteControlBase.Alive(goTarget))
			return;
		Component vComponent = goTarget.GetComponent(tComponent);
		if (!AutoSpriteControlBase.Alive(vComponent))
		{
			Debug.LogError("UIActionInfo: no " + tComponent.Name + " on " + goTarget.name + " for " + sMethodName);
			return;
		}
		InvokeMethod(vComponent, sMethodName, sArgument);
	}

	/// <summary>
	/// Calls the public or non-public instance method i_MethodName of i_Target: with i_Argument when it takes
	/// one (string) parameter, with none when it takes none. An exception thrown by the method reaches the caller.
	/// </summary>
	internal static void InvokeMethod(object i_Target, string i_MethodName, string i_Argument)
	{
		MethodInfo vMethod = FindMethod(i_Target.GetType(), i_MethodName, i_Argument != null);
		if (vMethod == null)
		{
			Debug.LogError("UIActionInfo: no method " + i_MethodName + " on " + i_Target.GetType().Name);
			return;
		}
		object[] vArguments = vMethod.GetParameters().Length == 1 ? new object[] { i_Argument } : null;
		try
		{
			vMethod.Invoke(i_Target, vArguments);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	static MethodInfo FindMethod(Type i_Type, string i_Name, bool i_PreferOneParameter)
	{
		MethodInfo vNoParameter = null;
		MethodInfo vOneParameter = null;
		for (Type vType = i_Type; vType != null; vType = vType.BaseType)
		{
			MethodInfo[] vMethods = vType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			foreach (MethodInfo vMethod in vMethods)
			{
				if (vMethod.Name != i_Name)
					continue;
				ParameterInfo[] vParameters = vMethod.GetParameters();
				if (vParameters.Length == 0 && vNoParameter == null)
					vNoParameter = vMethod;
				else if (vParameters.Length == 1 && vOneParameter == null && vParameters[0].ParameterType.IsAssignableFrom(typeof(string)))
					vOneParameter = vMethod;
			}
		}
		return i_PreferOneParameter ? (vOneParameter ?? vNoParameter) : (vNoParameter ?? vOneParameter);
	}
}
