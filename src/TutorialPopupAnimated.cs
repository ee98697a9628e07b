/*
 * Shows a tutorial popup. SetInfosPopupTutorial fills the text, loads and places an animation
 * prefab, and stores an end callback. The intro opens the popup at once, the confirm tap closes
 * it, and the out step destroys it.
 */
using System;
using UnityEngine;

public class TutorialPopupAnimated : AbstractPopup
{
	private Callback m_CallbackEnd;

	public SpriteText m_Desc;

	public Transform m_AnimPos;

	private StyleSheet m_Animation;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_Desc = null;
		m_AnimPos = null;
		m_Animation = null;
	}

	protected override void ProcessIntro()
	{
		base.ProcessIntro();
		m_PopupState.SetState(PopupState.OPEN);
	}

	protected override void ProcessOut()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetInfosPopupTutorial(PopupManager.MessageTutorial ConstructPopup)
	{
		m_CallbackEnd = ConstructPopup.m_CallbackEnd;
		m_Desc.Text = ConstructPopup.m_Description;
		// The prefab is loaded from Resources under the Tutorial folder by the name in m_Video;
		// the two lines below need the new instance to carry a StyleSheet component.
		m_Animation = (UnityEngine.Object.Instantiate(Resources.Load("Tutorial/" + ConstructPopup.m_Video)) as GameObject).GetComponent<StyleSheet>();
		m_Animation.transform.parent = m_AnimPos;
		m_Animation.CameraSheet = mCamera;
	}

	public void ButtonConfirmOnTap()
	{
		PlayButtonSfx();
		// The end callback runs before the popup moves to CLOSE, while the popup still exists.
		if (m_CallbackEnd != null)
		{
			m_CallbackEnd();
		}
		m_PopupState.SetState(PopupState.CLOSE);
	}
}
