/*
 * Shows the results of a completed friend challenge: a win when the score reaches the target, a
 * loss otherwise. The player can keep the level, retry or quit. Awake picks the outcome, sets
 * m_CostLevel (the save price, only on a loss) and m_RewardsLevel (the bonus, only on a win),
 * reports the outcome to FlurryManager and fills the labels. ChangeEnterStateIntro credits coins
 * plus the bonus, updates the stats of a kept level and posts the score with the challenge id.
 * Saving is free after a win and paid after a loss, and Callback_SaveLevel completes it.
 */
using System;
using System.IO;
using UnityEngine;

public class VictoryFriendPopup : VictoryAbstractPopup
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
	
	public UIButton m_Savelevel;
	
	public UIButton m_Retry;
	
	private uint m_Score;
	
	private int m_IndexLevel;
	
	/// <summary>
	/// Price for keeping the level after a loss. It stays 0 after a win, which makes the save free
	/// and changes both the message and the request.
	/// </summary>
	private int m_CostLevel;
	
	/// <summary>
	/// Bonus coins for a won challenge; 0 after a loss.
	/// </summary>
	private int m_RewardsLevel;
	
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
		m_TextPowerUp = null;
		m_PlayerPowerUp = null;
		m_TextEarned = null;
		m_PlayerEarned = null;
    }

    protected override void Awake()
    {
        base.Awake();
        this.m_Score = (uint)RefManager.Instance.m_BasePuzzle.GetScore;
        this.m_IndexLevel = MyGameManager.Instance.GetIndexLevel(MyGameManager.Instance.CurrentLevel.m_LevelID, MyGameManager.Instance.LevelsDiscovery);
        this.m_TextTitle.Text = Language.Get("374001");
        string powerUps = string.Empty;
        // Builds the power-up list for analytics, with a trailing separator: A and B give "A / B /
        // ". A null or empty list gives an empty string.
        if (RefManager.Instance.m_BasePuzzle.PowerUpList != null && RefManager.Instance.m_BasePuzzle.PowerUpList.Count > 0)
        {
            foreach (string powerUp in RefManager.Instance.m_BasePuzzle.PowerUpList)
            {
                powerUps = powerUps + powerUp + " / ";
            }
        }
        // A score strictly below the target is a loss; reaching the target exactly is a win.
        if (FriendManager.Instance.m_CurrentFriendChallenge.TargetScore > this.m_Score)
        {
            this.m_TextTitle.Text = Language.Get("373001");
            this.m_CostLevel = (int)ShopManager.Instance.GetSavingChallengePrice(FriendManager.Instance.m_CurrentFriendChallenge.Tier);
			
			FlurryManager.Instance.ChallengeResultFlurryEvent(MyGameManager.Instance.m_IdLevelChallenge.ToString(), "Loss", powerUps, MyGameManager.Instance.CurrentLevel.m_NameLevel, this.m_Score.ToString());
            this.m_RewardsLevel = 0;
        }
        else
        {
            // Tiers are 1-based, so tier 2 reads m_SavingChallengeRewards[1].
            this.m_RewardsLevel = ShopManager.Instance.m_SavingChallengeRewards[FriendManager.Instance.m_CurrentFriendChallenge.Tier - 1];
			FlurryManager.Instance.ChallengeResultFlurryEvent(MyGameManager.Instance.m_IdLevelChallenge.ToString(), "Win", powerUps, MyGameManager.Instance.CurrentLevel.m_NameLevel, this.m_Score.ToString());
            AchievementsManager.Instance.ReportAchievement(AchievementsManager.ChallengeAcceptedId, 100f);
        }
        this.m_PlayerName.Text = (string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username];
        this.DisplayCoinPlayer();
        this.m_TextNameLevel.Text = Language.Get("374003").Replace("<levelname>", MyGameManager.Instance.CurrentLevel.m_NameLevel);
        this.m_TextScore.Text = Language.Get("374004");
        this.m_PlayerScore.Text = this.m_Score.ToString("###,###,##0");
        if (this.m_NewRecord != null)
        {
            // A tie with the stored best is not a record, and a level not yet kept always counts
            // as one.
            if (this.m_IndexLevel != -1 && this.m_Score <= MyGameManager.Instance.LevelsDiscovery[this.m_IndexLevel].m_HighScore)
            {
                this.m_NewRecord.SetActiveRecursively(false);
                this.m_NewRecordFlare.SetActiveRecursively(false);
            }
            else
            {
                this.m_NewRecordSound = true;
            }
        }
        this.m_TextPowerUp.Text = Language.Get("371014");
        this.m_PlayerPowerUp.Text = RefManager.Instance.m_BasePuzzle.m_PowerUpUsed.ToString();
        this.m_TextLongest.Text = Language.Get("374006");
        this.m_PlayerLongest.Text = RefManager.Instance.m_BasePuzzle.GetLongest.ToString() + " BLOCKS";
        this.m_TextElapsed.Text = Language.Get("371013");
        float timePlayed = RefManager.Instance.m_BasePuzzle.GetTimePlayed;
        // Truncated minutes and seconds, e.g. 125.7 s shows 02:05.
        this.m_PlayerElapsed.Text = ((int)(timePlayed / 60f)).ToString("00") + ":" + ((int)(timePlayed % 60f)).ToString("00");
        this.m_TextEarned.Text = Language.Get("374008");
        // The displayed earnings include the win bonus, matching the amount credited in
        // ChangeEnterStateIntro.
        this.m_PlayerEarned.Text = (RefManager.Instance.m_BasePuzzle.GetCoins + this.m_RewardsLevel).ToString("###,###,##0");
    }

    protected override void ChangeEnterStateIntro()
    {
        CurrentUserManager.Instance.AddCoins((uint)(RefManager.Instance.m_BasePuzzle.GetCoins + this.m_RewardsLevel));
        // A win, a score equal to the target included as in Awake, cannot be retried.
        if (FriendManager.Instance.m_CurrentFriendChallenge.TargetScore <= this.m_Score)
		{
            Debug.Log(uint.Parse(FriendManager.Instance.m_CurrentFriendChallenge.HighScore) + "   " + this.m_Score);
            this.m_Retry.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        // For a kept level, the play count and best score are updated, and the save button is
        // hidden since there is nothing to buy.
        if (this.m_IndexLevel != -1)
        {
            MyGameManager.Instance.LevelsDiscovery[this.m_IndexLevel].m_NbPlayed += 1u;
            if (MyGameManager.Instance.LevelsDiscovery[this.m_IndexLevel].m_HighScore == 0u)
            {
                CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] = (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] + 1u;
            }
            if (this.m_Score > MyGameManager.Instance.LevelsDiscovery[this.m_IndexLevel].m_HighScore)
            {
                MyGameManager.Instance.LevelsDiscovery[this.m_IndexLevel].m_HighScore = this.m_Score;
            }
            this.m_LevelSave = true;
            this.m_Savelevel.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            this.m_Savelevel.spriteText.transform.parent.gameObject.SetActiveRecursively(false);
        }
        else if (this.m_CostLevel != 0)
        {
            this.m_Savelevel.Text = "^ " + this.m_CostLevel.ToString();
        }
        else
        {
            this.m_Savelevel.spriteText.transform.parent.gameObject.SetActiveRecursively(false);
        }
        // The challenge id is parsed as uint, so it must be a string holding a non-negative whole
        // number, or uint.Parse throws.
        LeaderboardManager.Instance.PostScore(MyGameManager.Instance.CurrentLevel.m_LevelID, this.m_Score, -1, RefManager.Instance.m_BasePuzzle.GetTimePlayed, RefManager.Instance.m_BasePuzzle.GetCoins, uint.Parse(FriendManager.Instance.m_CurrentFriendChallenge.ChallengeId), 0, null, null);
    }

    public void SaveLevelButton_OnClick()
    {
		PopupManager.MessageConfirm messageConfirm = new PopupManager.MessageConfirm();
		messageConfirm.s_Title = Language.Get("670001");
		messageConfirm.s_Message = Language.Get("750002");
		// A nonzero price switches to the priced message, with the price put in place of {0}.
		if(this.m_CostLevel != 0)
		{
			messageConfirm.s_Message = Language.Get("670002").Replace("{0}", this.m_CostLevel.ToString());
		}
		messageConfirm.s_TextBtnNo = string.Empty;
		messageConfirm.s_TextBtnYes = string.Empty;
		messageConfirm.s_MessageListenerConfirmYes = "ConfirmBuyYes";
		messageConfirm.s_MessageListenerConfirmNo = "ConfirmBuyNo";
		messageConfirm.s_CallBackYes = new Callback(this.AnswerYesConfirm);
		messageConfirm.s_CallBackNo = new Callback(this.AnswerNoConfirm);
		PopupManager.AskConfirmation(messageConfirm);
        this.PlayButtonSfx();
    }
	
    public void AnswerYesConfirm()
    {
        // The button is disabled and hidden before the request, so repeated taps cannot start a
        // second save; Callback_SaveLevel restores it on failure.
        this.m_Savelevel.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        this.m_Savelevel.spriteText.transform.parent.gameObject.SetActiveRecursively(false);
        PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.WaitPopup);
        // Paid saves go through SaveFromPlaylist and free ones through SaveLevelFromChallenge;
        // both report back to Callback_SaveLevel.
        if (this.m_CostLevel != 0)
        {
            MyGameManager.Instance.SaveFromPlaylist(true, new Callback<bool>(this.Callback_SaveLevel));
        }
        else
        {
            MyGameManager.Instance.SaveLevelFromChallenge(new Callback<bool>(this.Callback_SaveLevel));
        }
		FlurryManager.Instance.PurchaseFlurryInitiated(MyGameManager.Instance.CurrentLevel.m_LevelID.ToString(), "Standart", "Puzzle", "IGC", this.m_CostLevel.ToString());
    }
    public void AnswerNoConfirm()
    {
    }
    public void Callback_SaveLevel(bool i_SaveCompleted)
    {
        // The wait popup opened in AnswerYesConfirm is dismissed on both outcomes.
        Messenger.Broadcast("WaitPopupDone");
        if (i_SaveCompleted)
        {
            MyGameManager.Instance.AddCurrentLevelDiscovery(this.m_Score);
            MyGameManager.Instance.SaveGameDiscovery();
            this.m_LevelSave = true;
            CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] = (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] + 1u;
            // Charges m_CostLevel, which is 0 when saving after a win.
            CurrentUserManager.Instance.SpendCoins((uint)this.m_CostLevel);
            FlurryManager.Instance.FirstPurchaseFlurry(MyGameManager.Instance.CurrentLevel.m_LevelID.ToString(), "Standart", "Puzzle", "IGC", this.m_CostLevel.ToString());
            this.DisplayCoinPlayer();
        }
        else
        {
            // On failure, the button becomes usable again. The price label comes back only for a
            // paid save, since the free case never showed one.
            this.m_Savelevel.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            if (this.m_CostLevel != 0)
            {
                this.m_Savelevel.spriteText.transform.parent.gameObject.SetActiveRecursively(true);
            }
        }
    }
    public void CallbackErreurServer()
    {
    }
    public void ButtonRestartOnTap()
    {
        MyGameManager.Instance.ReplayLevel();
        this.PlayButtonSfx();
    }
    public void ButtonQuitOnTap()
    {
		PopupManager.AskConfirmation(new PopupManager.MessageConfirm
		{
			s_Title = Language.Get("590001"),
			s_Message = Language.Get("590003"),
			s_TextBtnNo = string.Empty,
			s_TextBtnYes = string.Empty,
			s_MessageListenerConfirmYes = "ConfirmYes",
			s_MessageListenerConfirmNo = "ConfirmNo",
			s_CallBackYes = new Callback(this.AnswerYesConfirmQuit),
			s_CallBackNo = new Callback(this.AnswerNoConfirmQuit)
		});
        this.PlayButtonSfx();
    }
    public void AnswerYesConfirmQuit()
    {
        this.PlayButtonSfx();
        // m_LevelSave is true for levels already kept or just saved, so the file is deleted only
        // for unsaved levels that were not stored before.
        if (!this.m_LevelSave && !MyGameManager.Instance.m_LevelDiscoveryExist)
        {
            System.IO.File.Delete(Application.persistentDataPath + "/Level/" + MyGameManager.Instance.CurrentLevel.m_LevelID + ".lvl");
        }
        MyGameManager.Instance.SaveGameDiscovery();
        ApplicationManager.Instance.LoadPreviousScreen();
    }
    public void AnswerNoConfirmQuit()
    {
    }
}
