/*
 * \file PowerUpsPopup.cs
 * \brief Contains definition of PowerUpsPopup class.
 */
using UnityEngine;

/*! \class PowerUpsPopup
 *  \brief The popup before a level (a logged-in player, or a created level): its play button lets the level start.
 */
public class PowerUpsPopup : AbstractPopup
{
	protected override void ProcessIntro()
	{
		m_PopupState.SetState(PopupState.OPEN);
	}

	protected override void ProcessOut()
	{
		Destroy(gameObject);
	}

	public void ButtonPlayOnTap()
	{
		PlayButtonSfx();
		RefManager.Instance.m_BasePuzzle.PowerUpsDone();
		m_PopupState.SetState(PopupState.CLOSE);
	}
}
