/*
 * \file VictoryOfficialFailPopup.cs
 * \brief Contains definition of VictoryOfficialFailPopup class.
 */
using UnityEngine;

/*! \class VictoryOfficialFailPopup
 *  \brief The fail of a quick play level: the share of the level done, then retry or back to the menu.
 */
public class VictoryOfficialFailPopup : AbstractPopup
{
	public SpriteText m_Percent;

	protected override void Awake()
	{
		base.Awake();
		m_Percent.Text = RefManager.Instance.m_BasePuzzle.GetPercent + "%";
	}

	protected override void ProcessIntro()
	{
		m_PopupState.SetState(PopupState.OPEN);
	}

	protected override void ProcessOut()
	{
		Destroy(gameObject);
	}

	public void ButtonRetryOnTap()
	{
		PlayButtonSfx();
		RefManager.Instance.m_BasePuzzle.ResetGame();
		m_PopupState.SetState(PopupState.CLOSE);
	}

	public void ButtonQuitOnTap()
	{
		PlayButtonSfx();
		ApplicationManager.Instance.LoadPreviousScreen();
		m_PopupState.SetState(PopupState.CLOSE);
	}
}
