// Stand-in for EZ GUI's AutoSpriteControlBase (no rendering): common base of the controls, with text, hiding, the actions bound through UIManager.AddAction and the host-side Tap() that dispatches them.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public abstract class AutoSpriteControlBase : MonoBehaviour
{
	#region Inspector binding (EZ GUI)
	/// <summary>Script whose method methodToInvoke runs when the input event whenToInvoke reaches the control.</summary>
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public ControllerBloxx.POINTER_INFO.INPUT_EVENT whenToInvoke = ControllerBloxx.POINTER_INFO.INPUT_EVENT.TAP;
	#endregion

	bool m_Hidden = false;
	string m_Text = "";

	// Runtime bindings are kept per instance outside the component, so a copy made by Instantiate starts
	// without the bindings of its original (as in Unity, where runtime state is not serialized).
	static readonly ConditionalWeakTable<AutoSpriteControlBase, List<UIActionInfo>> s_Actions = new ConditionalWeakTable<AutoSpriteControlBase, List<UIActionInfo>>();

	internal List<UIActionInfo> Actions
	{
		get { return s_Actions.GetOrCreateValue(this); }
	}

	/// <summary>
	/// The SpriteText of the control: on its GameObject or, breadth first, on its children (active or not).
	/// Null when there is none.
	/// </summary>
	public SpriteText spriteText
	{
		get { return FindSpriteText(transform); }
	}

	/// <summary>The text of spriteText; kept by the control when it has no SpriteText.</summary>
	public string Text
	{
		get
		{
			SpriteText vText = spriteText;
			return vText != null ? vText.Text : m_Text;
		}
		set
		{
			m_Text = value;
			SpriteText vText = spriteText;
			if (vText != null)
				vText.Text = value;
		}
	}

	/// <summary>A hidden control ignores taps.</summary>
	public virtual void Hide(bool i_Hide)
	{
		m_Hidden = i_Hide;
	}

	public bool IsHidden()
	{
		return m_Hidden;
	}

	#region Host side
	/// <summary>
	/// Host side (the start or a test): a tap on the control. Nothing happens when the component is
	/// disabled, its GameObject inactive (itself or an ancestor) or the control hidden. Otherwise the input events TAP then RELEASE
	/// are dispatched (see Dispatch). Returns whether the tap reached the control.
	/// </summary>
	public bool Tap()
	{
		if (!enabled || !gameObject.activeInHierarchy || m_Hidden)
			return false;

		OnTapped();
		Dispatch(ControllerBloxx.POINTER_INFO.INPUT_EVENT.TAP);
		Dispatch(ControllerBloxx.POINTER_INFO.INPUT_EVENT.RELEASE);
		return true;
	}
	#endregion

	/// <summary>Called once per tap before the events are dispatched.</summary>
	protected virtual void OnTapped()
	{
	}

	/// <summary>
	/// One input event: the list item holding the control becomes the list's SelectedItem, then every
	/// action bound to the event runs in binding order, then the inspector binding when whenToInvoke matches.
	/// </summary>
	protected virtual void Dispatch(ControllerBloxx.POINTER_INFO.INPUT_EVENT i_Event)
	{
		SelectOwningListItem();

		UIActionInfo[] vActions = Actions.ToArray();
		for (int i = 0; i < vActions.Length; i++)
		{
			if (vActions[i].eInputEvent == i_Event)
				vActions[i].Run();
		}

		if (whenToInvoke == i_Event && Alive(scriptWithMethodToInvoke) && !string.IsNullOrEmpty(methodToInvoke))
			UIActionInfo.InvokeMethod(scriptWithMethodToInvoke, methodToInvoke, null);
	}

	void SelectOwningListItem()
	{
		Transform vChild = transform;
		while (vChild != null)
		{
			Transform vParent = vChild.parent;
			if (vParent == null)
				return;
			UIScrollList vList = vParent.GetComponent<UIScrollList>();
			if (Alive(vList) && vList.SelectItemOf(vChild.gameObject))
				return;
			vChild = vParent;
		}
	}

	static SpriteText FindSpriteText(Transform i_Root)
	{
		Queue<Transform> vQueue = new Queue<Transform>();
		vQueue.Enqueue(i_Root);
		while (vQueue.Count > 0)
		{
			Transform vCurrent = vQueue.Dequeue();
			SpriteText vText = vCurrent.GetComponent<SpriteText>();
			if (Alive(vText))
				return vText;
			for (int i = 0; i < vCurrent.childCount; i++)
				vQueue.Enqueue(vCurrent.GetChild(i));
		}
		return null;
	}

	/// <summary>Not null and not destroyed.</summary>
	internal static bool Alive(UnityEngine.Object i_Object)
	{
		return i_Object != null && i_Object;
	}
}
