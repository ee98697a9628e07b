// Stand-in for the EZ GUI UIRadioBtn control (no rendering): a value that excludes the other buttons of its radio group, set by a tap before its actions run.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRadioBtn : AutoSpriteControlBase
{
	/// <summary>Buttons with the same radioGroup (and, when useParentForGrouping, the same parent) exclude each other.</summary>
	public int radioGroup = 0;
	public bool useParentForGrouping = true;

	bool m_Value = false;

	// Radio buttons that woke up or were set, to find the others of a group.
	static readonly List<UIRadioBtn> s_Buttons = new List<UIRadioBtn>();

	/// <summary>Setting true sets every other button of the group to false.</summary>
	public bool Value
	{
		get { return m_Value; }
		set
		{
			m_Value = value;
			Register();
			if (value)
				ClearOthersOfGroup();
		}
	}

	/// <summary>The actions bound by UIManager.AddAction, in binding order.</summary>
	public List<UIActionInfo> GetActionInfo()
	{
		return Actions;
	}

	protected override void OnTapped()
	{
		Value = true;
	}

	void Awake()
	{
		Register();
	}

	void OnDestroy()
	{
		s_Buttons.Remove(this);
	}

	void Register()
	{
		if (!s_Buttons.Contains(this))
			s_Buttons.Add(this);
	}

	void ClearOthersOfGroup()
	{
		s_Buttons.RemoveAll(b => !Alive(b));
		Transform vParent = transform.parent;
		foreach (UIRadioBtn vButton in s_Buttons.ToArray())
		{
			if (ReferenceEquals(vButton, this) || vButton.radioGroup != radioGroup)
				continue;
			if (useParentForGrouping && !ReferenceEquals(vButton.transform.parent, vParent))
				continue;
			vButton.m_Value = false;
		}
	}
}
