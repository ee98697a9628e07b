/*
 * Tests that start the game with no server, run it to the main menu and check the login state,
 * which menu buttons are enabled, the popups shown, where buttons lead, the Android quit flow and
 * the loading popup. Each test begins with Game.NewRun or with RunWithSavedUserOffline, which
 * returns the run's data string so a test can restart on it later. Frames are advanced with
 * Player.Run or Game.RunUntil before a popup or screen is checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Finds the menu's button by the method name it invokes and reads its current control state.
	/// </summary>
	private static UIButton.CONTROL_STATE State(MainMenuScreen i_Menu, string i_Action)
	{
		return Game.MenuButton(i_Menu, i_Action).controlState;
	}

	/// <summary>A first run offline: a saved user is made, then the game is started again on the same data.</summary>
	private static string RunWithSavedUserOffline()
	{
		string vData = Game.NewRun(Game.NoServer);
		Game.RunToMainMenu();
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username] = "ann";
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password] = "secret";
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId] = 7u;
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin] = 250u;
		// Saving before Restart puts the user into vData, so the restarted run should come up
		// logged in as this user.
		ProfileManager.Instance.SaveGame();
		// The data string is returned so a caller can restart on it again, as the quit test does
		// to check a saved coin value.
		Game.Restart(vData, Game.NoServer);
		return vData;
	}

	[Fact]
	public void OfflineWithoutSavedUserOpensTheMainMenuAsGuestWithTheOfflineNoticeOnce()
	{
		Game.NewRun(Game.NoServer);
		MainMenuScreen vMenu = Game.RunToMainMenu();

		Assert.Equal(LoginManager.TLoginState.OfflineLoggedOut, LoginManager.Instance.LoginFsmState);
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreenRevised, ApplicationManager.Instance.CurrentScreen);
		Assert.False(LoginManager.Instance.LoggedInMode);
		Assert.Equal("Version: 1.0", vMenu.m_NumVersionQA.Text);
		// The expected prefix puts a space before each Q in the quality's name, so a name such as
		// LowQ gives "Low Q : ".
		Assert.StartsWith(QualityManager.Instance.CurrentQuality.ToString().Replace("Q", " Q") + " : ", vMenu.m_QualityResultQA.Text);
		Assert.Equal("Quick Play", vMenu.m_TextCurrentButton.Text);
		// A guest offline has these four menu buttons disabled, while Game and Options stay
		// enabled.
		foreach (string vAction in new[] { "ButtonFriends", "ButtonPlayCenterOnClick", "ShopCenterButton_OnClick", "CreationCenterButton_OnClick" })
		{
			Assert.Equal(UIButton.CONTROL_STATE.DISABLED, State(vMenu, vAction));
		}
		Assert.NotEqual(UIButton.CONTROL_STATE.DISABLED, State(vMenu, "ButtonGameOnClick"));
		Assert.NotEqual(UIButton.CONTROL_STATE.DISABLED, State(vMenu, "ButtonOptionsOnClick"));

		// The offline notice shows once on reaching the menu, and confirming it leaves no message
		// popup open.
		MessagePopup vNotice = Game.Popup<MessagePopup>();
		Assert.Equal(Language.Get("50001"), vNotice.m_Desc.Text);
		Game.TapPopupButton(vNotice, "ButtonConfirmOnTap");
		Assert.Null(Game.Popup<MessagePopup>());

		// Going to Options and back re-enters the menu, which must not show the notice a second
		// time.
		Assert.True(Game.MenuButton(vMenu, "ButtonOptionsOnClick").Tap());
		Game.RunUntil(() => !vMenu.gameObject.activeSelf);
		ApplicationManager.Instance.LoadPreviousScreen();
		vMenu = Game.RunToMainMenu();
		Assert.Null(Game.Popup<MessagePopup>());
	}

	[Fact]
	public void OfflineWithASavedUserOpensTheMainMenuLoggedIn()
	{
		RunWithSavedUserOffline();
		MainMenuScreen vMenu = Game.RunToMainMenu();

		Assert.Equal(LoginManager.TLoginState.OfflineLoggedIn, LoginManager.Instance.LoginFsmState);
		Assert.True(LoginManager.Instance.LoggedInMode);
		Assert.False(LoginManager.Instance.OnlineMode);
		Assert.Equal("ann", PlayerInfoScreen.Instance.m_PlayerName.Text);
		Assert.Equal("250", PlayerInfoScreen.Instance.m_PlayerCoins.Text);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, State(vMenu, "ButtonFriends"));
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, State(vMenu, "ShopCenterButton_OnClick"));
		Assert.NotEqual(UIButton.CONTROL_STATE.DISABLED, State(vMenu, "ButtonPlayCenterOnClick"));
		Assert.NotEqual(UIButton.CONTROL_STATE.DISABLED, State(vMenu, "CreationCenterButton_OnClick"));
	}

	[Fact]
	public void MenuButtonsGoWhereTheySay()
	{
		RunWithSavedUserOffline();
		MainMenuScreen vMenu = Game.RunToMainMenu();
		// A saved user still gets the offline notice, so it is closed before any button is tapped.
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");

		Assert.True(Game.MenuButton(vMenu, "CreationCenterButton_OnClick").Tap());
		Assert.Equal(ApplicationConfig.SCREEN.CreationCenterScreen, ApplicationManager.Instance.CurrentScreen);
		// The screen path keeps the menu, which is what LoadPreviousScreen returns to.
		Assert.Equal(new[] { "MainMenuScreenRevised" }, ApplicationManager.Instance.ms_screenPath);
		ApplicationManager.Instance.LoadPreviousScreen();
		vMenu = Game.RunToMainMenu();

		Assert.True(Game.MenuButton(vMenu, "ButtonPlayCenterOnClick").Tap());
		Assert.Equal(ApplicationConfig.SCREEN.PlayCenterScreen, ApplicationManager.Instance.CurrentScreen);
		ApplicationManager.Instance.LoadPreviousScreen();
		vMenu = Game.RunToMainMenu();

		// The Credit button is not looked up through MenuButton, so it is found among all child
		// buttons, inactive ones included.
		Assert.True(vMenu.GetComponentsInChildren<UIButton>(true).First(b => b.methodToInvoke == "ButtonCreditOnClick").Tap());
		Assert.Equal(ApplicationConfig.SCREEN.CreditScreen, ApplicationManager.Instance.CurrentScreen);
		ApplicationManager.Instance.LoadPreviousScreen();
		vMenu = Game.RunToMainMenu();

		// Friends is disabled offline: its tap tells why instead.
		Assert.True(Game.MenuButton(vMenu, "ButtonFriends").Tap());
		// Two frames let the popup appear before its text is read.
		Player.Run(2);
		Assert.Equal(Language.Get("630003"), Game.Popup<MessagePopup>().m_Desc.Text);
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreenRevised, ApplicationManager.Instance.CurrentScreen);
	}

	[Fact]
	public void DisabledButtonOfAGuestSaysNotLoggedIn()
	{
		Game.NewRun(Game.NoServer);
		MainMenuScreen vMenu = Game.RunToMainMenu();
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");

		Assert.True(Game.MenuButton(vMenu, "ShopCenterButton_OnClick").Tap());
		Player.Run(2);

		// A guest's disabled button shows a different message than the offline Friends button, and
		// the screen stays on the menu.
		Assert.Equal(Language.Get("630001"), Game.Popup<MessagePopup>().m_Desc.Text);
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreenRevised, ApplicationManager.Instance.CurrentScreen);
	}

	[Fact]
	public void AndroidQuitAsksFirstSavesOnYesAndTheClosingEndsTheAnalyticsSession()
	{
		string vData = RunWithSavedUserOffline();
		MainMenuScreen vMenu = Game.RunToMainMenu();
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		UIButton vQuit = vMenu.GetComponentsInChildren<UIButton>(true).First(b => b.methodToInvoke == "AndroidQuit_OnClick");

		vQuit.Tap();
		Player.Run(2);
		// Answering No must leave the game running.
		Game.TapPopupButton(Game.Popup<ConfirmPopup>(), "ButtonNoOnTap");
		Assert.False(Player.Quit);

		vQuit.Tap();
		Player.Run(2);
		// The coin value is changed just before Yes, so finding 300 after the restart shows that
		// Yes saved it.
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin] = 300u;
		Game.TapPopupButton(Game.Popup<ConfirmPopup>(), "ButtonYesOnTap");
		Assert.True(Player.Quit);
		// The game closes: the analytics session ends with the time spent since the start (never paused).
		int vFrom = AndroidJavaObject.Calls.Count;
		Player.SendApplicationQuit();
		Assert.Equal(new[] { "endSessionFlurry", "SendTimeSpent" }, AndroidJavaObject.Calls.Skip(vFrom).Select(c => c.Method));
		// The time spent is passed as the first argument of the last call and must equal the whole
		// time since start.
		Assert.Equal(Time.realtimeSinceStartup, (float)AndroidJavaObject.Calls.Last().Args[0]);

		Game.Restart(vData, Game.NoServer);
		Game.RunToMainMenu();
		Assert.Equal(300u, (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin]);
	}

	[Fact]
	public void LoadingPopupClosesOnItsBroadcast()
	{
		Game.NewRun(Game.NoServer);
		Game.RunToMainMenu();

		PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.LoadingPopup);
		Player.Run(2);
		Assert.NotNull(Game.Popup<LoadingPopup>());

		// Broadcasting the close message shuts the loading popup within three frames.
		Messenger.Broadcast(LoadingPopup.m_CLOSE_LOADING_POPUP);
		Player.Run(3);
		Assert.Null(Game.Popup<LoadingPopup>());
	}
}
