/*
 * Plays whole levels in the daily, discovery, friend challenge, level editor and guest modes. It
 * checks the result popups, the coins in the game and on the local server, the level files kept on
 * the device and the server's records. The constructor seeds Ann with 500 coins, four levels built
 * from one level file and a two-level playlist costing 20. Each test calls Start and starts a
 * level as a screen would, then Play and Result take it to its popup. Dispose stops the server and
 * fails the test on any logged error or exception.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Results of the daily, discovery, friend challenge and level editor modes: Ann logs in, opens the play
/// center, a level starts as the absent screens would start it, and is won or lost by play.
/// </summary>
public class ResultsTests : IDisposable
{
	private readonly Server m_Server = Server.Start();
	private readonly Account m_Ann;
	/// <summary>
	/// Every seeded level uses this same text, so the same play wins each of them.
	/// </summary>
	private readonly string m_LevelText = File.ReadAllText(Path.Combine(Resources.Root, "Levels", "1.txt"));

	public ResultsTests()
	{
		m_Ann = m_Server.State.CreateAccount("ann", "ann@example.com", "pw");
		m_Ann.Coins = 500;
		// The ids matter to the tests: 1 comes back as the daily challenge, 11 and 12 make up the
		// playlist, and 21 is the level of Bob's challenges.
		m_Server.State.AddLevel(1, "Daily flag", 0, m_LevelText);
		m_Server.State.AddLevel(11, "Disco", 0, m_LevelText);
		m_Server.State.AddLevel(12, "Disco two", 0, m_LevelText);
		m_Server.State.AddLevel(21, "Bob's flag", 0, m_LevelText);
		Playlist vPlaylist = new Playlist { Name = "New", Cost = 20 };
		vPlaylist.LevelIds.AddRange(new uint[] { 11, 12 });
		m_Server.State.Playlists.Add(vPlaylist);
	}

	public void Dispose()
	{
		m_Server.Stop();
		// Checked after the server stopped, so an error logged at any point of the test, shutdown
		// included, fails it.
		Assert.DoesNotContain(Debug.Logged, l => l.StartsWith("Error") || l.Contains("Exception"));
	}

	#region Helpers
	private static BasePuzzle Puzzle { get { return RefManager.Instance.m_BasePuzzle; } }

	private static uint Coins { get { return (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin]; } }

	// The player's coins in the game and on the server.
	private void AssertCoins(uint i_Game, long i_Server)
	{
		// Both numbers sit in one array, so a failure shows the game and server counts side by
		// side.
		Assert.Equal(new long[] { i_Game, i_Server }, new long[] { Coins, m_Ann.Coins });
	}

	private static bool LevelFile(string i_Name)
	{
		// Downloaded level files live in the Level folder under the persistent data path.
		return File.Exists(Path.Combine(Application.persistentDataPath, "Level", i_Name));
	}

	/// <summary>Ann (or a guest) at the main menu, tutorials done; Ann opens the play center.</summary>
	private MainMenuScreen Start(bool i_Guest = false)
	{
		Game.NewRun(m_Server.HostName);
		LoginManager vLogin = LoginManager.Instance;
		Game.RunUntil(() => vLogin.LoginFsmState == LoginManager.TLoginState.AtNoAccountScreen);
		if (i_Guest)
		{
			vLogin.SignalPlayUnlogged();
		}
		else
		{
			Game.LogIn("ann@example.com", "pw");
		}
		MainMenuScreen vMenu = Game.RunToMainMenu();
		// Every tutorial step is marked done once the menu is up, so tutorial popups stay out of
		// the way of the result popups. A test that wants one resets its key afterwards.
		foreach (string vStep in Enum.GetNames(typeof(TutorialManager.Steps)))
		{
			PlayerPrefs.SetInt("Tutorial" + vStep, 1);
		}
		// Only a logged-in player opens the play center; the guest test plays from the main menu.
		if (!i_Guest)
		{
			Assert.True(Game.MenuButton(vMenu, "ButtonPlayCenterOnClick").Tap());
			Player.Run(2);
		}
		return vMenu;
	}

	private static void Left<T>(ApplicationConfig.SCREEN i_Screen) where T : Component
	{
		// Returns once the given screen is current and no popup of type T remains.
		Game.RunUntil(() => ApplicationManager.Instance.CurrentScreen == i_Screen && Game.Popup<T>() == null);
	}

	// Bob's challenge to Ann on level 21.
	private FriendChallenge Challenge(uint i_Target, int i_Tier)
	{
		// i_Target is the score Ann must reach. The tier, set after creation, decides the save
		// price the tests see, such as 300 coins for tier 3.
		FriendChallenge vChallenge = m_Server.State.AddFriendChallenge(m_Server.State.CreateAccount("bob", "bob@example.com", "pw").UserId, m_Ann.UserId, 21, "Bob's flag", i_Target);
		vChallenge.Tier = i_Tier;
		return vChallenge;
	}

	/// <summary>Past the power-ups popup and the tap: won by play, or lost (three laps), or ended by a debug key.</summary>
	private static void Play(bool i_Win, KeyCode i_Cheat = KeyCode.None)
	{
		// Waits for the game scene and its power-ups popup, then starts play without power-ups.
		Game.RunUntil(() => Application.loadedLevelName == GameScene.Name && Game.Popup<PowerUpsPopup>() != null);
		Game.TapPopupButton(Game.Popup<PowerUpsPopup>(), "ButtonPlayOnTap");
		PlayTests.TapToStart();
		// A debug key ends the round at once. Without one, a loss is left to run out on its own
		// while Result waits for the popup.
		if (i_Cheat != KeyCode.None)
		{
			PlayTests.Tap(i_Cheat);
		}
		else if (i_Win)
		{
			PlayTests.PlayToTheEnd();
		}
	}

	private static T Result<T>() where T : Component
	{
		// The long limit covers a lost round, which runs until its laps are used up. The extra 4.5
		// seconds let the popup's animation, and any popup that follows it, finish.
		Game.RunUntil(() => Game.Popup<T>() != null, 1500);
		Player.RunSeconds(4.5f);
		return Game.Popup<T>();
	}

	private static void Confirm()
	{
		Game.TapPopupButton(Game.Popup<ConfirmPopup>(), "ButtonYesOnTap");
	}
	#endregion

	[Fact]
	public void DailyChallengeWonRankedAndRetriedThenLostAndQuit()
	{
		Account vBob = m_Server.State.CreateAccount("bob", "bob@example.com", "pw");
		// Bob's score of 1,000,000 is on the daily level before Ann plays.
		m_Server.State.AddScore(new ScoreEntry { UserId = vBob.UserId, LevelId = 1, Score = 1000000 });
		Start();
		// Reset after Start marked every tutorial done, so the coins tutorial appears after this
		// win.
		PlayerPrefs.SetInt("TutorialCoins", 0);
		MyGameManager.Instance.FetchDailyChallenge(null, MyGameManager.Instance.m_RemainingAttemptDaily);
		Play(true);

		VictoryDailyPopup vWin = Result<VictoryDailyPopup>();
		Assert.Equal(Language.Get("376003").Replace("<levelname>", "Daily flag"), vWin.m_TextNameLevel.Text);
		Assert.Contains("Daily flag", vWin.m_TextNameLevel.Text);
		Assert.True(vWin.m_NewRecord.activeSelf);
		Assert.Equal("2", vWin.m_PlayerElapsed.Text);
		Assert.Equal(100f, AchievementsManager.Instance.AchievementPercentage(AchievementsManager.KingOfTheHillId));
		// The win adds 10 coins to the 500 seeded, in the game and on the server alike.
		AssertCoins(510, 510);
		Assert.Equal(Language.Get("376009").Replace("{0}", "2"), vWin.m_CoinOrAttemp.Text);
		// The coins tutorial comes once the victory animation is over.
		Game.TapPopupButton(Game.Popup<TutorialPopupAnimated>(), "ButtonConfirmOnTap");

		// A free try again: the level starts over, then is lost.
		Game.TapPopupButton(vWin, "ButtonRestartOnTap");
		Play(false);
		VictoryDailyFailPopup vFail = Result<VictoryDailyFailPopup>();
		Assert.Null(Game.Popup<VictoryDailyPopup>());
		Assert.Equal("0%", vFail.m_Percent.Text);
		Assert.Equal(Language.Get("376008").Replace("{0}", "1"), vFail.m_CoinOrAttemp.Text);
		// The loss is recorded on the server once, for level 1.
		Assert.Single(m_Server.State.Fails, f => f.LevelId == 1);

		// Quitting asks for confirmation, then leads back to the play center.
		Game.TapPopupButton(vFail, "ButtonQuitOnTap");
		Confirm();
		Left<VictoryDailyFailPopup>(ApplicationConfig.SCREEN.PlayCenterScreen);
	}

	[Fact]
	public void DiscoveryLevelWonVotedSavedReplayedLostThenTheNextOneQuit()
	{
		Start();
		MyGameManager vGame = MyGameManager.Instance;
		vGame.FetchPlaylists(null);
		Game.RunUntil(() => vGame.m_Playlist.Count == 1);
		vGame.m_IndexPlaylist = vGame.m_PlaylistSelect = 0;
		// The callback spends the playlist's 20-coin cost once the level list has come.
		vGame.FetchLevelPlayList(0, () => CurrentUserManager.Instance.SpendCoins(vGame.m_Playlist[0].m_Cost), null, null);
		Play(true);

		VictoryDiscoveryPopup vWin = Result<VictoryDiscoveryPopup>();
		Assert.Equal("Disco", vWin.m_TextNameLevel.Text);
		Assert.Equal("^ 50", vWin.m_BtnTextSaveLevel.Text);
		Assert.Equal("^ 20", vWin.m_BtnTextNewLevel.Text);
		// Expected here are 490 in the game and 480 on the server. Each later step takes the same
		// amount from both.
		AssertCoins(490, 480);
		Game.TapPopupButton(Game.Popup<VotePopup>(), "ButtonLikeOnTap");
		Game.RunUntil(() => m_Server.State.Levels[11].Likes == 1);

		Game.TapPopupButton(vWin, "SaveLevelButton_OnClick");
		Confirm();
		Game.RunUntil(() => vGame.LevelsDiscovery.Count == 1);
		// Saving costs the 50 shown on the button: 490 − 50 = 440 and 480 − 50 = 430.
		AssertCoins(440, 430);
		Assert.Contains(11u, m_Server.State.SavedLevelsOf(m_Ann.UserId));
		// The save button is hidden once the level is saved.
		Assert.False(vWin.m_BtnTextSaveLevel.spriteText.transform.parent.gameObject.activeSelf);
		// The saved line begins with the level id 11 and ends this prefix with the name Disco.
		Assert.StartsWith("11;1;" + Puzzle.GetScore + ";1;0;0;Disco", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Level", "discovery_" + m_Ann.UserId + ".txt")));

		// Replayed, lost; the playlist's next level is paid, the saved level's file stays.
		Game.TapPopupButton(vWin, "ButtonRestartOnClick");
		Play(false);
		VictoryDiscoveryFailPopup vFail = Result<VictoryDiscoveryFailPopup>();
		Assert.Equal("^ 20", vFail.m_NextLevel.Text);
		// This fail is recorded under level id 0.
		Assert.Single(m_Server.State.Fails, f => f.LevelId == 0);
		Game.TapPopupButton(vFail, "NextLevelButton_OnClick");
		Play(false);
		Assert.Equal("Disco two", vGame.CurrentLevel.m_NameLevel);
		// The next level costs the 20 shown: 440 − 20 = 420 and 430 − 20 = 410.
		AssertCoins(420, 410);
		Assert.True(LevelFile("11.lvl") && LevelFile("12.lvl"));

		Game.TapPopupButton(Result<VictoryDiscoveryFailPopup>(), "ButtonQuitOnTap");
		Confirm();
		// Quitting deletes the unsaved level 12's file while the saved level 11's file stays, and
		// it logs a Puzzle Quit event.
		Assert.False(LevelFile("12.lvl"));
		Assert.Contains(AndroidJavaObject.Calls, c => c.Method == "logEventFlurry" && (string)c.Args[0] == "Puzzle Quit");
		Left<VictoryDiscoveryFailPopup>(ApplicationConfig.SCREEN.PlayCenterScreen);
	}

	[Fact]
	public void FriendChallengeLostRetriedThenWonRewardedAndSavedForFree()
	{
		// A target of 1 means any finished play wins; the tier is 2.
		FriendChallenge vChallenge = Challenge(1, 2);
		Start();
		FriendManager vFriends = FriendManager.Instance;
		vFriends.FetchMyChallenge(null);
		// Waits until the list holds exactly one challenge and its id is filled in.
		Game.RunUntil(() => vFriends.m_MyChallengeList != null && vFriends.m_MyChallengeList.Length == 1 && vFriends.m_MyChallengeList[0].ChallengeId != null);
		MyGameManager.Instance.PlayChallenge(vFriends.m_MyChallengeList[0]);
		Play(false);

		VictoryFriendFailPopup vFail = Result<VictoryFriendFailPopup>();
		// The server counted one try for the loss.
		Assert.Equal(1, vChallenge.Tries);
		Game.TapPopupButton(vFail, "ButtonRestartOnTap");
		Play(true);

		VictoryFriendPopup vWin = Result<VictoryFriendPopup>();
		Assert.Equal(Language.Get("374001"), vWin.m_TextTitle.Text);
		// The win earns 110 coins: 500 + 110 = 610 on both sides.
		Assert.Equal("110", vWin.m_PlayerEarned.Text);
		Assert.True(vChallenge.Rewarded);
		Assert.Equal((uint)Puzzle.GetScore, vChallenge.HighScore);
		AssertCoins(610, 610);
		// After a win the retry is disabled and the save price is hidden. Saving is then free, so
		// the coins stay at 610.
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, vWin.m_Retry.controlState);
		Assert.False(vWin.m_Savelevel.spriteText.transform.parent.gameObject.activeSelf);

		Game.TapPopupButton(vWin, "SaveLevelButton_OnClick");
		Confirm();
		Game.RunUntil(() => MyGameManager.Instance.LevelsDiscovery.Count == 1);
		Assert.Contains(21u, m_Server.State.SavedLevelsOf(m_Ann.UserId));
		AssertCoins(610, 610);
		Game.TapPopupButton(vWin, "ButtonQuitOnTap");
		Confirm();
		Left<VictoryFriendPopup>(ApplicationConfig.SCREEN.PlayCenterScreen);
		Assert.True(LevelFile("21.lvl"));

		// Won again from the challenge list: the server pays the reward again, as the game does.
		MyGameManager.Instance.PlayChallenge(vFriends.m_MyChallengeList[0]);
		Play(true);
		vWin = Result<VictoryFriendPopup>();
		uint vEarned = uint.Parse(vWin.m_PlayerEarned.Text);
		// The second win pays more than 100 coins again, added in both places.
		Assert.True(vEarned > 100u);
		AssertCoins(610 + vEarned, 610 + vEarned);
	}

	[Fact]
	public void CreatedLevelWonFromTheEditorReplayedThenBackToTheEditor()
	{
		Start();
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.LevelEditorScreen);
		// LevelInfo carries the created level's id and name into the result; no server level has
		// id 31.
		LevelInfo.LevelId = 31;
		LevelInfo.LevelName = "My flag";
		LevelInfo.NAV_LevelPlayed = true;
		MyGameManager.Instance.PlayCreatedLevel(LoadingManager.ReadLevel(m_LevelText));
		Play(true);

		VictoryLevelEditorPopup vWin = Result<VictoryLevelEditorPopup>();
		uint vScore = (uint)Puzzle.GetScore;
		MyGameManager.LevelConfig vLevel = MyGameManager.Instance.LevelsCreated.Single();
		Assert.Equal("My flag", vWin.m_TextNameLevel.Text);
		Assert.True(vWin.m_NewRecord.activeSelf);
		// The first win sets the high score and LevelInfo.Score to the score and the play count to
		// 1. The server stores that score with no coins.
		Assert.Equal(new[] { vScore, 1u, vScore }, new[] { vLevel.m_HighScore, vLevel.m_NbPlayed, LevelInfo.Score });
		Assert.Single(m_Server.State.Scores, s => s.LevelId == 31 && s.Score == vScore && s.Coins == 0);

		// A replay that does not beat the best: no record.
		vLevel.m_HighScore = 1000000;
		Game.TapPopupButton(vWin, "ButtonRestartOnTap");
		Play(true);
		vWin = Result<VictoryLevelEditorPopup>();
		Assert.False(vWin.m_NewRecord.activeSelf);
		Assert.Equal(new[] { 1000000u, 2u }, new[] { vLevel.m_HighScore, vLevel.m_NbPlayed });

		Game.TapPopupButton(vWin, "ButtonQuitOnTap");
		Confirm();
		// Quitting a created level goes back to the level editor, not the play center.
		Left<VictoryLevelEditorPopup>(ApplicationConfig.SCREEN.LevelEditorScreen);
	}

	[Fact]
	public void DailyTriesThenCoinsThenNoneAndScoresKeptOfflineWithoutServer()
	{
		// One free daily attempt and 150 coins: the first loss uses the attempt, and the retry
		// then costs 100 coins.
		m_Server.State.DailyAttempts = 1;
		m_Ann.Coins = 150;
		Start();
		MyGameManager.Instance.FetchDailyChallenge(null, 0);
		// Q ends the round as a loss.
		Play(false, KeyCode.Q);
		VictoryDailyFailPopup vFail = Result<VictoryDailyFailPopup>();
		Assert.Equal("^  100", vFail.m_CoinOrAttemp.Text);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, vFail.m_CoinOrAttemp.controlState);

		// The coins pay a try; then neither a try nor the coins: the button is disabled.
		Game.TapPopupButton(vFail, "ButtonRestartOnTap");
		Play(false, KeyCode.Q);
		vFail = Result<VictoryDailyFailPopup>();
		// 150 − 100 = 50 is left, below the 100 a retry costs. So the retry button is disabled,
		// and a direct fetch is refused with the coins unchanged.
		AssertCoins(50, 50);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, vFail.m_CoinOrAttemp.controlState);
		bool vRefused = false;
		MyGameManager.Instance.FetchDailyChallenge(() => vRefused = true, 0);
		Game.RunUntil(() => vRefused);
		AssertCoins(50, 50);

		Game.TapPopupButton(vFail, "ButtonSeeLeaderboardOnClick");
		Left<VictoryDailyFailPopup>(ApplicationConfig.SCREEN.LevelLeaderboardScreen);
		// The leaderboard opens on the daily challenge board.
		Assert.True(LeaderboardManager.m_DailyChallengeLeaderboard);

		// The server gone: a score is kept offline, a failed round counted offline.
		m_Server.Stop();
		// With the server stopped, the posted score's 30 coins and the failed round are counted in
		// the user's offline fields.
		LeaderboardManager.Instance.PostScore(1, 700, -1, 12f, 30, 0, 0, null, null);
		LeaderboardManager.Instance.FailDailyChallenge(1, 5f, false);
		Game.RunUntil(() => (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.TotalFailOffline] == 1u);
		Game.RunUntil(() => LeaderboardManager.Instance.CoinsEarnedOffline() == 30u);
	}

	[Fact]
	public void ChallengeLostOnScoreCostsTheTierPriceToSave()
	{
		// The target of 1,000,000 is out of reach; the tier is 3.
		FriendChallenge vChallenge = Challenge(1000000, 3);
		Start();
		MyGameManager.Instance.PlayChallenge(new FriendManager.FriendChallenged { ChallengeId = vChallenge.Id.ToString(), LevelId = "21", TargetScore = 1000000, Tier = 3 });
		// A ends the round early, so the score falls short and the challenge is lost.
		Play(true, KeyCode.A);

		VictoryFriendPopup vWin = Result<VictoryFriendPopup>();
		Assert.Equal(Language.Get("373001"), vWin.m_TextTitle.Text);
		// A loss shows the tier's 300-coin save price, leaves retry enabled and pays no reward.
		Assert.Equal("^ 300", vWin.m_Savelevel.Text);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, vWin.m_Retry.controlState);
		Assert.False(vChallenge.Rewarded);
		Game.TapPopupButton(vWin, "SaveLevelButton_OnClick");
		Confirm();
		Game.RunUntil(() => MyGameManager.Instance.LevelsDiscovery.Count == 1);
		// After the 300-coin save, the coins stand at 210 in the game and on the server.
		AssertCoins(210, 210);
	}

	[Fact]
	public void AGuestsFirstWinAsksToRegister()
	{
		MainMenuScreen vMenu = Start(true);
		Assert.True(Game.MenuButton(vMenu, "ButtonGameOnClick").Tap());
		Game.RunUntil(() => Application.loadedLevelName == GameScene.Name);
		// No power-ups are given for the round.
		Tweaker.Instance.m_PowerUpBase = new Block.BlockType[0];
		Player.Run(3);
		PlayTests.TapToStart();
		PlayTests.PlayToTheEnd();
		Game.RunUntil(() => Game.Popup<RegistrationPopup>() != null, 300);
		Game.TapPopupButton(Game.Popup<RegistrationPopup>(), "ButtonRegisterOnTap");
		// Registering closes the victory popup and moves login to its registration screen.
		Game.RunUntil(() => LoginManager.Instance.LoginFsmState == LoginManager.TLoginState.AtRegistrationScreen && Game.Popup<VictoryOfficialPopup>() == null);
	}
}
