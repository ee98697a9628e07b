/*
 * Shows the failure screen of a friend challenge, where the completion percentage counts down from
 * 100 to the value reached; the player can retry, quit or open the shop. Awake reads the puzzle's
 * percentage and fills the player panel only in logged-in mode. Entering the intro reports one
 * more challenge attempt. The coroutine PercentDown drives the count, and DisableAnimationOnTap
 * skips both it and the animation to their end state. Leaving deletes the downloaded level file
 * under the conditions set by each button.
 */
using System;
using System.Collections;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class VictoryFriendFailPopup : AbstractPopup
{
	public SpriteText m_Percent;
	
	public SpriteText m_Fail;
	
	public SpriteText m_Completed;
	
	public SpriteText m_PlayerName;
	
	public SpriteText m_PlayerCoins;
	
	public GameObject m_PlayerInfos;
	
	public UIButton m_DisableAnim;
	
	public Animation m_Animation;
	
	private int m_IndexLevel = -1;
	
	/// <summary>
	/// Final percentage reached in the puzzle; m_CurrentPercent is the value on screen and starts
	/// at 100.
	/// </summary>
	private int m_PercentValue = 100;
	
	private int m_CurrentPercent = 100;
	
	private bool m_LevelSave;

    protected override void OnDestroy()
    {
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
		
        this.m_IndexLevel = MyGameManager.Instance.GetIndexLevel(MyGameManager.Instance.CurrentLevel.m_LevelID, MyGameManager.Instance.LevelsDiscovery);
		
		if(!LoginManager.Instance.LoggedInMode)
		{
            m_PlayerInfos.SetActiveRecursively(false);			
		}
		else
		{
	        this.m_PlayerName.Text = (string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username];
	        this.m_PlayerCoins.Text = "^ " + ((uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin]).ToString("###,###,###,##0");
		}
		
        this.m_PercentValue = RefManager.Instance.m_BasePuzzle.GetPercent;
        Debug.Log(m_PercentValue);
        // Shows 100 without a percent sign until PercentDown starts; every later update appends %.
        this.m_Percent.Text = this.m_CurrentPercent.ToString();
        this.m_Fail.Text = Language.Get("373001");
        this.m_Completed.Text = Language.Get("372002");
    }
	
    protected override void ChangeEnterStateIntro()
    {
		FriendManager.Instance.SendIncrementChallengeTry();
    }
	
    protected override void ProcessIntro()
    {
        // Skips the base intro processing and opens the popup at once.
        this.m_PopupState.SetState(PopupState.OPEN);
    }
    protected override void ProcessOut()
    {
        base.ProcessOut();
        // Destroys the popup object after the base out-processing.
        UnityEngine.Object.Destroy(base.gameObject);
    }
    public void DisableAnimationOnTap()
    {
        // Jumps the FailOfficial clip to 2.5 s and writes the final percentage, which is the same
        // end state PercentDown reaches.
        this.m_Animation["FailOfficial"].time = 2.5f;
        base.StopCoroutine("PercentDown");
        this.m_Percent.Text = this.m_PercentValue.ToString() + "%";
        this.AnimFinish();
    }
	
    public void AnimFinish()
    {
        this.m_DisableAnim.Hide(true);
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
        MyGameManager.Instance.PrepareFlurryEvent();
        this.PlayButtonSfx();
        // The file is kept if the level is among the kept levels, was stored before, or was saved.
        if (this.m_IndexLevel == -1 && !MyGameManager.Instance.m_LevelDiscoveryExist && !this.m_LevelSave)
        {
            System.IO.File.Delete(Application.persistentDataPath + "/Level/" + MyGameManager.Instance.CurrentLevel.m_LevelID + ".lvl");
        }
        MyGameManager.Instance.SaveGameDiscovery();
        ApplicationManager.Instance.LoadPreviousScreen();
    }
    public void AnswerNoConfirmQuit()
    {
    }
    public void ButtonShopOnClick()
    {
        // Here, only m_LevelDiscoveryExist guards the deletion before switching to the shop.
        if (!MyGameManager.Instance.m_LevelDiscoveryExist)
        {
            System.IO.File.Delete(Application.persistentDataPath + "/Level/" + MyGameManager.Instance.CurrentLevel.m_LevelID + ".lvl");
        }
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.PremiumShopScreenRevised);
        this.PlayButtonSfx();
    }
    public void DecrementPercent()
    {
        base.StartCoroutine("PercentDown");
    }
    /// <summary>
    /// Lerps from 100 to the final value over 0.6 s, one step per frame. With a final value of 40,
    /// at 0.3 s percent is 0.5, so 70% is shown. Each frame shows the value for the previous
    /// frame's progress, so the assignment after the loop sets the exact end value.
    /// </summary>
    private IEnumerator PercentDown()
    {
        float time = 0f;
        float percent = 0f;
        while (percent <= 1f)
        {
            yield return 0;
            this.m_CurrentPercent = (int)Mathf.Lerp(100f, this.m_PercentValue, percent);
            this.m_Percent.Text = this.m_CurrentPercent.ToString() + "%";
            time += Time.deltaTime;
            percent = time / 0.6f;
        }
        this.m_Percent.Text = this.m_PercentValue.ToString() + "%";
        yield break;
    }
}
