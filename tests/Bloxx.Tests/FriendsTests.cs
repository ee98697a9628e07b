/*
 * Tests the Facebook sign-in, the friend lists, the friends badge and received challenges against
 * a local game server. NewDeviceAtLogin starts a run and configures the Facebook stub with a
 * profile and two friends, Ann (1001) and Cid (1003). It then brings the login state machine to
 * the login screen. LogInAnn and FacebookLogInBob continue from there to the main menu by password
 * or by Facebook. The tests then call FriendManager and FacebookAPI directly, run frames until the
 * server replies, and check both the client lists and the server's records. Bob's account is tied
 * to Facebook id "1002", which is also the default stub profile, so a Facebook login with the
 * defaults logs in as Bob.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>Facebook sign-in, Facebook friends, the friend list actions, the menu badge and the challenges received.</summary>
public class FriendsTests : IDisposable
{
	private readonly Server m_Server = Server.Start();
	private readonly Account m_Ann;
	private readonly Account m_Bob;

	public FriendsTests()
	{
		m_Ann = m_Server.State.CreateAccount("ann", "ann@example.com", "pw");
		m_Bob = m_Server.State.CreateAccount("bob", "bob@example.com", "pw", "1002");
	}

	public void Dispose()
	{
		m_Server.Stop();
	}

	private static LoginManager Login
	{
		get { return LoginManager.Instance; }
	}

	private static FriendManager Friends
	{
		get { return FriendManager.Instance; }
	}

	private static void RunToState(LoginManager.TLoginState i_State)
	{
		Game.RunUntil(() => Login.LoginFsmState == i_State);
	}

	/// <summary>A fresh device at the login screen; Facebook signs in as the given profile, friends with Ann (1001) and Cid (1003).</summary>
	private void NewDeviceAtLogin(string i_FacebookId = "1002", string i_Name = "Bob")
	{
		Game.NewRun(m_Server.HostName);
		RunToState(LoginManager.TLoginState.AtNoAccountScreen);
		Hashtable vMe = new Hashtable { { "id", i_FacebookId }, { "name", i_Name }, { "email", i_Name.ToLower() + "@example.com" } };
		ArrayList vFriends = new ArrayList { new Hashtable { { "id", "1001" }, { "name", "Ann" } }, new Hashtable { { "id", "1003" }, { "name", "Cid" } } };
		FacebookAndroid.Configure(true, vMe, vFriends);
		Login.SignalGotoLoginGui();
		RunToState(LoginManager.TLoginState.AtLoginScreen);
	}

	private MainMenuScreen LogInAnn()
	{
		NewDeviceAtLogin();
		Login.LoginUserName = "ann@example.com";
		Login.LoginPassword = "pw";
		Login.SignalDoLogin();
		return Game.RunToMainMenu();
	}

	private MainMenuScreen FacebookLogInBob()
	{
		NewDeviceAtLogin();
		Login.SignalDoFacebookLogin();
		return Game.RunToMainMenu();
	}

	private static string[] Names(ArrayList i_List)
	{
		// "Nickname:BloxxID", with nothing after the colon for a friend who has no game account.
		return i_List.Cast<FriendManager.Friend>().Select(f => f.Nickname + ":" + f.BloxxID).ToArray();
	}

	[Fact]
	public void FacebookRegistrationAndFacebookLoginReachTheServer()
	{
		NewDeviceAtLogin("1005", "Eve");
		Login.SignalGotoRegistrationGui();
		RunToState(LoginManager.TLoginState.AtRegistrationScreen);
		Login.LoginUserName = "eve";
		// Only the username is typed; the e-mail comes from the Facebook profile.
		Login.SignalDoFacebookRegistration();
		Game.RunToMainMenu();

		Account vEve = m_Server.State.FindByFacebookId("1005");
		Assert.Equal("eve@example.com", vEve.Email);
		Assert.Equal("eve", CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]);
		Assert.True(Login.FacebookLoginMode);
		// The menu fetched the Facebook friends without sending them.
		Assert.Equal(new[] { "Ann:", "Cid:" }, Names(Friends.m_FriendListFacebook));
		// The server has no uploaded friends yet.
		Assert.Empty(m_Server.State.FacebookFriends);

		Login.DoLogout();
		RunToState(LoginManager.TLoginState.AtLoginScreen);
		// Logging out of the game also logs out of Facebook, so the next Facebook login starts
		// from scratch.
		Assert.False(FacebookAPI.Instance.IsLoggedIn);
		Login.SignalDoFacebookLogin();
		Game.RunToMainMenu();
		Assert.Equal(LoginManager.TLoginState.OnlineLoggedIn, Login.LoginFsmState);
		Assert.Equal(vEve.UserId, (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId]);
	}

	[Fact]
	public void ARefusedFacebookLoginAndAnUnknownProfileShowAnErrorAtTheLoginScreen()
	{
		NewDeviceAtLogin("1005", "Eve");
		FacebookAndroid.LoginSucceeds = false;
		Login.SignalDoFacebookLogin();
		Assert.Equal(Language.Get("610003"), Game.Message());
		Assert.Equal(ApplicationConfig.SCREEN.LoginScreen, ApplicationManager.Instance.CurrentScreen);

		// A new try is taken once the two-second guard has passed.
		FacebookAndroid.LoginSucceeds = true;
		// 2.1 seconds, just past the two-second guard.
		Player.RunSeconds(2.1f);
		Login.SignalDoFacebookLogin();
		// Facebook id 1005 has no account, so the login is turned down with a message and no
		// one-time pad is created.
		Assert.Contains("No account is linked", Game.Message());
		RunToState(LoginManager.TLoginState.AtLoginScreen);
		Assert.Empty(m_Server.State.OneTimePads);
	}

	[Fact]
	public void FacebookFriendsAreSentWallPostsMadeAndFacebookLogoutLogsOut()
	{
		FacebookLogInBob();
		FacebookAPI.Instance.m_SendFriendsToServer = true;
		FacebookAPI.Instance.GetFacebookFriends();
		Game.RunUntil(() => m_Server.State.FacebookFriends.ContainsKey(m_Bob.UserId));
		// The server stores the friends' Facebook ids in the stub's order.
		Assert.Equal(new[] { "1001", "1003" }, m_Server.State.FacebookFriends[m_Bob.UserId]);

		FacebookAPI.Instance.PostMessage("1003");
		FacebookAPI.Instance.PostOnMyWall("done");
		Assert.Equal("1003", FacebookAndroid.Posts.Single().TargetId);
		Assert.Equal(Language.Get("560001"), FacebookAndroid.Posts[0].Parameters["message"]);
		// The targeted post is the only post recorded; the post on her own wall goes through a
		// dialog, counted once.
		Assert.Equal(1, FacebookAndroid.DialogCount);

		FacebookAPI.Instance.FacebookLogout();
		Assert.Equal(string.Empty, FacebookAPI.Instance.FacebookId);
		RunToState(LoginManager.TLoginState.AtLoginScreen);
	}

	[Fact]
	public void TheUploadedFriendsReplyListsThePlayersAsATableOrAnEmptyArrayAndAWrongHashIsRefused()
	{
		FacebookLogInBob();
		FacebookAPI.Instance.m_SendFriendsToServer = true;
		FacebookAPI.Instance.GetFacebookFriends();
		Player.Run(3);
		Assert.Equal(new[] { "Ann:", "Cid:" }, Names(Friends.m_FriendListFacebook));

		Account vCid = m_Server.State.CreateAccount("cid", "cid@example.com", "pw", "1003");
		FacebookAPI.Instance.GetFacebookFriends();
		Player.Run(3);
		// Once 1003 has an account, the reply lists it first with its user id under the nickname
		// "youpi", and Ann, still without an account, after it.
		Assert.Equal(new[] { "youpi:" + vCid.UserId, "Ann:" }, Names(Friends.m_FriendListFacebook));

		m_Server.State.HashKey = "another key";
		FacebookAPI.Instance.GetFacebookFriends();
		// Under a different key the request's hash no longer matches, and the server answers with
		// error 103.
		Assert.StartsWith("Error from server ((103) ", Game.Message());
	}

	[Fact]
	public void FriendListActionsGoThroughTheServer()
	{
		Account vCid = m_Server.State.CreateAccount("cid", "cid@example.com", "pw");
		Account vEve = m_Server.State.CreateAccount("eve", "eve@example.com", "pw");
		m_Server.State.CreateAccount("dan", "dan@example.com", "pw");
		m_Server.State.AddFriendship(m_Ann.UserId, vCid.UserId);
		m_Server.State.AddFriendRequest(m_Bob.UserId, m_Ann.UserId);
		m_Server.State.AddFriendRequest(vEve.UserId, m_Ann.UserId);
		MainMenuScreen vMenu = LogInAnn();
		Assert.True(Game.MenuButton(vMenu, "ButtonFriends").Tap());

		Friends.FetchFriends();
		Friends.FetchFriendInPending();
		Player.Run(3);
		Assert.Equal(new[] { "cid:" + vCid.UserId }, Names(Friends.m_FriendList));
		// Both received invitations are listed, in the order they were made.
		Assert.Equal(new[] { "bob", "eve" }, Friends.m_FriendListInvitationsReceived.Cast<FriendManager.Friend>().Select(f => f.Nickname));

		Friends.AcceptFriendRequest("bob");
		Player.Run(3);
		Friends.DeleteFriendRequestByName("eve");
		Player.Run(3);
		Assert.Equal(new[] { "cid:" + vCid.UserId, "bob:" + m_Bob.UserId }, Names(Friends.m_FriendList));
		Assert.Empty(Friends.m_FriendListInvitationsReceived);
		// Accepting and declining both remove the request from the server.
		Assert.Empty(m_Server.State.FriendRequests);
		Assert.NotNull(m_Server.State.FindFriendship(m_Ann.UserId, m_Bob.UserId));

		// Replaced by a no-op so that adding by mail does nothing after its message.
		Friends.m_callAddFriend = () => { };
		Friends.AddInFriendListByMail("dan@example.com");
		Assert.Equal(Language.Get("620002"), Game.Message());
		Assert.Single(m_Server.State.FriendRequests);
		Friends.DeleteFriendRequestByMail("dan@example.com");
		Player.Run(3);
		// The sent request is gone from both the pending list and the server.
		Assert.Empty(Friends.m_FriendListPending);
		Assert.Empty(m_Server.State.FriendRequests);

		// Called with Cid's id, this ends the friendship, as the server check below shows.
		Friends.UpdateFriendListByID(vCid.UserId.ToString());
		Player.Run(3);
		Friends.AddInFriendListByFacebook("1009", "Zed");
		Friends.AddInFriendListByFacebook("1009", "Zeddy");
		// The second add with the same Facebook id is refused, and the message names the newer
		// nickname.
		Assert.Equal(Language.Get("620001").Replace("{0}", "Zeddy"), Game.Message());
		// Only the first Facebook add is kept, with BloxxID -1 because it has no game account.
		Assert.Equal(new[] { "bob:" + m_Bob.UserId, "Zed:-1" }, Names(Friends.m_FriendList));
		Assert.Null(m_Server.State.FindFriendship(m_Ann.UserId, vCid.UserId));

		// A friend sent without e-mail has none; invitations read again from a reply are all listed again.
		Friends.Callback_FetchFriendList(1, new ArrayList { new Hashtable { { "friend_id", "7" }, { "email", "gus@example.com" } }, new Hashtable { { "friend_id", "8" } } });
		Assert.Null(Friends.m_FriendList.Cast<FriendManager.Friend>().Last().Email);
		Hashtable vReply = new Hashtable { { "pendingfriendrequest", new ArrayList { new Hashtable { { "id", "5" }, { "to", "7" }, { "username", "gus" } } } } };
		Friends.FetchInvitationsReceived(1, vReply);
		Friends.FetchInvitationsReceived(1, vReply);
		// Reading the same reply twice leaves one entry, not two, so the list is rebuilt from each
		// reply.
		Assert.Equal(new[] { "gus:7" }, Names(Friends.m_FriendListInvitationsReceived));
	}

	[Fact]
	public void TheServersRefusalsAreShownInAPopup()
	{
		m_Server.State.AddFriendRequest(m_Bob.UserId, m_Ann.UserId);
		LogInAnn();
		Friends.AddInFriendListByMail("bob@example.com");
		// Bob has already asked Ann, so her request to him is refused.
		Assert.Equal(Language.Get("620006"), Game.Message());
		Friends.AddInFriendListByMail("nobody@example.com");
		Assert.Equal(Language.Get("620003"), Game.Message());

		m_Server.State.FriendRequests.Clear();
		Friends.AcceptFriendRequest("bob");
		// With the request cleared on the server, accepting fails and no friend is added.
		Assert.Equal(Language.Get("160008"), Game.Message());
		Assert.Empty(Friends.m_FriendList);
		ServerRequestManager.m_HostName = Game.NoServer;
		Friends.AcceptFriendRequest("bob");
		Assert.Contains("cannot be reached", Game.Message());
		// The host is set back, so the session check below reaches the server.
		ServerRequestManager.m_HostName = m_Server.HostName;

		m_Server.State.EndSessions(m_Ann);
		Friends.FetchFriends();
		// With the session ended on the server, the fetch fails: a message is shown, and the error
		// is kept as flag and text.
		Friends.FetchMyChallenge(null);
		Assert.Equal(Language.Get("50004"), Game.Message());
		Assert.True(Friends.m_ErrorOnLoad);
		Assert.Contains("not logged in", Friends.m_ErrorToDisplay);
	}

	[Fact]
	public void TheFriendsBadgeCountsTheInvitationsReceived()
	{
		Account vCid = m_Server.State.CreateAccount("cid", "cid@example.com", "pw");
		m_Server.State.AddFriendRequest(m_Bob.UserId, m_Ann.UserId);
		m_Server.State.AddFriendRequest(vCid.UserId, m_Ann.UserId);
		MainMenuScreen vMenu = LogInAnn();
		Transform vBadge = Game.MenuButton(vMenu, "ButtonFriends").transform.FindChild("Vignette");
		// The badge counts as shown only on the "UILayer" layer; on any other layer it reads
		// "hidden".
		Func<string> vShown = () => vBadge.gameObject.layer == LayerMask.NameToLayer("UILayer") ? vBadge.FindChild("Text").GetComponent<SpriteText>().Text : "hidden";
		Assert.Equal("2", vShown());

		// Back from the friend list, the badge counts again.
		Assert.True(Game.MenuButton(vMenu, "ButtonFriends").Tap());
		Friends.AcceptFriendRequest("bob");
		Player.Run(3);
		// Coming back to the menu rebuilds it, so the badge is looked up again.
		ApplicationManager.Instance.LoadPreviousScreen();
		vMenu = Game.RunToMainMenu();
		vBadge = Game.MenuButton(vMenu, "ButtonFriends").transform.FindChild("Vignette");
		Assert.Equal("1", vShown());

		// Within three minutes the badge is kept as it was; after, it is fetched again.
		m_Server.State.FriendRequests.Clear();
		Assert.Equal("1", vShown());
		Player.RunSeconds(180);
		// The server now has none, but the badge still shows the stale 1 after 180 seconds, until
		// the menu is opened again.
		Assert.Equal("1", vShown());
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.OptionScreen);
		ApplicationManager.Instance.LoadPreviousScreen();
		vMenu = Game.RunToMainMenu();
		vBadge = Game.MenuButton(vMenu, "ButtonFriends").transform.FindChild("Vignette");
		// On reopening, the count is fetched again; it is zero, so the badge is hidden.
		Assert.Equal("hidden", vShown());
	}

	[Fact]
	public void MyRunningChallengesAreListedAndATryIsCounted()
	{
		FriendChallenge vChallenge = m_Server.State.AddFriendChallenge(m_Bob.UserId, m_Ann.UserId, 5, "Level 5", 1200);
		// Started three days ago, this challenge is not in the list, which leaves one row.
		m_Server.State.AddFriendChallenge(m_Bob.UserId, m_Ann.UserId, 6, "Level 6", 900).Start = DateTime.Now.AddDays(-3);
		LogInAnn();
		List<FriendManager.FriendChallenged> vRows = new List<FriendManager.FriendChallenged>();
		bool vDone = false;
		Friends.m_CallbackPlayCenterScreen = () => vDone = true;
		Friends.FetchMyChallenge(vRows.Add);
		Game.RunUntil(() => vDone);

		FriendManager.FriendChallenged vRow = vRows.Single();
		Assert.Equal(new[] { "bob", "5", "Level 5", "0" }, new[] { vRow.Username, vRow.LevelId, vRow.Levelname, vRow.Tries });
		Assert.Equal(1200u, vRow.TargetScore);
		// A challenge that has just started has close to 72 hours left.
		Assert.InRange(Friends.TimeRemaining(vRow.Start, FriendManager.m_TimeEnd).TotalHours, 71.9, 72);

		Friends.m_CurrentFriendChallenge = vRow;
		Friends.SendIncrementChallengeTry();
		// The challenge id is stored in the user's fields as soon as the try is sent, before the
		// server has answered.
		Assert.Equal(vChallenge.Id, (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.IdChallengeOffline]);
		Game.RunUntil(() => vChallenge.Tries == 1);
		Player.Run(2);
		// After the server has counted the try, the stored id is back to 0.
		Assert.Equal(0u, (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.IdChallengeOffline]);
	}
}
