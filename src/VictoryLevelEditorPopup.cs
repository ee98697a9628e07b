using UnityEngine;

public class VictoryLevelEditorPopup : VictoryAbstractPopup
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
    public SpriteText m_TextPowerUp;
    public SpriteText m_PlayerPowerUp;
    public SpriteText m_TextEarned;
    public SpriteText m_PlayerEarned;

    /// <summary>
    /// Final score, narrowed to uint in Awake and reused for the record check, the leaderboard post
    /// and the stored high score.
    /// </summary>
    private uint m_Score;
    private bool m_IsDiscovery;
	/// <summary>
	/// Position of the current level in MyGameManager.Instance.LevelsCreated, -1 until Awake looks
	/// it up by level name; Awake and ChangeEnterStateIntro both index with it.
	/// </summary>
	private int m_IndexLevel = -1;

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
        m_TextPowerUp = null;
        m_PlayerPowerUp = null;
        m_TextEarned = null;
        m_PlayerEarned = null;
    }

    protected override void Awake()
    {
        base.Awake();

        // The cast drops any sign or fraction of the puzzle score so that it can be compared with
        // the stored m_HighScore.
        m_Score = (uint)RefManager.Instance.m_BasePuzzle.GetScore;
		
		m_IndexLevel = MyGameManager.Instance.GetIndexNameLevel(MyGameManager.Instance.CurrentLevel.m_NameLevel, MyGameManager.Instance.LevelsCreated);

        m_TextTitle.Text = Language.Get("371001");
        m_TextNameLevel.Text = MyGameManager.Instance.CurrentLevel.m_NameLevel;
        m_TextScore.Text = Language.Get("371004");
        // The trailing 0 in the pattern makes a score of 0 print as "0" rather than empty; 1234567
        // prints as "1,234,567".
        m_PlayerScore.Text = m_Score.ToString("###,###,##0");
        if (m_NewRecord != null)
        {
            // A tie with the stored high score is not a record, so both the badge and the flare
            // are hidden; only a strictly higher score sets m_NewRecordSound.
            if (m_Score <= MyGameManager.Instance.LevelsCreated[m_IndexLevel].m_HighScore)
            {
                m_NewRecord.SetActiveRecursively(false);
                m_NewRecordFlare.SetActiveRecursively(false);
            }
            else
            {
                m_NewRecordSound = true;
            }
        }

        m_TextPowerUp.Text = Language.Get("371014");
        m_PlayerPowerUp.Text = RefManager.Instance.m_BasePuzzle.m_PowerUpUsed.ToString();

        m_TextLongest.Text = Language.Get("371005");
        m_PlayerLongest.Text = RefManager.Instance.m_BasePuzzle.GetLongest.ToString() + " BLOCKS";
        m_TextElapsed.Text = Language.Get("371013");
        float timePlayed = RefManager.Instance.m_BasePuzzle.GetTimePlayed;
        // Whole seconds are split into zero-padded minutes and seconds, so 125.7 seconds becomes
        // "02:05"; a time of 100 minutes or more prints three minute digits.
        m_PlayerElapsed.Text = ((int)timePlayed / 60).ToString("00") + ":" + ((int)timePlayed % 60).ToString("00");
        m_TextEarned.Text = Language.Get("371008");
        m_PlayerEarned.Text = (RefManager.Instance.m_BasePuzzle.GetCoins).ToString("###,###,##0");
    }

    protected override void ChangeEnterStateIntro()
    {
        // Play statistics and the leaderboard post are updated only in logged-in mode; otherwise
        // this state change leaves all data untouched.
        if (LoginManager.Instance.LoggedInMode)
        {
            // The score is posted only for a level with a nonzero id reached through level
            // navigation, and LevelInfo.Score is set only when a post is made.
            if ((LevelInfo.LevelId != 0) && (LevelInfo.NAV_LevelPlayed))
            {
                if (LeaderboardManager.Instance != null)
                {
                    LeaderboardManager.Instance.PostScore(MyGameManager.Instance.CurrentLevel.m_LevelID,
                                                                            m_Score,
                                                                            -1,
                                                                            RefManager.Instance.m_BasePuzzle.GetTimePlayed,
                                                                            0,
                                                                            0,
                                                                            0,
                                                                            null,
                                                                            null);
					LevelInfo.Score = m_Score;
				}
            }

			// Every logged-in showing of this popup counts as one more play of the level.
			MyGameManager.Instance.LevelsCreated[m_IndexLevel].m_NbPlayed += 1;
			// A high score of 0 counts as never scored, so the user's unique-level count goes up
			// by one. This check must come before the high-score update below; otherwise the first
			// positive score would already be stored and the level would never be counted.
			if (MyGameManager.Instance.LevelsCreated[m_IndexLevel].m_HighScore == 0)
			{
				CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] = (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] + 1;
			}

            if (m_Score > MyGameManager.Instance.LevelsCreated[m_IndexLevel].m_HighScore)
			{
				MyGameManager.Instance.LevelsCreated[m_IndexLevel].m_HighScore = m_Score;
			}
        }
    }

    public void ButtonRestartOnTap()
    {
        MyGameManager.Instance.ReplayLevel();
        PlayButtonSfx();
    }

    public void ButtonQuitOnTap()
    {
        PopupManager.MessageConfirm msg = new PopupManager.MessageConfirm();
        msg.s_Title = string.Empty;
        msg.s_Message = Language.Get("590003");
        // The alternate quit message is used only when the level has an id or a name and was
        // reached through level navigation; this is the same test that AnswerYesConfirm uses to
        // choose its destination.
        if ((LevelInfo.LevelId != 0) || (!string.IsNullOrEmpty(LevelInfo.LevelName)))
        {
            if (LevelInfo.NAV_LevelPlayed)
            {
                msg.s_Message = Language.Get("590004");
            }
        }
        msg.s_TextBtnNo = string.Empty;
        msg.s_TextBtnYes = string.Empty;
        msg.s_MessageListenerConfirmYes = "ConfirmYes";
        msg.s_MessageListenerConfirmNo = "ConfirmNo";
        // The popup reports the player's answer through these callbacks, and the listener names
        // are set alongside them.
        msg.s_CallBackYes = AnswerYesConfirm;
        msg.s_CallBackNo = AnswerNoConfirm;
        PopupManager.AskConfirmation(msg);
        PlayButtonSfx();
    }

    public void AnswerYesConfirm()
    {
        PlayButtonSfx();

        if ((LevelInfo.LevelId != 0) || (!string.IsNullOrEmpty(LevelInfo.LevelName)))
        {
            if (LevelInfo.NAV_LevelPlayed)
            {
                // A level opened through navigation goes back to the level editor screen and skips
                // saving the created levels.
                ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.LevelEditorScreen);
                return;
            }
        }

        if (LoginManager.Instance.LoggedInMode)
        {
			// In logged-in mode the created levels are saved before returning, which keeps the
			// play count and high score set in ChangeEnterStateIntro.
			MyGameManager.Instance.SaveGameCreated();
        }

        ApplicationManager.Instance.LoadPreviousScreen();
    }

    /// <summary>
    /// Declining the quit confirmation needs no action here.
    /// </summary>
    public void AnswerNoConfirm()
    {

    }

}
