/*
 * Builds the friend list for challenging a friend on one level and sends the challenges.
 * ShowScreen sizes m_TabPanel, loads the challenge level into FriendManager and asks it to fetch
 * existing challenges. Its per-friend callback adds a row for a challenged friend. Its completion
 * callback starts a coroutine that adds rows for unchallenged regular friends and for every
 * Facebook friend, then fills the info text. A panel is stored in m_TabPanel at the index it takes
 * in the scroll list, and its buttons carry that index as a string, which the click handlers use
 * to find the panel again.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using com.ootii.Messages;
using POINTER_INFO = ControllerBloxx.POINTER_INFO;

public class ChallengeScreen : UIScreen
{
	public SpriteText m_Tilte = null;
	
	public SpriteText m_InfosScreen = null;

	public Color m_BackgroundColor = Color.magenta;
	
	public GameObject m_RefPanel = null;
	public UIScrollList m_ScrollList = null;
	public GameObject m_Waiting=null;
	
	/// <summary>
	/// Set from outside before the screen is shown; ShowScreen consumes it once and resets it to
	/// false.
	/// </summary>
	public static bool s_FromPublish=false;
	
	/// <summary>
	/// Panels indexed by their position in m_ScrollList, so a button's index string maps straight
	/// back to its row.
	/// </summary>
	private ChallengePanel[] m_TabPanel = null;
	/// <summary>
	/// Index of the row whose challenge request is waiting for a server reply; UpdateInfosChallenge
	/// marks that row.
	/// </summary>
	private int m_IndexChallengeSent=0;
	
	/// <summary>
	/// Scratch strings rebuilt for each challenged-friend row and then handed to that row's
	/// SetInfos.
	/// </summary>
	private string m_TimeLeft=string.Empty;
	private string m_BestScore=string.Empty;
	
	protected override void OnDestroy()
	{ 
		m_Tilte=null; 
		m_RefPanel=null; m_ScrollList=null;
		m_InfosScreen = null;

		base.OnDestroy();
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	void OnEnable()
	{
		StartCoroutine("PlayAnimStart");
	}
	
	public override void HideScreen()
	{
		base.HideScreen();
		m_ScrollList.ClearList(true);
		m_TabPanel=null;
		FriendManager.Instance.m_FriendListChallenged=null;
	}
	
	public override void ShowScreen()
	{
		base.ShowScreen();
		m_Waiting.active=true;
		// One slot per regular and Facebook friend; rows are written at their scroll-list index,
		// so this length bounds how many rows can be stored, and UpdateTabPanelSize grows it while
		// keeping the existing entries.
		m_TabPanel = new ChallengePanel[FriendManager.Instance.m_FriendList.Count+FriendManager.Instance.m_FriendListFacebook.Count];
		FriendManager.Instance.m_LevelChallenge=MyGameManager.Instance.GetLevel(MyGameManager.Instance.m_IdLevelChallenge,MyGameManager.Instance.LevelsDiscovery);
		FriendManager.Instance.FetchFriendChallenge(new Callback(InitList),new Callback<FriendManager.FriendChallenged>(InitListChallengeAsync),this);
		// Removes the "<levelname> " placeholder, trailing space included, from the localized
		// title.
		m_Tilte.Text=Language.Get("280001").Replace("<levelname> ",string.Empty);
		
		// When the screen was opened from publishing, the screen path is reduced to the main menu
		// alone, and the flag is cleared so this happens only once.
		if(s_FromPublish)
		{
			ApplicationManager.Instance.ms_screenPath.Clear();
			ApplicationManager.Instance.ms_screenPath.Add(ApplicationConfig.SCREEN.MainMenuScreenRevised.ToString());
			s_FromPublish=false;
		}
	}
	
	/// <summary>
	/// Each instance may not exist yet when the screen is enabled, so it polls once per frame until
	/// it does.
	/// </summary>
	IEnumerator PlayAnimStart ()
	{
		while(PlayerInfoScreen.Instance == null)
		yield return 0;
		PlayerInfoScreen.Instance.UpdateInfoPlayerTop();
		
		while(BackgroundAnimateScreen.Instance==null)
		yield return 0 ;
		BackgroundAnimateScreen.Instance.ChangeBackgroundColor(ApplicationManager.Instance.m_MenuColor);
	}
	
	void InitList()
	{
		StartCoroutine("InitDefaultListAsync");	
	}
	
	public void UpdateTabPanelSize(int size)
	{
		ChallengePanel[] TabTmp=new ChallengePanel[m_TabPanel.Length+size];
		m_TabPanel.CopyTo(TabTmp,0);
		m_TabPanel=TabTmp;		
		
	}	
	
	/// <summary>
	/// Rows are added one frame apart, each after a yield, so a long friend list is spread over
	/// several frames.
	/// </summary>
	IEnumerator InitDefaultListAsync()
	{
		while(UIManager.instance==null)
			yield return 0;
		
		m_Waiting.active=false;

		
		foreach(FriendManager.Friend currentFriend in FriendManager.Instance.m_FriendList)
		{
			// Friends who already have a challenge got a row from InitListChallengeAsync, so they
			// are skipped here.
			if(!FriendManager.Instance.IsChallenged(currentFriend))
			{
				yield return 0;
				InitListAsync(currentFriend);
			}
		}
		
		foreach(FriendManager.Friend currentFriend in FriendManager.Instance.m_FriendListFacebook)
		{
				yield return 0;
				InitListAsyncFacebook(currentFriend);
		}

		string textUpdate = Language.Get("242003");
		// A count of zero or below is wrapped in red colour tags, for example "[#FF0000]0[#]"; a
		// positive count is appended as plain text.
		if (FriendManager.Instance.m_LevelChallenge.m_NbFriendChallenge <= 0)
		{
			textUpdate = textUpdate + "[#FF0000]" + FriendManager.Instance.m_LevelChallenge.m_NbFriendChallenge.ToString() + "[#]";
		}
		else
		{
			textUpdate += FriendManager.Instance.m_LevelChallenge.m_NbFriendChallenge.ToString();
		}
		
		// The high score is shown with group separators, for example 1234567 as "1,234,567" under
		// an English culture.
		m_InfosScreen.Text = textUpdate + "\n" + Language.Get("242004") + FriendManager.Instance.m_LevelChallenge.m_HighScore.ToString("###,###,###,##0");

		// Only the last row's bottom line is moved to the "Debug" layer; the count check keeps
		// GetItem from being called with -1 on an empty list.
		if (m_ScrollList.Count > 0)
		{
	m_ScrollList.GetItem(m_ScrollList.Count-1).gameObject.GetComponent<ChallengePanel>().m_LineBot.layer=LayerMask.NameToLayer("Debug");
		}
		m_ScrollList.ScrollToItem(0,0.0f);
	}
	
	void InitListAsync(FriendManager.Friend currentFriend)
	{
		GameObject currentChallengePanel=Instantiate(m_RefPanel) as GameObject;
		ChallengePanel CurrentChallengePanelSc = currentChallengePanel.GetComponent<ChallengePanel>();
		
		CurrentChallengePanelSc.m_SSBackground.SetCameraRecursively(mCamera);
		// Read before AddItem, so the index equals the position this row is about to take in the
		// list.
		int index = m_ScrollList.Count;
		m_TabPanel[index]=CurrentChallengePanelSc;
		
		UIButton CurrentBtn = CurrentChallengePanelSc.m_BtnChallengeAction;
		
		// TAP and RELEASE both call the same handler with the row index as the parameter.
		UIManager.AddAction<ChallengeScreen>(CurrentBtn, this.gameObject, "ChallengeFriendButton_Button_OnClick", POINTER_INFO.INPUT_EVENT.TAP, index.ToString());
		UIManager.AddAction<ChallengeScreen>(CurrentBtn, this.gameObject, "ChallengeFriendButton_Button_OnClick", POINTER_INFO.INPUT_EVENT.RELEASE, index.ToString());
		
		
		// The score and time fields stay empty because this friend has no running challenge.
		CurrentChallengePanelSc.SetInfos(currentFriend.Nickname,string.Empty,string.Empty ,currentFriend.BloxxID);
		
		m_ScrollList.AddItem(currentChallengePanel);
	}
	
	
	/// <summary>
	/// No button action is bound here, so rows for already challenged friends do not send a new
	/// challenge.
	/// </summary>
	void InitListChallengeAsync(FriendManager.FriendChallenged currentFriend)
	{
		GameObject currentChallengePanel=Instantiate(m_RefPanel) as GameObject;
		ChallengePanel CurrentChallengePanelSc = currentChallengePanel.GetComponent<ChallengePanel>();
		CurrentChallengePanelSc.m_SSBackground.SetCameraRecursively(mCamera);
		int index = m_ScrollList.Count;
		m_TabPanel[index]=CurrentChallengePanelSc;
		m_TabPanel[m_ScrollList.sceneItems.Length]=CurrentChallengePanelSc;
		m_BestScore=currentFriend.HighScore;
		//------Convert best score ---
		if(uint.Parse(m_BestScore)==0)
		{
			m_BestScore=Language.Get("242005");
		}
		else
		{
			
			m_BestScore=Language.Get("242006")+"\n"+PEReturnExtention.PEToUint(m_BestScore).ToString("###,###,###,##0");
		}
		// The second argument is the challenge length in days (FriendManager.m_TimeEnd), and the result is
		// the time still remaining from Start. Example: 1 day, 4 hours and 5 minutes gives "1d 04h
		// 05"; the day part is left out when it is 0.
		TimeSpan TimeChallengeLeft=FriendManager.Instance.TimeRemaining(currentFriend.Start,FriendManager.m_TimeEnd);
		m_TimeLeft=Language.Get("280003")+"\n";
		// The hours and minutes are always padded to two digits, for example 3 hours 7 minutes
		// gives "03h 07".
		if(TimeChallengeLeft.Days!=0)
		{
			m_TimeLeft+=TimeChallengeLeft.Days.ToString("0")+"d ";
		}
		m_TimeLeft+=TimeChallengeLeft.Hours.ToString("00")+"h "+TimeChallengeLeft.Minutes.ToString("00");
		CurrentChallengePanelSc.SetInfos(currentFriend.Username,m_BestScore,m_TimeLeft,currentFriend.ID);
		
		
		
		
		
		m_ScrollList.AddItem(currentChallengePanel);
	}
	
	
	void InitListAsyncFacebook(FriendManager.Friend currentFriend)
	{
		GameObject currentChallengePanel=Instantiate(m_RefPanel) as GameObject;
		ChallengePanel CurrentChallengePanelSc = currentChallengePanel.GetComponent<ChallengePanel>();
		CurrentChallengePanelSc.m_SSBackground.SetCameraRecursively(mCamera);
		int index = m_ScrollList.Count;
		m_TabPanel[index]=CurrentChallengePanelSc;
		
		UIButton CurrentBtn = CurrentChallengePanelSc.m_BtnChallengeAction;
		
		UIManager.AddAction<ChallengeScreen>(CurrentBtn, this.gameObject, "ChallengeFriendFacebookButton_Button_OnClick", POINTER_INFO.INPUT_EVENT.TAP, index.ToString());
		UIManager.AddAction<ChallengeScreen>(CurrentBtn, this.gameObject, "ChallengeFriendFacebookButton_Button_OnClick", POINTER_INFO.INPUT_EVENT.RELEASE, index.ToString());
		
		
		CurrentChallengePanelSc.SetInfosFacebook(currentFriend.Nickname, currentFriend.FacebookID);
		
		m_ScrollList.AddItem(currentChallengePanel);
	}
	
	public void ChallengeFriendButton_Button_OnClick(string i_IndexPanel)
	{
		// The index is kept so that UpdateInfosChallenge, which runs when the reply arrives,
		// updates the right row; a second tap before then replaces it.
		m_IndexChallengeSent=int.Parse(i_IndexPanel);
		// m_IdFreinds must parse as an unsigned integer, or int.Parse and uint.Parse throw before
		// anything is sent.
		uint ID=uint.Parse(m_TabPanel[m_IndexChallengeSent].m_IdFreinds);
		// Network call for invinting
		FriendManager.Instance.SendChallengeLevel(new Callback<bool>(UpdateInfosChallenge),ID);
		PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.WaitPopup);
		
		PlayButtonSfx();
		
		FlurryAmobeeBinding.ACTEventVirality(string.Empty, string.Empty, "ChallengeFriend");
	}
	
	public void ChallengeFriendFacebookButton_Button_OnClick(string i_IndexPanel)
	{
		int index = int.Parse(i_IndexPanel);
		string idFriend = m_TabPanel[index].m_facebookID;

		// If the player is not logged in, only a login is started and nothing is posted, so the
		// player has to tap again after logging in.
		if (!FacebookAPI.Instance.IsLoggedIn)
		{
			FacebookAPI.Instance.FacebookLogin(null);
		}
		else
		{
			FacebookAPI.Instance.PostMessage(idFriend);
			m_TabPanel[index].ChallengeSend(true);
			// Clears the stored Facebook ID after posting and marks the row as sent.
			m_TabPanel[index].m_facebookID=string.Empty;
			FlurryAmobeeBinding.ACTEventVirality("FacebookInvite", "FacebookChallenge", string.Empty);
		}
		PlayButtonSfx();
	}
	
	public void UpdateInfosChallenge(bool i_Complete)
	{
		// Update Achievement
		float challengeFriendAchievementFloat = AchievementsManager.Instance.AchievementPercentage(AchievementsManager.HeedMyChallengeId) + 6f;
		if (challengeFriendAchievementFloat > 89f)
		{
			challengeFriendAchievementFloat = 100f;
		}
		
		// Progress is reported only when the send succeeded, but the popup, text and row are
		// updated in both cases.
		if (i_Complete)
		{
			AchievementsManager.Instance.ReportAchievement(AchievementsManager.HeedMyChallengeId, challengeFriendAchievementFloat);
		}
		
		// Closes the wait popup that ChallengeFriendButton_Button_OnClick opened.
		Messenger.Broadcast("WaitPopupDone");
		string textUpdate = Language.Get("242003");
		if (FriendManager.Instance.m_LevelChallenge.m_NbFriendChallenge <= 0)
		{
			textUpdate = textUpdate + "[#FF0000]"+FriendManager.Instance.m_LevelChallenge.m_NbFriendChallenge.ToString()+"[#]";
		}
		else
		{
			textUpdate += FriendManager.Instance.m_LevelChallenge.m_NbFriendChallenge.ToString();
		}
		
		m_InfosScreen.Text = textUpdate + "\n" + Language.Get("242004") + FriendManager.Instance.m_LevelChallenge.m_HighScore.ToString("###,###,###,##0");

		
		// Updates the row saved in m_IndexChallengeSent with the result of the send.
		m_TabPanel[m_IndexChallengeSent].ChallengeSend(i_Complete);
	}	
	
	public void BackButton_OnClick()
	{		
		ApplicationManager.Instance.LoadPreviousScreen();
		PlayButtonSfx();
	}	
	
	public void FriendListButton_OnClick()
	{
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.FriendAddScreen);
		PlayButtonSfx();
	}
}
