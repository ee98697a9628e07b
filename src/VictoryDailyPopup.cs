/*
 * Shows a won daily challenge on top of the shared victory base. Awake reads the score, finds the
 * level in the discovery list, fills the labels and decides whether the new-record badge shows.
 * The intro state grants the earned coins, updates the level's play count and high score, and
 * posts the score online or stores it offline. SetRank, the callback of the online post, shows the
 * rank and sends analytics. Quit deletes the local level file unless the level was recorded or
 * m_LevelDiscoveryExist is set.
 */
using System.IO;
using UnityEngine;

public class VictoryDailyPopup : VictoryAbstractPopup
{
	public SpriteText m_TextTitle;

	public SpriteText m_TextNameLevel;

	public SpriteText m_TextScore;

	public SpriteText m_PlayerScore;

	public GameObject m_NewRecord;

	public GameObject m_NewRecordFlare;

	public SpriteText m_TextLongest;

	public SpriteText m_PlayerLongest;

	public SpriteText m_TextElapsed;

	public SpriteText m_PlayerElapsed;

	public GameObject m_Loading;

	public SpriteText m_TextEarned;

	public SpriteText m_PlayerEarned;

	public UIButton m_CoinOrAttemp;

	private uint m_Score;

	private int m_IndexLevel;

	private bool m_LevelSave;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_TextTitle = null;
		m_TextNameLevel = null;
		m_TextScore = null;
		m_PlayerScore = null;
		m_NewRecord = null;
		m_NewRecordFlare = null;
		m_TextLongest = null;
		m_PlayerLongest = null;
		m_TextElapsed = null;
		m_PlayerElapsed = null;
		m_TextEarned = null;
		m_PlayerEarned = null;
		m_CoinOrAttemp = null;
	}

	protected override void Awake()
	{
		base.Awake();
		m_Score = (uint)RefManager.Instance.m_BasePuzzle.GetScore;
		// The code below treats -1 as the level being absent from LevelsDiscovery, and then skips
		// the high-score and play-count steps.
		m_IndexLevel = MyGameManager.Instance.GetIndexLevel(MyGameManager.Instance.CurrentLevel.m_LevelID, MyGameManager.Instance.LevelsDiscovery);
		m_PlayerName.Text = (string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username];
		DisplayCoinPlayer();
		m_TextTitle.Text = Language.Get("376001");
		m_TextNameLevel.Text = Language.Get("376003").Replace("<levelname>", MyGameManager.Instance.CurrentLevel.m_NameLevel);
		m_TextScore.Text = Language.Get("376004");
		m_PlayerScore.Text = m_Score.ToString("###,###,##0");
		if (m_NewRecord != null)
		{
			// Badge and flare hide only when the level is known and the score does not beat the
			// stored high score. An unknown level or a strictly higher score keeps them and turns
			// the record sound on. For example, a score of 1200 against a high score of 1200 hides
			// them.
			if (m_IndexLevel != -1 && m_Score <= MyGameManager.Instance.LevelsDiscovery[m_IndexLevel].m_HighScore)
			{
				m_NewRecord.SetActiveRecursively(false);
				m_NewRecordFlare.SetActiveRecursively(false);
			}
			else
			{
				m_NewRecordSound = true;
			}
		}
		m_TextLongest.Text = Language.Get("376005");
		m_PlayerLongest.Text = RefManager.Instance.m_BasePuzzle.GetLongest + " BLOCKS";
		m_TextElapsed.Text = Language.Get("300005");
		m_TextEarned.Text = Language.Get("371008");
		m_PlayerEarned.Text = RefManager.Instance.m_BasePuzzle.GetCoins.ToString("###,###,##0");
		m_AudioManager = FabricManagerExt.Instance;
	}

	protected override void ChangeEnterStateIntro()
	{
		m_PlayerElapsed.Text = string.Empty;
		// Coins are added before UpdateRetryInfoButton runs, so the retry check compares the
		// attempt cost with a balance that already includes this run's earnings.
		CurrentUserManager.Instance.AddCoins((uint)RefManager.Instance.m_BasePuzzle.GetCoins);
		UpdateRetryInfoButton();
		m_PlayerElapsed.Text = Language.Get("3710016");
		m_PlayerElapsed.gameObject.layer = LayerMask.NameToLayer("Default");
		if (m_IndexLevel != -1)
		{
			MyGameManager.Instance.LevelsDiscovery[m_IndexLevel].m_NbPlayed++;
			// A stored high score of 0 is taken as the first completion, so UniqueLevel goes up by
			// one. This must run before the high score is overwritten just below.
			if (MyGameManager.Instance.LevelsDiscovery[m_IndexLevel].m_HighScore == 0)
			{
				CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] = (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] + 1u;
			}
			if (m_Score > MyGameManager.Instance.LevelsDiscovery[m_IndexLevel].m_HighScore)
			{
				MyGameManager.Instance.LevelsDiscovery[m_IndexLevel].m_HighScore = m_Score;
			}
			// Marks the level as recorded, which keeps AnswerYesConfirmQuit from deleting its
			// local file.
			m_LevelSave = true;
		}
		// The online post passes SetRank as the callback that fills the rank label. Otherwise the
		// label shows "-" and the score goes to AddScoreOffline; the label and loading object get
		// the same layers SetRank gives them.
		if (LoginManager.Instance.LoggedInMode && LeaderboardManager.Instance != null)
		{
			LeaderboardManager.Instance.PostScore(0u, m_Score, -1, RefManager.Instance.m_BasePuzzle.GetTimePlayed, RefManager.Instance.m_BasePuzzle.GetCoins, 0u, MyGameManager.Instance.m_IdLevelDailyChallenge, SetRank, null);
		}
		else
		{
			m_PlayerElapsed.Text = "-";
			m_PlayerElapsed.gameObject.layer = LayerMask.NameToLayer("Popup");
			m_Loading.layer = LayerMask.NameToLayer("Default");
			if (LeaderboardManager.Instance != null)
			{
				LeaderboardManager.Instance.AddScoreOffline(MyGameManager.Instance.m_IdLevelDailyChallenge, m_Score, -1, RefManager.Instance.m_BasePuzzle.GetTimePlayed, RefManager.Instance.m_BasePuzzle.GetCoins, 0, 0u, 0u);
			}
		}
	}

	public void SetRank(uint i_Rank)
	{
		// The check is unsigned, so any rank of 10 or lower, 0 included, reports the achievement
		// at 100.
		if (i_Rank <= 10)
		{
			AchievementsManager.Instance.ReportAchievement(AchievementsManager.KingOfTheHillId, 100f);
		}
		m_PlayerElapsed.Text = i_Rank.ToString();
		m_PlayerElapsed.gameObject.layer = LayerMask.NameToLayer("Popup");
		if (m_Loading != null)
		{
			m_Loading.layer = LayerMask.NameToLayer("Default");
		}
		FlurryManager.Instance.DailyFlurryEvent(RefManager.Instance.m_BasePuzzle.DateStart, m_Score.ToString(), RefManager.Instance.m_BasePuzzle.GetLongest.ToString(), i_Rank.ToString(), RefManager.Instance.m_BasePuzzle.GetCoins.ToString(), RefManager.Instance.m_BasePuzzle.GetTimePlayed.ToString(), MyGameManager.Instance.CurrentLevel.m_NameLevel);
	}

	public void ButtonRestartOnTap()
	{
		// Offline, restart shows a message instead, and its end callback heads to the main menu.
		if (LoginManager.Instance.OnlineMode)
		{
			MyGameManager.Instance.FetchDailyChallenge(UpdateRetryInfoButton, MyGameManager.Instance.m_RemainingAttemptDaily);
			PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.WaitPopup);
		}
		else
		{
			PopupManager.ShowPopupMessage(new PopupManager.MessageDisplay
			{
				m_Description = Language.Get("50004"),
				m_TextBtnConfirm = string.Empty,
				m_CallbackEnd = CallbackErreurServer
			});
		}
		PlayButtonSfx();
	}

	/// <summary>
	/// Disabled only when no attempts remain and the balance is below m_CostAttempt, with the count
	/// then clamped to 0. Otherwise the label shows the attempt count or the coin price; for
	/// example, 2 attempts use text 376009 with {0} replaced by 2.
	/// </summary>
	public void UpdateRetryInfoButton()
	{
		if (MyGameManager.Instance.m_RemainingAttemptDaily <= 0 && (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin] < MyGameManager.Instance.m_CostAttempt)
		{
			m_CoinOrAttemp.Text = "^  " + MyGameManager.Instance.m_CostAttempt;
			m_CoinOrAttemp.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			MyGameManager.Instance.m_RemainingAttemptDaily = 0;
		}
		else
		{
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
		PlayButtonSfx();
		// The file at persistentDataPath/Level/<level id>.lvl is deleted only when this popup did
		// not record the level and m_LevelDiscoveryExist is false. The discovery data is saved
		// after the delete.
		if (!m_LevelSave && !MyGameManager.Instance.m_LevelDiscoveryExist)
		{
			File.Delete(Application.persistentDataPath + "/Level/" + MyGameManager.Instance.CurrentLevel.m_LevelID + ".lvl");
		}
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

	public void CallbackErreurServer()
	{
		// Loads the main menu only if it is not already the current screen.
		if (ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
		{
			ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreenRevised);
		}
	}
}
