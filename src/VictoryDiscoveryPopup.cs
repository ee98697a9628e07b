/*
 * Shows the results screen after a discovery-playlist level is finished, and lets the player keep
 * that level, play the next one, replay or quit. Start fills the labels from the finished puzzle
 * and works out whether the score is a new record. ChangeEnterStateIntro then credits the earned
 * coins, updates the stored stats of a level that is already kept, and enables the buttons
 * according to the new coin balance. m_IndexLevel (the level's position in the kept-levels list,
 * or -1) and m_LevelSave drive most choices, including whether the downloaded level file is
 * deleted on leaving. Buying the level goes through a confirmation popup, then a server request,
 * then Callback_SaveFromPlaylist.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class VictoryDiscoveryPopup : VictoryAbstractPopup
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
	
	public UIButton m_BtnTextNewLevel;
	
	public UIButton m_BtnTextSaveLevel;
	
	/// <summary>
	/// True once the level is known to be kept, either because it was already in the list or after
	/// a purchase; leaving while it is false, with no earlier local file, deletes the level file.
	/// </summary>
	private bool m_LevelSave;
	
	private uint m_Score;
	
	/// <summary>
	/// Index into MyGameManager.LevelsDiscovery, or -1 when the current level is not among the kept
	/// levels.
	/// </summary>
	private int m_IndexLevel;
	
	/// <summary>
	/// Price of the next level, taken from the selected playlist entry and compared with the coin
	/// balance to enable the next-level button.
	/// </summary>
	private uint m_Cost;
	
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
		m_BtnTextNewLevel = null;
		m_BtnTextSaveLevel = null;
    }
	
    protected override void Start()
    {
        base.Start();
        // This is read before ChangeEnterStateIntro can raise the stored high score, so the record
        // test below compares against the previous best.
        this.m_IndexLevel = MyGameManager.Instance.GetIndexLevel(MyGameManager.Instance.CurrentLevel.m_LevelID, MyGameManager.Instance.LevelsDiscovery);
        this.m_Score = (uint)RefManager.Instance.m_BasePuzzle.GetScore;
        this.m_Cost = MyGameManager.Instance.m_Playlist[MyGameManager.Instance.m_IndexPlaylist].m_Cost;
        this.m_BtnTextSaveLevel.Text = "^ " + MyGameManager.Instance.m_CostLevelDisco.ToString();
        this.m_PlayerName.Text = (string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username];
        this.DisplayCoinPlayer();
        this.m_TextTitle.Text = Language.Get("371001");
        this.m_TextNameLevel.Text = MyGameManager.Instance.CurrentLevel.m_NameLevel;
        this.m_TextScore.Text = Language.Get("371004");
        // Grouped format: in a culture with comma separators, 1234567 shows as 1,234,567, and 0
        // still shows as 0 because of the final 0 placeholder.
        this.m_PlayerScore.Text = this.m_Score.ToString("###,###,##0");
        if (this.m_NewRecord != null)
        {
            // A score equal to the stored best is not a record. A level not yet kept (-1) always
            // counts as one and turns on the record sound.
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
        this.m_TextLongest.Text = Language.Get("371005");
        this.m_PlayerLongest.Text = RefManager.Instance.m_BasePuzzle.GetLongest.ToString() + " BLOCKS";
        this.m_TextElapsed.Text = Language.Get("371013");
        float timePlayed = RefManager.Instance.m_BasePuzzle.GetTimePlayed;
        // Minutes and seconds, truncated: 125.7 s gives 125.7/60 = 2.09 → 02 and 125.7 % 60 = 5.7
        // → 05, so 02:05. Minutes are not capped, so 3600 s shows 60:00.
        this.m_PlayerElapsed.Text = ((int)(timePlayed / 60f)).ToString("00") + ":" + ((int)(timePlayed % 60f)).ToString("00");
        this.m_TextEarned.Text = Language.Get("371008");
        this.m_PlayerEarned.Text = RefManager.Instance.m_BasePuzzle.GetCoins.ToString("###,###,##0");
        this.m_LevelSave = false;
    }
	
    protected override void ChangeEnterStateIntro()
    {
        // Coins are credited first, so the affordability checks below already include this run's
        // earnings.
        CurrentUserManager.Instance.AddCoins((uint)RefManager.Instance.m_BasePuzzle.GetCoins);
        if (this.m_IndexLevel != -1)
        {
            MyGameManager.Instance.LevelsDiscovery[this.m_IndexLevel].m_NbPlayed += 1u;
            // A stored best of 0 is taken to mean never completed, so the unique-level counter
            // rises on the first scoring play. A first play that scores 0 leaves the best at 0, so
            // the next play counts again.
            if (MyGameManager.Instance.LevelsDiscovery[this.m_IndexLevel].m_HighScore == 0u)
            {
                CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] = (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] + 1u;
            }
            if (this.m_Score > MyGameManager.Instance.LevelsDiscovery[this.m_IndexLevel].m_HighScore)
            {
                MyGameManager.Instance.LevelsDiscovery[this.m_IndexLevel].m_HighScore = this.m_Score;
            }
            // A kept level cannot be bought again, so its save button and price label are hidden,
            // and m_LevelSave stops the file from being deleted.
            this.m_BtnTextSaveLevel.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            this.m_BtnTextSaveLevel.spriteText.transform.parent.gameObject.SetActiveRecursively(false);
            this.m_LevelSave = true;
        }
        else
        {
            // For a level not kept yet, the save button stays usable only when the balance covers
            // m_CostLevelDisco.
            if ((uint)MyGameManager.Instance.m_CostLevelDisco > (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin])
            {
                this.m_BtnTextSaveLevel.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
            this.m_BtnTextSaveLevel.spriteText.Text = "^ " + MyGameManager.Instance.m_CostLevelDisco;
        }
        if (this.m_Cost > (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin])
        {
            this.m_BtnTextNewLevel.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        // With the privilege at index 0 set, Callback_Discovery skips the charge for the next
        // level, so the price label is hidden.
        if (!InventoryManager.Instance.Privileges[0])
        {
            this.m_BtnTextNewLevel.spriteText.Text = "^ " + this.m_Cost.ToString();
        }
        else
        {
            this.m_BtnTextNewLevel.spriteText.transform.parent.gameObject.SetActiveRecursively(false);
        }
		
        if(LeaderboardManager.Instance != null)
        {
	        // Scores are posted only for replays or for levels that are already kept; the first
	        // play of an unsaved level is not posted.
	        if(MyGameManager.Instance.m_ReplayDiscovery || this.m_IndexLevel != -1)
	        {
	            LeaderboardManager.Instance.PostScore(MyGameManager.Instance.CurrentLevel.m_LevelID,this.m_Score, -1, RefManager.Instance.m_BasePuzzle.GetTimePlayed, RefManager.Instance.m_BasePuzzle.GetCoins, 0, 0, null, null);
	        }
		}
    }
    public override void AnimFinish()
    {
        base.AnimFinish();
        // This matches the leaderboard condition inverted: after the first play of an unsaved
        // level, the vote popup opens once the closing animation ends.
        if (!MyGameManager.Instance.m_ReplayDiscovery && this.m_IndexLevel == -1)
        {
            PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VotePopup);
        }
    }
	
    /// <summary>
    /// This only opens the confirmation; the purchase starts in AnswerYesConfirm when the player
    /// accepts.
    /// </summary>
    public void SaveLevelButton_OnClick()
    {
		PopupManager.AskConfirmation(new PopupManager.MessageConfirm
		{
			s_Title = Language.Get("680001"),
			s_Message = Language.Get("680002").Replace("{0}", MyGameManager.Instance.m_CostLevelDisco.ToString()),
			s_TextBtnNo = string.Empty,
			s_TextBtnYes = string.Empty,
			s_MessageListenerConfirmYes = "ConfirmBuyYes",
			s_MessageListenerConfirmNo = "ConfirmBuyNo",
			s_CallBackYes = new Callback(this.AnswerYesConfirm),
			s_CallBackNo = new Callback(this.AnswerNoConfirm)
		});
        this.PlayButtonSfx();
    }

    public void NextLevelButton_OnClick()
    {
        this.PlayButtonSfx();
        // Leaving an unsaved level that was not stored locally before removes its downloaded file
        // from the persistent Level folder.
        if (!this.m_LevelSave && !MyGameManager.Instance.m_LevelDiscoveryExist)
        {
            System.IO.File.Delete(Application.persistentDataPath + "/Level/" + MyGameManager.Instance.CurrentLevel.m_LevelID + ".lvl");
        }
        MyGameManager.Instance.m_ReplayDiscovery = false;
        // The fetch runs asynchronously, and the wait popup stays up until a callback answers.
        // Coins are charged in Callback_Discovery, only after a successful fetch.
        MyGameManager.Instance.FetchLevelPlayList((ulong)MyGameManager.Instance.m_PlaylistSelect, new Callback(this.Callback_Discovery), new Callback(this.Callback_ErrorDiscoveryLevel), new Callback(this.Callback_ErrorDiscoveryLevelOffline));
        PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.WaitPopup);
    }

    public void Callback_Discovery()
    {
        if (!InventoryManager.Instance.Privileges[0])
        {
            CurrentUserManager.Instance.SpendCoins(MyGameManager.Instance.m_Playlist[MyGameManager.Instance.m_IndexPlaylist].m_Cost);
        }
    }

    /// <summary>
    /// Only broadcasts WaitPopupDone; no coins are charged and the screen does not change.
    /// </summary>
    public void Callback_ErrorDiscoveryLevel()
    {
        Messenger.Broadcast("WaitPopupDone");
    }

    /// <summary>
    /// On an offline failure, the play-center scroll state is reset and the app returns to the
    /// previous screen.
    /// </summary>
    public void Callback_ErrorDiscoveryLevelOffline()
    {
        MyGameManager.Instance.m_CurrentScreenPlayCenter = MyGameManager.TypeScroll.None;
        ApplicationManager.Instance.LoadPreviousScreen();
    }

    public void ButtonRestartOnClick()
    {
        // Marks the run as a replay, so the next results screen posts its score and does not open
        // the vote popup.
        MyGameManager.Instance.m_ReplayDiscovery = true;
        MyGameManager.Instance.ReplayLevel();
        this.PlayButtonSfx();
    }

    public void ButtonQuitOnClick()
    {
		PopupManager.AskConfirmation(new PopupManager.MessageConfirm
		{
			s_Title = Language.Get("590001"),
			s_Message = Language.Get("590003"),
			s_TextBtnNo = string.Empty,
			s_TextBtnYes = string.Empty,
			s_MessageListenerConfirmYes = "ConfirmYes",
			s_MessageListenerConfirmNo = "ConfirmNo",
			s_CallBackYes = new Callback(this.YesConfirm),
			s_CallBackNo = new Callback(this.NoConfirm)
		});
        this.PlayButtonSfx();
    }

    public void YesConfirm()
    {
        // Uses the same delete rule as NextLevelButton_OnClick, then saves the discovery data
        // before returning.
        if (!this.m_LevelSave && !MyGameManager.Instance.m_LevelDiscoveryExist)
        {
            System.IO.File.Delete(Application.persistentDataPath + "/Level/" + MyGameManager.Instance.CurrentLevel.m_LevelID + ".lvl");
        }
        MyGameManager.Instance.m_ReplayDiscovery = false;
        MyGameManager.Instance.SaveGameDiscovery();
        ApplicationManager.Instance.LoadPreviousScreen();
    }

    public void NoConfirm()
    {
    }

    public void AnswerYesConfirm()
    {
        this.PlayButtonSfx();
        // The button is disabled and m_LevelSave is set before the server answers. A second tap
        // therefore cannot send another purchase, and quitting in the meantime keeps the file.
        this.m_BtnTextSaveLevel.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        this.m_BtnTextSaveLevel.spriteText.transform.parent.gameObject.SetActiveRecursively(false);
        this.m_LevelSave = true;
        Hashtable hashtable = new Hashtable();
        hashtable["level_ver"] = MyGameManager.Instance.CurrentLevel.m_LevelIdVersion;
        hashtable["level_id"] = MyGameManager.Instance.CurrentLevel.m_LevelID;
		FlurryManager.Instance.PurchaseFlurryInitiated(MyGameManager.Instance.CurrentLevel.m_LevelID.ToString(), "Standart", "Puzzle", "IGC", MyGameManager.Instance.m_CostLevelDisco.ToString());
        // The server's answer arrives in Callback_SaveFromPlaylist, and the coins are spent only
        // there.
        ServerRequestManager.Instance.SendRequest("savefromplaylist", hashtable, new Callback<int, object>(this.Callback_SaveFromPlaylist), true, true);
    }

    public void AnswerNoConfirm()
    {
    }

    public void Callback_SaveFromPlaylist(int i_Result, object i_Data)
    {
        // A result of -1 is treated as failure. Any other result records the level with this
        // score, saves, and charges m_CostLevelDisco.
        if (i_Result != -1)
        {
	        FlurryManager.Instance.FirstPurchaseFlurry(MyGameManager.Instance.CurrentLevel.m_LevelID.ToString(), "Standart", "Puzzle", "IGC", MyGameManager.Instance.m_CostLevelDisco.ToString());
            MyGameManager.Instance.AddCurrentLevelDiscovery(this.m_Score);
            MyGameManager.Instance.SaveGameDiscovery();
            CurrentUserManager.Instance.SpendCoins((uint)MyGameManager.Instance.m_CostLevelDisco);
            this.DisplayCoinPlayer();
            // The balance has just dropped, so the next-level button is checked again and disabled
            // if the playlist price is no longer covered.
            if (this.m_Cost > (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin])
            {
                this.m_BtnTextNewLevel.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
            CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] = (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.UniqueLevel] + 1u;
        }
    }
}
