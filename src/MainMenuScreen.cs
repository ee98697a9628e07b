/*
 * Builds and drives the main menu: a horizontal scroll list of six tab buttons cloned from
 * prefabs, their labels, the pending-friend badge on the friends tab, and the navigation, quit and
 * disabled-tap popups. Start fills labels and registers the snap delegate, then builds the list
 * itself only if the list is empty and the menu is the current screen; later ShowScreen calls
 * rebuild it once m_StartFinished is set, and HideScreen clears it. UnlockScreen starts a
 * repeating notification check that OnDisable stops by name. Badge state is cached in
 * FriendManager so a rebuilt list can restore it without refetching.
 */
using System.Collections;
using UnityEngine;
using DravatroExtensionMethods;

public class MainMenuScreen : UIScreen
{
	#region Structures
	/// <summary>
	/// Values are list positions: InitScrollList clones m_TabButtonGameObject in array order and
	/// uses these values both as label indices and to pick buttons to disable, so prefab order must
	/// match this order.
	/// </summary>
	private enum ButtonScroll { options, friends_List, quick_Play, play_Center, creation_Center, shop_Center }
	#endregion

	#region Member
	/// <summary>
	/// Shows the text loaded from BuildInfo/buildVersion, or nothing when that text is empty.
	/// </summary>
	public SpriteText m_NumVersionQA = null;
	public SpriteText m_QualityResultQA = null;
	/// <summary>
	/// Label under the list, rewritten by DisplayNameButton each time an item snaps.
	/// </summary>
	public SpriteText m_TextCurrentButton = null;
	/// <summary>
	/// Replaced in Start by an array sized to the prefab count and filled by ButtonScroll index.
	/// </summary>
	public string[] m_NameButton = null;

	public UIListButton[] m_TabButtonGameObject;
	public UIScrollList m_ScrollList;

	/// <summary>
	/// Set at the end of Start's setup, before its first list build; ShowScreen builds the list
	/// only after this, so a show that comes before Start leaves the build to Start.
	/// </summary>
	private bool m_StartFinished = false;
	/// <summary>
	/// Clones of the tab prefabs, indexed like ButtonScroll; null while the screen is hidden.
	/// </summary>
	private UIListButton[] m_TabButtonInstance = null;
	private string m_Version = string.Empty;
	private string m_RegistrationId = string.Empty;
	/// <summary>
	/// Badge object under the friends tab clone; found in CheckForVignette and shown or hidden by
	/// moving it between the UILayer and Debug layers.
	/// </summary>
	private GameObject m_vignette;
	private SpriteText m_SpritextVignette;
	#endregion

	#region MonoBehaviour fonctions
	protected override void OnDestroy() 
	{
		m_TextCurrentButton = null;
		m_ScrollList = null;
		base.OnDestroy ();
	}

	[ContextMenu("Update")]
	protected override void Awake()
	{
		base.Awake();

		m_RegistrationId = string.Empty;
		FabricManagerExt.Instance.PlayMusic(FabricManagerExt.SoundEvent.MusicUI);
	}
	
	private void Start()
	{
		m_Version = (Resources.Load("BuildInfo/buildVersion") as TextAsset).text;
		if (m_Version != string.Empty)
		{
			m_NumVersionQA.Text = "Version: " + m_Version;
		}
		else
		{
			m_NumVersionQA.Text = string.Empty;
		}
		// Replace puts a space before every Q in the quality name, then appends the measured
		// process time after " : ".
		m_QualityResultQA.Text = QualityManager.Instance.CurrentQuality.ToString().Replace("Q", " Q") + " : " + QualityManager.Instance.TimeProcess;

		BlockMeshesManager.Instance.Initialize();

		if (ApplicationManager.Instance.m_InitSceneEnd)
		{
			BackgroundAnimateScreen.Instance.PlayAnimBackground(BackgroundAnimateScreen.AnimationName.BlockIntro, BackgroundAnimateScreen.Background.Intro);
		}
		
		// m_NameButton is sized from the prefab array but filled at the six ButtonScroll indices,
		// so fewer than six prefabs throws here. Reordering the prefabs needs the enum reordered too.
		m_NameButton = new string[m_TabButtonGameObject.Length];
		m_NameButton[(int)ButtonScroll.options] = Language.Get("140007"); // Options
		m_NameButton[(int)ButtonScroll.friends_List] = Language.Get("140009"); // Friends List
		m_NameButton[(int)ButtonScroll.quick_Play] = Language.Get("140003"); // Quick Play
		m_NameButton[(int)ButtonScroll.play_Center] = Language.Get("140004"); // Play Center
		m_NameButton[(int)ButtonScroll.shop_Center] = Language.Get("140006"); // Shop Center
		m_NameButton[(int)ButtonScroll.creation_Center] = Language.Get("140005"); // Creation Center

		// Added once: HideScreen clears the list's items but not its snapped delegates.
		m_ScrollList.AddItemSnappedDelegate(DisplayNameButton);

		m_StartFinished = true;
		
		// Builds the list here only when nothing has been added yet and this screen is active;
		// otherwise ShowScreen does it.
		if (m_ScrollList.Count <= 0 && ApplicationManager.Instance.CurrentScreen == ApplicationConfig.SCREEN.MainMenuScreen)
		{
			StartCoroutine(InitScrollList());

			PlayerInfoScreen.Instance.UpdateInfoPlayerTop();
		}

		if (LoginManager.Instance.LoggedInMode)
		{
			Debug.Log("c2dm logged in!");
			// The Java class name is the bundle name plus a fixed suffix; its static getInstance
			// is expected to return a push token string.
			AndroidJavaClass c2dm = new AndroidJavaClass(ApplicationManager.Instance.m_BundleName + ".MyC2dmReceiver2");
			try
			{
			    string token = c2dm.CallStatic<string>("getInstance");
			    Debug.Log("c2dm getInstance!");
				if(!string.IsNullOrEmpty(token))
				{
					// The server request carries the token, a type of 1 and the build version read
					// above; a null or empty token sends nothing.
					System.Collections.Hashtable sendHashTable = new System.Collections.Hashtable();
					sendHashTable.Add("token", token);
					sendHashTable.Add("type", 1);
					sendHashTable.Add("version", m_Version);

                    ServerRequestManager.Instance.SendRequest("pushnotiftoken", sendHashTable, null, true);
                    Debug.Log("c2dm send request!");
                }
			}
			finally
			{
				// The Java class handle is disposed even if the static call throws.
				if(c2dm != null)
					c2dm.Dispose();
			}
		}
	}
	
	private void OnEnable()
	{
		// Each singleton is checked first because OnEnable can run before the managers exist or
		// before the init scene has finished.
		if (ApplicationManager.Instance && ApplicationManager.Instance.m_InitSceneEnd && BackgroundAnimateScreen.Instance)
		{
			BackgroundAnimateScreen.Instance.PlayAnimBackground(BackgroundAnimateScreen.AnimationName.BlockIntro, BackgroundAnimateScreen.Background.Intro);
			PlayerInfoScreen.Instance.UpdateInfoPlayerTop();
		}
	}
	
	private void OnDisable()
	{
		if (ApplicationManager.Instance != null && ApplicationManager.Instance.m_InitSceneEnd) 
		{
			// The string form of StopCoroutine only stops coroutines started by name, which is how
			// UnlockScreen and TimerPushNotif start this one.
			StopCoroutine("TimerPushNotif");
            FlurryAmobeeBinding.AppRemoveAd();
		}
        if (ApplicationManager.Instance && ApplicationManager.Instance.m_InitSceneEnd && BackgroundAnimateScreen.Instance)
		{
			BackgroundAnimateScreen.Instance.HideAnimationBackground();
		}
	}
	#endregion

	public override void ShowScreen()
	{
		base.ShowScreen();

		if (m_StartFinished)
		{
			StartCoroutine(InitScrollList());
		}
		
		// Opening the main menu resets the stored screen path.
		ApplicationManager.Instance.ms_screenPath.Clear();

        if (ApplicationManager.Instance.IsAmazonBuild == false)
        {
            FlurryAmobeeBinding.AppShowAdAndroid(string.Empty, FlurryAppCircle.sScreen_MainMenu_Android);
        }
        else
        {
            FlurryAmobeeBinding.AppShowAdAndroid(string.Empty, FlurryAppCircle.sScreen_MainMenu_Amazon);
        }
	}

	private void RefreshPendingFriends()
	{
		// UpdateVignette is handed to FriendManager as the callback for the fetches started below.
		FriendManager.Instance.m_mainMenuCallback = UpdateVignette;
		FriendManager.Instance.FetchFriends();
		FriendManager.Instance.FetchFriendInPending();
		if(FacebookAPI.Instance.IsLoggedIn && !LoginManager.Instance.areFacebookFriendsRetrieved && LoginManager.Instance.FacebookLoginMode)
		{
			// Facebook friends are requested only once per login, when the flag shows they were
			// not yet retrieved and the session uses Facebook login.
			FacebookAPI.Instance.m_SendFriendsToServer = false;
			FacebookAPI.Instance.GetFacebookFriends();
		}
	}

	/// <summary>
	/// Shows the badge with the count of received invitations when there are any, else moves it to
	/// the Debug layer; both branches store the layer and text in FriendManager for SetVignette to
	/// restore later. Example: three invitations set the text to "3" and the layer to UILayer.
	/// </summary>
	public void UpdateVignette()
	{
		if (FriendManager.Instance.m_FriendListInvitationsReceived.Count > 0)
		{
			if(m_vignette != null && m_SpritextVignette != null)
			{
				m_vignette.SetLayerRecursively(LayerMask.NameToLayer("UILayer"));
				m_SpritextVignette.Text = FriendManager.Instance.m_FriendListInvitationsReceived.Count.ToString();
				FriendManager.Instance.m_vignetteLayer = "UILayer";
				FriendManager.Instance.m_vignetteText = m_SpritextVignette.Text;
			}
		}
		else
		{
			if(m_vignette != null)
			{
				m_vignette.SetLayerRecursively(LayerMask.NameToLayer("Debug"));//hide the vignette
				FriendManager.Instance.m_vignetteLayer = "Debug";
				FriendManager.Instance.m_vignetteText = m_SpritextVignette.Text;
			}
		}
		// Started on FriendManager rather than here, so the refresh timer is not tied to this
		// screen's coroutines.
		FriendManager.Instance.StartCoroutine("TimerRefreshFriends");
	}

	public override void HideScreen()
	{
		// Dropping the clones forces the next ShowScreen to rebuild every tab through
		// InitScrollList.
		m_TabButtonInstance = null;
		m_ScrollList.ClearList(true);
		
		base.HideScreen();
	}

	protected override void UnlockScreen()
	{
		base.UnlockScreen();
		// Checks once now, then every 60 seconds through TimerPushNotif.
		PushNotifManager.Instance.CheckForNotification();
		StartCoroutine("TimerPushNotif");
		
		if (!LeaderboardManager.Instance.m_RewardsDone && LoginManager.Instance.LoggedInMode && LoginManager.Instance.OnlineMode)
		{
			CallShowRewards();
		}

		// offlineShow limits the offline popup to once until something resets that flag.
		if(!LoginManager.Instance.OnlineMode && !LoginManager.Instance.offlineShow)
		{

			PopupManager.ShowPopupMessage(new PopupManager.MessageDisplay() { m_Description = Language.Get("50001"), m_TextBtnConfirm = string.Empty, 
			                                                                  m_CallbackEnd = CallbackPopup});
			LoginManager.Instance.offlineShow = true;
		}
	}
	
	/// <summary>
	/// Restarts itself by name after each 60-second wait, so the chain keeps running until stopped
	/// with StopCoroutine("TimerPushNotif").
	/// </summary>
	private IEnumerator TimerPushNotif()
	{
		yield return new WaitForSeconds(60);
		PushNotifManager.Instance.CheckForNotification();
		StartCoroutine("TimerPushNotif");
	}
	
	private IEnumerator InitScrollList()
	{
		m_TabButtonInstance = new UIListButton[m_TabButtonGameObject.Length];

		for (int i = 0; i < m_TabButtonGameObject.Length; ++i)
		{
			// Waits one frame after each clone before reading its components, so building six tabs
			// takes at least six frames.
			GameObject currentItem = Instantiate(m_TabButtonGameObject[i].gameObject) as GameObject;
			yield return 0;
			currentItem.GetComponent<StyleSheet>().SetCameraRecursively(mCamera);
			ScriptButtonScroll scriptAction = currentItem.GetComponent<ScriptButtonScroll>();
			UIButton btn = currentItem.GetComponent<UIButton>();
            // Taps on a disabled tab are routed by name to ButtonDisableClick_OnClick on this
            // screen.
            btn.MethodDisableClick = "ButtonDisableClick_OnClick";
            btn.ScriptToDisable = this;
            scriptAction.m_Screen = this;
			// MakeAction is bound for both tap and release events.
			UIManager.AddAction<ScriptButtonScroll>(btn, currentItem.gameObject, "MakeAction", POINTER_INFO.INPUT_EVENT.TAP);
			UIManager.AddAction<ScriptButtonScroll>(btn, currentItem.gameObject, "MakeAction", POINTER_INFO.INPUT_EVENT.RELEASE);
			ScrollButtonInfo currentInfoBtn = currentItem.GetComponent<ScrollButtonInfo>();
			// Index i is the ButtonScroll value for this clone, which is why m_NameButton and the
			// prefab array must share that order.
			currentInfoBtn.m_TextButton = m_NameButton[i];
			m_TabButtonInstance[i] = currentItem.GetComponent<UIListButton>();
			
			if(i == (int)ButtonScroll.friends_List)//vignette nb friend pending
			{
				CheckForVignette(currentItem);
			}
			
			m_ScrollList.AddItem(currentItem);
		}

		// Snaps to the first tab at once so the animated scroll below always starts from the same
		// place.
		m_ScrollList.ScrollToItem((int)ButtonScroll.options, 0.0f);
		// Disables by mode: logged out loses friends, play, shop and creation; offline or a client
		// build loses friends and shop. Options and quick play are never disabled here.
		if (!LoginManager.Instance.LoggedInMode)
		{
			m_TabButtonInstance[(int)ButtonScroll.friends_List].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_TabButtonInstance[(int)ButtonScroll.play_Center].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_TabButtonInstance[(int)ButtonScroll.shop_Center].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_TabButtonInstance[(int)ButtonScroll.creation_Center].SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		if (!LoginManager.Instance.OnlineMode)
		{
			m_TabButtonInstance[(int)ButtonScroll.friends_List].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_TabButtonInstance[(int)ButtonScroll.shop_Center].SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		if (ApplicationManager.Instance.m_buildClient)
		{
			m_TabButtonInstance[(int)ButtonScroll.friends_List].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_TabButtonInstance[(int)ButtonScroll.shop_Center].SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		SetVignette();

		// Started as a separate coroutine so the scroll begins a frame after the items and states
		// are set.
		StartCoroutine(ScrollToQuickPlay());
	}
	
	private void CheckForVignette(GameObject currentItem)
	{
		// Assumes the friends tab prefab has a Vignette child holding a Text child with a
		// SpriteText.
		m_vignette = currentItem.transform.FindChild("Vignette").gameObject;
		m_SpritextVignette = m_vignette.transform.FindChild("Text").GetComponent<SpriteText>();
	}

	/// <summary>
	/// Three cases: a pending refresh fetches friends when online and logged in, else hides the
	/// badge; a return from the friend list redraws from current invitation counts; otherwise the
	/// cached layer and text are reapplied.
	/// </summary>
	private void SetVignette()
	{
		if (FriendManager.Instance.m_refreshPendingFriend)
		{
			if (LoginManager.Instance.OnlineMode && LoginManager.Instance.LoggedInMode)
			{
				RefreshPendingFriends();
			}
			else
			{
				if(m_vignette != null && m_SpritextVignette != null)
				{
					// Only the badge and its Text child change layer here, not deeper children as
					// in UpdateVignette.
					m_vignette.layer = LayerMask.NameToLayer("Debug");
					m_vignette.transform.FindChild("Text").gameObject.layer = LayerMask.NameToLayer("Debug");
				}
			}
		}
		else
		{
			if (FriendManager.Instance.m_backFromFriendList)
			{
				// Cleared first so the next rebuild falls back to the cached badge state.
				FriendManager.Instance.m_backFromFriendList = false;
				UpdateVignette();
			}
			else
			{
				if(m_vignette != null && m_SpritextVignette != null)
				{
					m_vignette.layer = LayerMask.NameToLayer(FriendManager.Instance.m_vignetteLayer);
					m_vignette.transform.FindChild("Text").gameObject.layer = LayerMask.NameToLayer(FriendManager.Instance.m_vignetteLayer);
					m_SpritextVignette.Text = FriendManager.Instance.m_vignetteText;
				}
			}
		}
	}

	private IEnumerator ScrollToQuickPlay()
	{
		yield return 0;
		m_ScrollList.ScrollToItem((int)ButtonScroll.quick_Play, 1.5f);
	}
	
	private void CallShowRewards()
	{
		// Unregisters itself from the UnlockScreen message first, so a listener registration
		// cannot show the rewards again on a later unlock.
		Messenger.RemoveListener(ApplicationConfig.MESSAGE.UnlockScreen.ToString(), CallShowRewards);
		LeaderboardManager.Instance.ShowRewards();
	}
	
	/// <summary>
	/// Snap delegate registered in Start; reads the label that InitScrollList stored on the item's
	/// ScrollButtonInfo.
	/// </summary>
	public void DisplayNameButton(IUIListObject i_Item)
	{
		m_TextCurrentButton.Text = i_Item.gameObject.GetComponent<ScrollButtonInfo>().m_TextButton;
	}

	public void AndroidQuit_OnClick()
	{
		// Empty button texts are passed, and both message listener names and direct callbacks are
		// set for yes and no.
		PopupManager.AskConfirmation(new PopupManager.MessageConfirm() { s_Title = Language.Get("590001"), 
			s_Message = Language.Get("590002"), 
			s_TextBtnNo = string.Empty,
			s_TextBtnYes = string.Empty,
			s_MessageListenerConfirmYes = "ConfirmQuitYes",
			s_MessageListenerConfirmNo = "ConfirmQuitNo",
            s_CallBackYes = ConfirmQuitYes, 
            s_CallBackNo = ConfirmQuitNo });
	}

	public void ButtonGameOnClick()
	{
		MyGameManager.Instance.NextPlayLevel();
		PlayButtonSfx();
	}
	
	public void ButtonOptionsOnClick()
	{
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.OptionScreen);
		PlayButtonSfx();
	}

	public void ButtonCreditOnClick()
	{
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.CreditScreen);
		PlayButtonSfx();
	}
	
	public void ButtonPlayCenterOnClick()
	{
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.PlayCenterScreen);
		PlayButtonSfx();
	}
	
	public void ShopCenterButton_OnClick()
	{
		FlurryManager.Instance.SendEvent(FlurryManager.shop_opened);
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.ShopCenterScreen);
		PlayButtonSfx();
	}

	public void CreationCenterButton_OnClick()
	{
		FlurryManager.Instance.SendEvent(FlurryManager.LevelEditor_opened);
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.CreationCenterScreen);
		PlayButtonSfx();
	}

	public void ButtonFriends()
	{
		if (LoginManager.Instance.LoggedInMode && LoginManager.Instance.OnlineMode)
		{
			// Flag tells SetVignette, on the next list build, to redraw the badge from current
			// counts.
			FriendManager.Instance.m_backFromFriendList = true;
			ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.FriendListScreen);
		}
		else
		{
			LoginManager.Instance.SignalGotoLoginGui();
		}
		PlayButtonSfx();
	}

    public void ButtonDisableClick_OnClick()
    {
        // An empty username selects the not-logged-in message; any other value is treated as
        // offline.
        if ((string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username] == string.Empty)
        {
            PopupManager.MessageDisplay NotLogged = new PopupManager.MessageDisplay();

            NotLogged.m_Description = Language.Get("630001");//Logged
            NotLogged.m_TextBtnConfirm = string.Empty;
            NotLogged.m_CallbackEnd += new Callback(CallbackPopup);
            PopupManager.ShowPopupMessage(NotLogged);
        }
        else
        {
            PopupManager.MessageDisplay Offline = new PopupManager.MessageDisplay();

            Offline.m_Description = Language.Get("630003");//Offline
            Offline.m_TextBtnConfirm = string.Empty;
            Offline.m_CallbackEnd += new Callback(CallbackPopup);
            PopupManager.ShowPopupMessage(Offline);
        }
      
    }

    /// <summary>
    /// Intentionally empty end callback given to the popups above.
    /// </summary>
    public void CallbackPopup()
    {
    }

	private void ConfirmQuitYes()
	{
		// Saves the profile before quitting.
		ProfileManager.Instance.SaveGame();
		Application.Quit();
		PlayButtonSfx();
	}

	private void ConfirmQuitNo()
	{
		PlayButtonSfx();
	}
}
