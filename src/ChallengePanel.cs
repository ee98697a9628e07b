/*
 * \file ChallengePanel.cs
 * \brief Contains definition of ChallengePanel class.
 */
using UnityEngine;

/*! \class ChallengePanel
 *  \brief A row of the challenge screen: a friend's name, the best score and time left of a running challenge,
 *  the button that challenges (bound by the challenge screen), a mark once the challenge is sent and the line
 *  under the row.
 */
public class ChallengePanel : MonoBehaviour
{
	public UIButton m_BtnChallengeAction;
	public StyleSheet m_SSBackground;
	public GameObject m_LineBot;
	public GameObject m_Sent;
	public SpriteText m_Nickname;
	public SpriteText m_BestScore;
	public SpriteText m_TimeLeft;
	/*! \brief The in-game friend's user id; empty for a Facebook friend. */
	public string m_IdFreinds = string.Empty;
	/*! \brief The Facebook friend's id; empty for an in-game friend and once the wall post is made. */
	public string m_facebookID = string.Empty;

	/*! \brief Shows a friend. A running challenge (i_TimeLeft given) hides the button: there is nothing to send. */
	public void SetInfos(string i_Nickname, string i_BestScore, string i_TimeLeft, string i_FriendId)
	{
		m_Nickname.Text = i_Nickname;
		m_BestScore.Text = i_BestScore;
		m_TimeLeft.Text = i_TimeLeft;
		m_IdFreinds = i_FriendId;
		m_BtnChallengeAction.Hide(i_TimeLeft != string.Empty);
	}

	public void SetInfosFacebook(string i_Nickname, string i_FacebookId)
	{
		SetInfos(i_Nickname, string.Empty, string.Empty, string.Empty);
		m_facebookID = i_FacebookId;
	}

	/*! \brief Marks the row once the challenge is sent; after a refusal the button challenges again. */
	public void ChallengeSend(bool i_Complete)
	{
		m_Sent.active = i_Complete;
		m_BtnChallengeAction.SetControlState(i_Complete ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
	}

	/*! \brief The button's own binding (TAP), run after the screen's TAP action. The screen binds TAP and RELEASE
	 *  to its handler: the button of an in-game friend waits for the answer, so one press sends one challenge. */
	void ChallengeTap()
	{
		if (m_facebookID == string.Empty)
		{
			m_BtnChallengeAction.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
	}
}
