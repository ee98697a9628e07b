/*
 * \file VictoryOfficialPopup.cs
 * \brief Contains definition of VictoryOfficialPopup class.
 */
using System.Collections;
using UnityEngine;

/*! \class VictoryOfficialPopup
 *  \brief The victory of a quick play level: score, longest chain and coins earned (given to the player), then the
 *  next level or back to the menu. The victory animation (skipped by a tap) shows the structure beside the popup.
 */
public class VictoryOfficialPopup : VictoryAbstractPopup
{
	public SpriteText m_PlayerScore;
	public SpriteText m_PlayerLongest;
	public SpriteText m_PlayerEarned;

	/// <summary>Length of the victory animation, in seconds.</summary>
	public float m_AnimationTime = 4f;

	protected override void Awake()
	{
		base.Awake();
		BasePuzzle vPuzzle = RefManager.Instance.m_BasePuzzle;
		m_PlayerScore.Text = vPuzzle.GetScore.ToString("###,###,##0");
		m_PlayerLongest.Text = vPuzzle.GetLongest + " BLOCKS";
		m_PlayerEarned.Text = vPuzzle.GetCoins.ToString("###,###,##0");
	}

	protected override void ChangeEnterStateIntro()
	{
		CurrentUserManager.Instance.AddCoins((uint)RefManager.Instance.m_BasePuzzle.GetCoins);
		if (LoginManager.Instance.LoggedInMode)
		{
			DisplayCoinPlayer();
		}
		m_Animation.Play("VictoryOfficial");
		ZoomStructure();
		StartCoroutine(PlayAnimation());
	}

	// The end of the animation, unless a tap skipped it.
	private IEnumerator PlayAnimation()
	{
		yield return new WaitForSeconds(m_AnimationTime);
		if (!m_DisableAnim.IsHidden())
		{
			RemoveScore();
			AnimFinish();
		}
	}

	public void ButtonNextOnTap()
	{
		PlayButtonSfx();
		RefManager.Instance.m_BasePuzzle.GameNextLevel();
		m_PopupState.SetState(PopupState.CLOSE);
	}

	public void ButtonMenuOnTap()
	{
		PlayButtonSfx();
		ApplicationManager.Instance.LoadPreviousScreen();
		m_PopupState.SetState(PopupState.CLOSE);
	}
}
