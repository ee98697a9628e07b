// Temporary (Results): the game's own members that a later issue writes for real. Every body throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

public class LevelInfo
{
	public static Color BackgroundColor;
	public static List<Color> Colors;
	public static int Difficulty;
	public static uint LevelId;
	public static string LevelName;
	public static bool NAV_LevelPlayed;
	public static int QtyColors;
	public static uint Score;
	public static List<int> Tags;
	public enum Category
	{
		
	}
}

public partial class LeaderboardManager
{
	public static bool m_DailyChallengeLeaderboard;
	public void FailDailyChallenge(uint dailyLevelId, float timePlayed, bool flag) { throw new NotImplementedException(); }
	public void PostScore(uint levelId, uint score, int rank, float timePlayed, int coins, uint challengeId, uint dailyLevelId, Callback<uint> onRank, Callback onDone) { throw new NotImplementedException(); }
}

public partial class MyGameManager
{
	public List<MyGameManager.LevelConfig> LevelsCreated { get { throw new NotImplementedException(); } }
	public List<MyGameManager.LevelConfig> LevelsDiscovery { get { throw new NotImplementedException(); } }
	public void AddCurrentLevelDiscovery(uint score) { throw new NotImplementedException(); }
	public void FetchDailyChallenge(Callback callback, int remainingAttempts) { throw new NotImplementedException(); }
	public void FetchLevelPlayList(ulong playlist, Callback onSuccess, Callback onError, Callback onOffline) { throw new NotImplementedException(); }
	public int GetIndexLevel(uint levelId, List<MyGameManager.LevelConfig> list) { throw new NotImplementedException(); }
	public int GetIndexNameLevel(string levelName, List<MyGameManager.LevelConfig> list) { throw new NotImplementedException(); }
	public MyGameManager.LevelConfig GetLevel(uint levelId, List<MyGameManager.LevelConfig> list) { throw new NotImplementedException(); }
	public void PrepareFlurryEvent() { throw new NotImplementedException(); }
	public void ReplayLevel() { throw new NotImplementedException(); }
	public void SaveFromPlaylist(bool flag, Callback<bool> callback) { throw new NotImplementedException(); }
	public void SaveGameCreated() { throw new NotImplementedException(); }
	public void SaveGameDiscovery() { throw new NotImplementedException(); }
	public void SaveLevelFromChallenge(Callback<bool> callback) { throw new NotImplementedException(); }
}

public partial class ShopManager
{
	public int[] m_SavingChallengeRewards;
	public uint GetSavingChallengePrice(int tier) { throw new NotImplementedException(); }
}
