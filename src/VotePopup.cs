/*
 * \file VotePopup.cs
 * \brief Contains definition of VotePopup class.
 */
using System.Collections;
using UnityEngine;

/*! \class VotePopup
 *  \brief After the first play of a discovery level: the player says whether the level was liked ("votelevel");
 *  either answer closes the popup.
 */
public class VotePopup : AbstractPopup
{
	public SpriteText m_Message;

	protected override void ProcessIntro()
	{
		m_PopupState.SetState(PopupState.OPEN);
	}

	protected override void ProcessOut()
	{
		Destroy(gameObject);
	}

	public void ButtonLikeOnTap()
	{
		Vote(true);
	}

	public void ButtonDislikeOnTap()
	{
		Vote(false);
	}

	private void Vote(bool i_Like)
	{
		PlayButtonSfx();
		Hashtable vParams = new Hashtable();
		vParams["level_id"] = MyGameManager.Instance.CurrentLevel.m_LevelID;
		vParams["like"] = i_Like;
		ServerRequestManager.Instance.SendRequest("votelevel", vParams, null, true, true);
		m_PopupState.SetState(PopupState.CLOSE);
	}
}
