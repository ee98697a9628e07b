/*
 * Shows a failed daily challenge. Awake fills the player info and reads the percent reached, and
 * the intro state refreshes the retry button and reports the failure to the leaderboard.
 * DecrementPercent starts a coroutine that counts the shown percent down from 100 to that value.
 * Restart fetches the daily challenge again behind a wait popup, passing UpdateRetryInfoButton as
 * callback, and quit asks for confirmation before it saves and goes back.
 */
using System.Collections;
using UnityEngine;

public class VictoryDailyFailPopup : AbstractPopup
{
	public SpriteText m_Percent;

	public SpriteText m_Fail;

	public SpriteText m_Completed;

	public SpriteText m_PlayerName;

	public SpriteText m_PlayerCoins;

	public GameObject m_PlayerInfos;

	public UIButton m_CoinOrAttemp;

	public UIButton m_DisableAnim;

	public Animation m_Animation;

	/// <summary>
	/// m_PercentValue is the target, read from the puzzle in Awake, and m_CurrentPercent is the
	/// value on display during the countdown; both start at 100.
	/// </summary>
	private int m_PercentValue = 100;

	private int m_CurrentPercent = 100;

	protected override void OnDestroy()
	{
		m_CoinOrAttemp = null;
		m_DisableAnim = null;
		m_Animation = null;
		m_PlayerName = null;
		m_PlayerCoins = null;
		m_PlayerInfos = null;
		m_Percent = null;
		m_Fail = null;
		m_Completed = null;
		base.OnDestroy();
	}

	protected override void Awake()
	{
		base.Awake();
		if (!LoginManager.Instance.LoggedInMode)
		{
			m_PlayerInfos.SetActiveRecursively(false);
		}
		else
		{
			m_PlayerName.Text = (string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username];
			m_PlayerCoins.Text = "^ " + ((uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin]).ToString();
		}
		m_PercentValue = RefManager.Instance.m_BasePuzzle.GetPercent;
		Debug.Log(m_PercentValue);
		m_Percent.Text = m_CurrentPercent.ToString();
	}

	protected override void ChangeEnterStateIntro()
	{
		UpdateRetryInfoButton();
		// Reports with the daily level id, the play time and false as the last argument; the
		// discovery fail popup passes level 0 and true.
		LeaderboardManager.Instance.FailDailyChallenge(MyGameManager.Instance.m_IdLevelDailyChallenge, RefManager.Instance.m_BasePuzzle.GetTimePlayed, false);
	}

	protected override void ProcessIntro()
	{
		m_PopupState.SetState(PopupState.OPEN);
	}

	protected override void ProcessOut()
	{
		base.ProcessOut();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void DisableAnimationOnTap()
	{
		// StopCoroutine by name only stops a coroutine started with the same string, which is how
		// DecrementPercent starts PercentDown; the final percent is then written at once.
		m_Animation["FailOfficial"].time = 2.5f;
		StopCoroutine("PercentDown");
		m_Percent.Text = m_PercentValue + "%";
		AnimFinish();
	}

	public void AnimFinish()
	{
		m_DisableAnim.Hide(true);
	}

	public void ButtonRestartOnTap()
	{
		MyGameManager.Instance.FetchDailyChallenge(UpdateRetryInfoButton, MyGameManager.Instance.m_RemainingAttemptDaily);
		PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.WaitPopup);
		PlayButtonSfx();
	}

	public void UpdateRetryInfoButton()
	{
		// Retry is disabled only when no attempts remain and the balance is below m_CostAttempt,
		// and the attempt count is then clamped to 0. For example, 0 attempts, 50 coins and a cost
		// of 100 disable it with the label "^  100". Otherwise the label shows the attempts left,
		// using text 376008 for 1 and 376009 for more, or shows the coin cost when none are left.
		if (MyGameManager.Instance.m_RemainingAttemptDaily <= 0 && (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin] < MyGameManager.Instance.m_CostAttempt)
		{
			m_CoinOrAttemp.Text = "^  " + MyGameManager.Instance.m_CostAttempt;
			m_CoinOrAttemp.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			MyGameManager.Instance.m_RemainingAttemptDaily = 0;
		}
		else
		{
			m_CoinOrAttemp.spriteText.gameObject.active = true;
			m_CoinOrAttemp.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			if (MyGameManager.Instance.m_RemainingAttemptDaily > 0)
			{
				m_CoinOrAttemp.Text = ((MyGameManager.Instance.m_RemainingAttemptDaily <= 1) ? Language.Get("376008").Replace("{0}", MyGameManager.Instance.m_RemainingAttemptDaily.ToString()) : Language.Get("376009").Replace("{0}", MyGameManager.Instance.m_RemainingAttemptDaily.ToString()));
			}
			else
			{
				m_CoinOrAttemp.Text = "^  " + MyGameManager.Instance.m_CostAttempt;
			}
		}
	}

	public void ButtonQuitOnTap()
	{
		PopupManager.AskConfirmation(new PopupManager.MessageConfirm
		{
			s_Title = Language.Get("590001"),
			s_Message = Language.Get("590003"),
			s_TextBtnNo = "No",
			s_TextBtnYes = "Yes",
			s_MessageListenerConfirmYes = "ConfirmYes",
			s_MessageListenerConfirmNo = "ConfirmNo",
			s_CallBackYes = AnswerYesConfirmQuit,
			s_CallBackNo = AnswerNoConfirmQuit
		});
		PlayButtonSfx();
	}

	public void AnswerYesConfirmQuit()
	{
		MyGameManager.Instance.SaveGameDiscovery();
		ApplicationManager.Instance.LoadPreviousScreen();
	}

	public void AnswerNoConfirmQuit()
	{
	}

	public void ButtonSeeLeaderboardOnClick()
	{
		LeaderboardManager.m_DailyChallengeLeaderboard = true;
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.LevelLeaderboardScreen);
		PlayButtonSfx();
	}

	public void ButtonShopOnClick()
	{
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.PremiumShopScreenRevised);
		PlayButtonSfx();
	}

	public void DecrementPercent()
	{
		// Started by string name so that DisableAnimationOnTap can stop it with the same name.
		StartCoroutine("PercentDown");
	}

	private IEnumerator PercentDown()
	{
		float time = 0f;
		// Runs for about 0.6 seconds: percent is the elapsed time over 0.6, and the loop ends once
		// it passes 1. With a target of 40, percent 0.5 shows (int)Lerp(100, 40, 0.5) = 70%. The
		// line after the loop writes the exact target, since the last step inside the loop can
		// stop short of it.
		for (float percent = 0f; percent <= 1f; time += Time.deltaTime, percent = time / 0.6f)
		{
			yield return 0;
			m_CurrentPercent = (int)Mathf.Lerp(100f, m_PercentValue, percent);
			m_Percent.Text = m_CurrentPercent + "%";
		}
		m_Percent.Text = m_PercentValue + "%";
	}
}
