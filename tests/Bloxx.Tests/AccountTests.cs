/*
 * Tests the client's account flow against a local game server that each test starts for itself. A
 * test first seeds accounts in m_Server.State, then starts a fresh client run aimed at that
 * server. It drives LoginManager's state machine through its Signal methods and waits with
 * Game.RunUntil for a state, popup or menu before asserting on client and server data.
 * Game.Restart with the same data folder stands for a later launch on the same device. xUnit
 * builds a new instance for each test and calls Dispose after it, so no server outlives its test.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class AccountTests : IDisposable
{
	private readonly Server m_Server = Server.Start();

	public void Dispose()
	{
		m_Server.Stop();
	}

	private static LoginManager Login
	{
		get { return LoginManager.Instance; }
	}

	/// <summary>
	/// Advances the game until the login state machine reaches the state; callers use it after each
	/// signal, because transitions take frames to complete.
	/// </summary>
	private void RunToState(LoginManager.TLoginState i_State)
	{
		Game.RunUntil(() => Login.LoginFsmState == i_State);
	}

	/// <summary>A fresh device with the server up, at the no-account screen.</summary>
	private string NewDevice()
	{
		// The returned value is the device's data folder. Later steps read files under it and pass
		// it to Game.Restart.
		string vData = Game.NewRun(m_Server.HostName);
		RunToState(LoginManager.TLoginState.AtNoAccountScreen);
		return vData;
	}

	private string ErrorShown()
	{
		// Both conditions are checked so that a popup whose description is still empty is not
		// taken as the error text.
		Game.RunUntil(() => Game.Popup<MessagePopup>() != null && Game.Popup<MessagePopup>().m_Desc.Text != string.Empty);
		return Game.Popup<MessagePopup>().m_Desc.Text;
	}

	[Fact]
	public void WithoutSavedUserTheStartGoesToTheNoAccountScreenAndPlayingUnloggedOpensTheMenu()
	{
		NewDevice();
		Assert.Equal(ApplicationConfig.SCREEN.NoAccountScreen, ApplicationManager.Instance.CurrentScreen);
		// A second manager, as a reload of the launcher scene makes, goes away and leaves the first one working.
		LoginManager vFirst = Login;
		SceneBuilder.Manager<LoginManager>("LoginManager");
		// Frames pass so the second manager's start-up messages run and any Destroy it queues is
		// carried out, since queued destroys are processed at the end of a frame.
		Player.Run(2);
		Assert.Same(vFirst, Login);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(LoginManager)));

		Login.SignalPlayUnlogged();
		MainMenuScreen vMenu = Game.RunToMainMenu();

		Assert.Equal(LoginManager.TLoginState.OnlineLoggedOut, Login.LoginFsmState);
		Assert.True(Login.OnlineMode);
		Assert.False(Login.LoggedInMode);
		Assert.Null(Game.Popup<MessagePopup>());
		// Playing without an account leaves the shop disabled; the registration test asserts the
		// opposite once a user is logged in.
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Game.MenuButton(vMenu, "ShopCenterButton_OnClick").controlState);
	}

	[Fact]
	public void RegisteringLogsInAndATakenEmailIsRefused()
	{
		// This account already owns the e-mail the first registration attempt uses, so the server
		// must refuse it.
		m_Server.State.CreateAccount("bob", "bob@example.com", "pw");
		NewDevice();
		Login.SignalGotoRegistrationGui();
		RunToState(LoginManager.TLoginState.AtRegistrationScreen);
		Login.LoginEmail = "bob@example.com";
		Login.LoginUserName = "bobby";
		Login.LoginPassword = "pw2";
		Login.SignalDoRegistration();

		Assert.Contains("already uses this e-mail", ErrorShown());
		// Confirming the error returns the flow to the registration screen, where a second attempt
		// with a free e-mail succeeds.
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		RunToState(LoginManager.TLoginState.AtRegistrationScreen);
		Assert.Equal(ApplicationConfig.SCREEN.RegistrationScreen, ApplicationManager.Instance.CurrentScreen);

		Login.LoginEmail = "ann@example.com";
		Login.LoginUserName = "ann";
		Login.LoginPassword = "pw";
		Login.SignalDoRegistration();
		MainMenuScreen vMenu = Game.RunToMainMenu();

		Assert.Equal(LoginManager.TLoginState.OnlineLoggedIn, Login.LoginFsmState);
		Assert.Equal("ann", CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]);
		// The client's user id must be the one the server assigned to the new account. The indexer
		// returns object, so the value is cast.
		Assert.Equal(m_Server.State.FindByEmail("ann@example.com").UserId, (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId]);
		Assert.NotEqual(UIButton.CONTROL_STATE.DISABLED, Game.MenuButton(vMenu, "ShopCenterButton_OnClick").controlState);
	}

	[Fact]
	public void LoggingInSelectsTheProfileAndAWrongPasswordShowsTheServersError()
	{
		// A coin count of 40 lets the test trace the server value through login, the on-screen
		// coins, the profile file and an offline start.
		m_Server.State.CreateAccount("ann", "ann@example.com", "pw").Coins = 40;
		string vData = NewDevice();

		Game.LogIn("ann@example.com", "bad", true);
		string vError = ErrorShown();
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		RunToState(LoginManager.TLoginState.AtLoginScreen);
		Assert.Equal(ApplicationConfig.SCREEN.LoginScreen, ApplicationManager.Instance.CurrentScreen);
		// Only checks that some text was shown, not its wording, since that text comes from the
		// server.
		Assert.NotEqual(string.Empty, vError);

		Login.LoginPassword = "pw";
		Login.SignalDoLogin();
		Game.RunToMainMenu();

		Assert.Equal(LoginManager.TLoginState.OnlineLoggedIn, Login.LoginFsmState);
		Assert.Equal(40u, (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin]);
		Assert.Equal("40", PlayerInfoScreen.Instance.m_PlayerCoins.Text);
		// Login saves the profile as an XML file named after the user name, under Profiles in the
		// data folder.
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(vData, "Profiles", "ann.xml")));

		// Started offline later: the saved user holds the server's coins.
		Game.Restart(vData, Game.NoServer);
		Game.RunToMainMenu();
		Assert.Equal("40", PlayerInfoScreen.Instance.m_PlayerCoins.Text);
	}

	[Fact]
	public void PasswordRecoveryConfirmsAndAnUnknownEmailIsRefused()
	{
		m_Server.State.CreateAccount("ann", "ann@example.com", "old");
		NewDevice();
		Login.SignalGotoLoginGui();
		RunToState(LoginManager.TLoginState.AtLoginScreen);
		Login.SignalGotoPwdRecovGui();
		RunToState(LoginManager.TLoginState.AtPasswordRecoveryScreen);

		Login.LoginEmail = "nobody@example.com";
		Login.NewPassword = "new";
		Login.SignalDoPwdRecov();
		Assert.Contains("No account uses this e-mail", ErrorShown());
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		RunToState(LoginManager.TLoginState.AtLoginScreen);

		Login.SignalGotoPwdRecovGui();
		RunToState(LoginManager.TLoginState.AtPasswordRecoveryScreen);
		Login.LoginEmail = "ann@example.com";
		Login.NewPassword = "new";
		Login.SignalDoPwdRecov();
		// A successful recovery is also reported in a message popup. Its text comes from the
		// language table, so the expected value is looked up the same way.
		Assert.Equal(Language.Get("120001"), ErrorShown());
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		RunToState(LoginManager.TLoginState.AtLoginScreen);
		// The server now holds the new password.
		Assert.Equal("new", m_Server.State.FindByEmail("ann@example.com").Password);
	}

	[Fact]
	public void ASavedSessionIsResumedAtStartAndAnEndedOneLogsInAgain()
	{
		m_Server.State.CreateAccount("ann", "ann@example.com", "pw");
		string vData = NewDevice();
		Game.LogIn("ann@example.com", "pw", true);
		Game.RunToMainMenu();
		string vSession = (string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId];

		Game.Restart(vData, m_Server.HostName);
		Game.RunToMainMenu();
		Assert.Equal(LoginManager.TLoginState.OnlineLoggedIn, Login.LoginFsmState);
		// Debug.Logged records log lines. The restart must have checked the saved session and
		// skipped a full login.
		Assert.Contains(Debug.Logged, l => l.Contains("DoingSvrSessionCheck"));
		Assert.DoesNotContain(Debug.Logged, l => l.Contains("DoingSvrLogin"));
		Assert.Equal(vSession, CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId]);

		// With the account's sessions ended, the session check fails. The client then logs in
		// again and gets a new session id.
		m_Server.State.EndSessions(m_Server.State.FindByEmail("ann@example.com"));
		Game.Restart(vData, m_Server.HostName);
		Game.RunToMainMenu();
		Assert.Equal(LoginManager.TLoginState.OnlineLoggedIn, Login.LoginFsmState);
		Assert.Contains(Debug.Logged, l => l.Contains("State: DoingSvrLogin"));
		Assert.NotEqual(vSession, CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId]);

		// The session is unknown to the server and the password changed: the start ends at the login screen,
		// and the next login's error is its own.
		m_Server.State.Sessions.Clear();
		m_Server.State.FindByEmail("ann@example.com").Password = "new";
		Game.Restart(vData, m_Server.HostName);
		Game.LogIn("nobody@example.com", "pw");
		Assert.Contains("No account uses", ErrorShown());
	}

	[Fact]
	public void LoggingOutLeadsToTheLoginScreenAndANotRememberedUserStartsThere()
	{
		m_Server.State.CreateAccount("ann", "ann@example.com", "pw");
		string vData = NewDevice();
		Game.LogIn("ann@example.com", "pw", true);
		Game.RunToMainMenu();

		Login.DoLogout();
		// Logging out lands on the login screen, and Back from there goes on to the no-account
		// screen.
		RunToState(LoginManager.TLoginState.AtLoginScreen);
		Assert.Equal(ApplicationConfig.SCREEN.LoginScreen, ApplicationManager.Instance.CurrentScreen);

		Login.SignalBack();
		RunToState(LoginManager.TLoginState.AtNoAccountScreen);

		Game.Restart(vData, m_Server.HostName);
		// After the logout, the next start stops at the login screen with the saved user name
		// instead of resuming a session.
		RunToState(LoginManager.TLoginState.AtLoginScreen);
		Assert.Equal("ann", CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]);
	}

	[Fact]
	public void RewardsShowOnceAndThePushTokenIsSentWhenLoggedIn()
	{
		GameServer.Account vAnn = m_Server.State.CreateAccount("ann", "ann@example.com", "pw");
		// A pending reward on the server account should appear once after login, in a popup
		// showing +300.
		vAnn.PendingRewards.Add(new Reward() { LevelId = 1, Rank = 2, Coins = 300 });
		NewDevice();
		// Makes the stubbed Android getInstance call on the receiver class return token-1. That is
		// the token the server account should end up with.
		AndroidJavaObject.SetReturn(ApplicationManager.Instance.m_BundleName + ".MyC2dmReceiver2", "getInstance", "token-1");
		Game.LogIn("ann@example.com", "pw", true);
		Game.RunToMainMenu();
		Game.RunUntil(() => Game.Popup<MessagePopup>() != null);

		Assert.Contains("+300", Game.Popup<MessagePopup>().m_Desc.Text);
		Assert.True(LeaderboardManager.Instance.m_RewardsDone);
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		Game.RunUntil(() => vAnn.PushToken == "token-1");

		// Leaving the menu and coming back must not show the reward again, because the rewards
		// were already marked done.
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.OptionScreen);
		ApplicationManager.Instance.LoadPreviousScreen();
		Game.RunToMainMenu();
		Assert.Null(Game.Popup<MessagePopup>());
	}
}
