/*
 * Drives the challenge screen end to end against a local game server. The constructor gives Ann
 * two in-game friends and a best score of 2500 on one level. Open then logs her in, fetches her
 * friends, adds Dee as a Facebook-only friend and opens the screen on that level the way the
 * publish screen does. The tests press panel buttons and check the panel texts, the
 * daily-challenge line and the challenges the server records. Every test depends on this server
 * state being set up before Open runs.
 */
using System;
using System.Collections;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>The challenge screen: friends challenged on the player's level, in-game and Facebook friends.</summary>
public class ChallengeTests : IDisposable
{
	/// <summary>
	/// The level every challenge here is about; Open makes it the screen's level and Ann's score is
	/// stored on it.
	/// </summary>
	private const uint c_Level = 7;
	private readonly Server m_Server = Server.Start();
	private readonly Account m_Ann;
	private readonly Account m_Bob;
	private readonly Account m_Cid;

	public ChallengeTests()
	{
		m_Ann = m_Server.State.CreateAccount("ann", "ann@example.com", "pw");
		m_Bob = m_Server.State.CreateAccount("bob", "bob@example.com", "pw");
		m_Cid = m_Server.State.CreateAccount("cid", "cid@example.com", "pw");
		m_Server.State.AddFriendship(m_Ann.UserId, m_Cid.UserId);
		m_Server.State.AddFriendship(m_Ann.UserId, m_Bob.UserId);
		// Ann's server-side best on the level becomes the target score that a new challenge is
		// sent with.
		m_Server.State.Scores.Add(new ScoreEntry { UserId = m_Ann.UserId, LevelId = c_Level, Score = 2500 });
	}

	public void Dispose()
	{
		m_Server.Stop();
	}

	/// <summary>
	/// Ann logs in, with the friend list fetched and Dee as Facebook friend (from an earlier Facebook session, now
	/// logged out); then, as the publish screen does, the challenge screen opens on her level.
	/// </summary>
	private ChallengeScreen Open()
	{
		Game.NewRun(m_Server.HostName);
		Game.RunUntil(() => LoginManager.Instance.LoginFsmState == LoginManager.TLoginState.AtNoAccountScreen);
		Game.LogIn("ann@example.com", "pw");
		Game.RunToMainMenu();
		// Dee is Ann's only Facebook friend, so the Facebook side adds exactly one panel after the
		// two in-game friends.
		FacebookAndroid.Configure(true, new Hashtable { { "id", "1001" }, { "name", "Ann" } }, new ArrayList { new Hashtable { { "id", "1004" }, { "name", "Dee" } } });
		FriendManager.Instance.FetchFriends();
		FriendManager.Instance.AddFriendListFacebook(new FriendManager.Friend("1004", string.Empty, "Dee"));
		// Gives the friend fetch a few frames to come back before the screen is opened.
		Player.Run(3);

		// A local level config with the same 2500 best, which the screen formats as "2,500" in its
		// info line.
		MyGameManager.Instance.LevelsDiscovery.Add(new MyGameManager.LevelConfig { m_LevelID = c_Level, m_NameLevel = "Mine", m_HighScore = 2500 });
		MyGameManager.Instance.m_IdLevelChallenge = c_Level;
		ChallengeScreen.s_FromPublish = true;
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.ChallengeScreen);
		return Shown();
	}

	/// <summary>The challenge screen once its list is built.</summary>
	private static ChallengeScreen Shown()
	{
		ChallengeScreen vScreen = null;
		// Waits for the list to be fully built, with three panels and a non-empty info text,
		// because a screen that is only found may still be filling in.
		Game.RunUntil(() => (vScreen = (ChallengeScreen)UnityEngine.Object.FindObjectOfType(typeof(ChallengeScreen))) != null
			&& vScreen.m_ScrollList.Count == 3 && vScreen.m_InfosScreen.Text.Length > 0);
		return vScreen;
	}

	private static ChallengePanel[] Panels(ChallengeScreen i_Screen)
	{
		// Panels come back in list order, so index 0 is the top row.
		return Enumerable.Range(0, i_Screen.m_ScrollList.Count).Select(i => i_Screen.m_ScrollList.GetItem(i).gameObject.GetComponent<ChallengePanel>()).ToArray();
	}

	private static string Infos(string i_Remaining)
	{
		// Builds the screen's two-line info text, challenges remaining and then best score, so
		// tests compare whole strings, including the red markup used for zero.
		return Language.Get("242003") + i_Remaining + "\n" + Language.Get("242004") + "2,500";
	}

	private static bool Tap(ChallengeScreen i_Screen, string i_Method)
	{
		// Includes inactive children, and takes the first button whose handler has the given name.
		return i_Screen.GetComponentsInChildren<UIButton>(true).First(b => b.methodToInvoke == i_Method).Tap();
	}

	[Fact]
	public void ChallengedFriendsComeFirstThenInGameAndFacebookFriendsAreChallenged()
	{
		FriendChallenge vRunning = m_Server.State.AddFriendChallenge(m_Ann.UserId, m_Bob.UserId, c_Level, string.Empty, 2500);
		vRunning.HighScore = 1500;
		// The expected "1d 21h 29" fits a 72-hour window: 72h minus 26h 30m 30s leaves 45h 29m
		// 30s, which is shown as 1 day, 21 hours and 29 minutes.
		vRunning.Start = DateTime.Now.AddHours(-26.5).AddSeconds(-30);
		ChallengeScreen vScreen = Open();
		ChallengePanel[] vPanels = Panels(vScreen);
		// Bob is already challenged on this level, so his row comes first, ahead of Cid and of the
		// Facebook-only Dee.
		Assert.Equal(new[] { "bob", "cid", "Dee" }, vPanels.Select(p => p.m_Nickname.Text));
		Assert.Equal(Language.Get("242006") + "\n1,500", vPanels[0].m_BestScore.Text);
		Assert.Equal(Language.Get("280003") + "\n1d 21h 29", vPanels[0].m_TimeLeft.Text);
		// A friend with a running challenge gets no challenge button.
		Assert.True(vPanels[0].m_BtnChallengeAction.IsHidden());
		Assert.Equal(Infos("5"), vScreen.m_InfosScreen.Text);
		// Only the last row, Dee's, is checked for its bottom line being on the "Debug" layer.
		Assert.Equal(LayerMask.NameToLayer("Debug"), vPanels[2].m_LineBot.layer);

		// One press sends one challenge, whose score to beat is Ann's best.
		Assert.True(vPanels[1].m_BtnChallengeAction.Tap());
		Game.RunUntil(() => vPanels[1].m_Sent.activeSelf);
		FriendChallenge vSent = m_Server.State.FriendChallenges.Single(c => c.ToUserId == m_Cid.UserId);
		Assert.Equal(new[] { m_Ann.UserId, c_Level, 2500u }, new[] { vSent.FromUserId, vSent.LevelId, vSent.TargetScore });
		// One new record next to Bob's running one, so a single press sends exactly one request.
		Assert.Equal(2, m_Server.State.FriendChallenges.Count);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, vPanels[1].m_BtnChallengeAction.controlState);
		// The remaining count drops by one, from 5 to 4.
		Assert.Equal(Infos("4"), vScreen.m_InfosScreen.Text);

		// Logged out of Facebook: the tap logs in, then posts on Dee's wall.
		Assert.False(FacebookAPI.Instance.IsLoggedIn);
		Assert.True(vPanels[2].m_BtnChallengeAction.Tap());
		// The first Graph request is the profile fetch from the Facebook login, which runs before
		// the wall post.
		Assert.Equal("GET me", FacebookAndroid.GraphRequests.First());
		Assert.Equal("1004", FacebookAndroid.Posts.Single().TargetId);
		Assert.True(vPanels[2].m_Sent.activeSelf);

		Assert.True(Tap(vScreen, "FriendListButton_OnClick"));
		Player.Run(2);
		Assert.Equal(ApplicationConfig.SCREEN.FriendAddScreen, ApplicationManager.Instance.CurrentScreen);
		ApplicationManager.Instance.LoadPreviousScreen();
		vScreen = Shown();
		// Only the two in-game rows are compared, sorted, because their order after coming back is
		// not what this test checks.
		Assert.Equal(new[] { "bob", "cid" }, Panels(vScreen).Take(2).Select(p => p.m_Nickname.Text).OrderBy(n => n));
		Assert.True(Tap(vScreen, "BackButton_OnClick"));
		Game.RunToMainMenu();
	}

	[Fact]
	public void TheServerRefusesAChallengeWhenNoneIsLeftTodayOrOneIsRunning()
	{
		// With one challenge a day, and one already sent today to Bob on another level, none are
		// left, so the count is shown as a red 0.
		m_Server.State.ChallengesPerDay = 1;
		m_Server.State.AddFriendChallenge(m_Ann.UserId, m_Bob.UserId, c_Level + 1, string.Empty, 0);
		ChallengeScreen vScreen = Open();
		ChallengePanel[] vPanels = Panels(vScreen);
		Assert.Equal(Infos("[#FF0000]0[#]"), vScreen.m_InfosScreen.Text);

		Assert.True(vPanels[0].m_BtnChallengeAction.Tap());
		Assert.Equal("No available challenges for today", Game.Message());
		// Cid is challenged meanwhile from another device.
		m_Server.State.ChallengesPerDay = 5;
		m_Server.State.AddFriendChallenge(m_Ann.UserId, m_Cid.UserId, c_Level, string.Empty, 0);
		// A refused press leaves the button enabled, so it can be pressed again.
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, vPanels[0].m_BtnChallengeAction.controlState);
		Assert.True(vPanels[0].m_BtnChallengeAction.Tap());
		Assert.Equal("Already in Pending challenge", Game.Message());
		// An unreachable host makes the third press fail on the client. The panel is not marked as
		// sent, and the server still holds only the two challenges it created itself.
		ServerRequestManager.m_HostName = Game.NoServer;
		Assert.True(vPanels[0].m_BtnChallengeAction.Tap());
		Assert.Contains("cannot be reached", Game.Message());
		Assert.False(vPanels[0].m_Sent.activeSelf);
		Assert.Equal(2, m_Server.State.FriendChallenges.Count);
	}
}
