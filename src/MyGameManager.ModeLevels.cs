/*
 * \file MyGameManager.ModeLevels.cs
 * \brief Contains definition of MyGameManager class (the levels of the modes: the daily challenge, discovery playlists,
 * friend challenges and created levels, the player's saved level lists and the level files).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/*! \class MyGameManager
 *  \brief Level files, under <persistentDataPath>/Level: "<level id>.lvl", a level the server sent
 *  (LoadingManager's text), kept while the player keeps it; "discovery_<user id>.txt" and "created_<user id>.txt",
 *  the player's saved discovery levels and created levels, a level a line:
 *  id;version;high score;times played;friend challenges;difficulty;name.
 */
public partial class MyGameManager
{
	private const string m_LevelFolder = "Level";
	private List<LevelConfig> m_LevelsDiscovery;
	private List<LevelConfig> m_LevelsCreated;
	private string m_LevelListsUser;

	#region Level lists
	/*! \brief The discovery levels the player saved (read from the player's file at the first use). */
	public List<LevelConfig> LevelsDiscovery
	{
		get { LoadLevelLists(); return m_LevelsDiscovery; }
	}

	/*! \brief The levels the player made in the level editor. */
	public List<LevelConfig> LevelsCreated
	{
		get { LoadLevelLists(); return m_LevelsCreated; }
	}

	/*! \brief Index of the level in i_List, -1 when it is not there. */
	public int GetIndexLevel(uint i_LevelId, List<LevelConfig> i_List)
	{
		return i_List.FindIndex(vLevel => vLevel.m_LevelID == i_LevelId);
	}

	public int GetIndexNameLevel(string i_LevelName, List<LevelConfig> i_List)
	{
		return i_List.FindIndex(vLevel => vLevel.m_NameLevel == i_LevelName);
	}

	/*! \brief The level of i_List, or null. */
	public LevelConfig GetLevel(uint i_LevelId, List<LevelConfig> i_List)
	{
		int vIndex = GetIndexLevel(i_LevelId, i_List);
		return vIndex == -1 ? null : i_List[vIndex];
	}

	/*! \brief The level played joins the saved discovery levels (once), played once, with i_Score as high score. */
	public void AddCurrentLevelDiscovery(uint i_Score)
	{
		if (GetIndexLevel(CurrentLevel.m_LevelID, LevelsDiscovery) != -1)
		{
			return;
		}
		CurrentLevel.m_HighScore = i_Score;
		CurrentLevel.m_NbPlayed = 1;
		LevelsDiscovery.Add(CurrentLevel);
	}

	public void SaveGameDiscovery()
	{
		WriteLevels("discovery", LevelsDiscovery);
	}

	public void SaveGameCreated()
	{
		WriteLevels("created", LevelsCreated);
	}

	// The lists are the current user's: read again when the user changes.
	private void LoadLevelLists()
	{
		string vUser = CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString();
		if (m_LevelsDiscovery != null && vUser == m_LevelListsUser)
		{
			return;
		}
		m_LevelListsUser = vUser;
		m_LevelsDiscovery = ReadLevels("discovery");
		m_LevelsCreated = ReadLevels("created");
	}

	private List<LevelConfig> ReadLevels(string i_Kind)
	{
		List<LevelConfig> vList = new List<LevelConfig>();
		string vPath = LevelPath(i_Kind + "_" + m_LevelListsUser + ".txt");
		foreach (string vLine in File.Exists(vPath) ? File.ReadAllLines(vPath) : new string[0])
		{
			string[] vFields = vLine.Split(new char[] { ';' }, 7);
			if (vFields.Length == 7)
			{
				LevelConfig vLevel = new LevelConfig();
				vLevel.m_LevelID = (uint)Number(vFields[0]);
				vLevel.m_LevelIdVersion = (int)Number(vFields[1]);
				vLevel.m_HighScore = (uint)Number(vFields[2]);
				vLevel.m_NbPlayed = (uint)Number(vFields[3]);
				vLevel.m_NbFriendChallenge = (int)Number(vFields[4]);
				vLevel.m_Difficulty = (int)Number(vFields[5]);
				vLevel.m_NameLevel = vFields[6];
				vList.Add(vLevel);
			}
		}
		return vList;
	}

	private static long Number(string i_Text)
	{
		return long.Parse(i_Text, CultureInfo.InvariantCulture);
	}

	private void WriteLevels(string i_Kind, List<LevelConfig> i_List)
	{
		List<string> vLines = new List<string>();
		foreach (LevelConfig vLevel in i_List)
		{
			vLines.Add(string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4};{5};{6}", vLevel.m_LevelID, vLevel.m_LevelIdVersion,
				vLevel.m_HighScore, vLevel.m_NbPlayed, vLevel.m_NbFriendChallenge, vLevel.m_Difficulty, vLevel.m_NameLevel));
		}
		Directory.CreateDirectory(LevelPath(string.Empty));
		File.WriteAllLines(LevelPath(i_Kind + "_" + m_LevelListsUser + ".txt"), vLines.ToArray());
	}

	/*! \brief Buys the level played for the player's saved levels ("savefromplaylist"), at the discovery price, or
	 *  with i_ChallengePrice at the saving price of the current friend challenge; i_Callback(saved). */
	public void SaveFromPlaylist(bool i_ChallengePrice, Callback<bool> i_Callback)
	{
		Hashtable vParams = new Hashtable();
		vParams["level_id"] = CurrentLevel.m_LevelID;
		vParams["level_ver"] = CurrentLevel.m_LevelIdVersion;
		if (i_ChallengePrice)
		{
			vParams["challenge_id"] = FriendManager.Instance.m_CurrentFriendChallenge.ChallengeId;
		}
		SendSave("savefromplaylist", vParams, i_Callback);
	}

	/*! \brief Saves the level of the current friend challenge, won, for free ("savelevelfromchallenge"). */
	public void SaveLevelFromChallenge(Callback<bool> i_Callback)
	{
		Hashtable vParams = new Hashtable();
		vParams["challenge_id"] = FriendManager.Instance.m_CurrentFriendChallenge.ChallengeId;
		SendSave("savelevelfromchallenge", vParams, i_Callback);
	}

	private static void SendSave(string i_Action, Hashtable i_Params, Callback<bool> i_Callback)
	{
		ServerRequestManager.Instance.SendRequest(i_Action, i_Params, delegate(int i_Result, object i_Data)
		{
			i_Callback(i_Result == ServerRequestManager.SUCCESS);
		}, true, true);
	}

	private static string LevelPath(string i_File)
	{
		return Path.Combine(Path.Combine(Application.persistentDataPath, m_LevelFolder), i_File);
	}
	#endregion

	#region Starting the levels of the modes
	/*! \brief The daily challenge ("startdailychallenge"): the server uses one of the player's free tries of the
	 *  round, else the coins pay one (m_CostAttempt, taken here too), and the round's level starts. With neither,
	 *  or no answer, i_Callback runs (may be null) and the wait popup closes. The attempts and their price become
	 *  the server's; i_RemainingAttempts (the caller's count) is not needed. */
	public void FetchDailyChallenge(Callback i_Callback, int i_RemainingAttempts)
	{
		ServerRequestManager.Instance.SendRequest("startdailychallenge", null, delegate(int i_Result, object i_Data)
		{
			Hashtable vReply = i_Data as Hashtable;
			if (i_Result == ServerRequestManager.SUCCESS)
			{
				m_IdLevelDailyChallenge = vReply["level_id"].PEToUint();
				m_RemainingAttemptDaily = vReply["remaining_attempts"].PEToInt();
				m_CostAttempt = vReply["cost_attempt"].PEToUint();
				if ((bool)vReply["paid"])
				{
					CurrentUserManager.Instance.SpendCoins(m_CostAttempt);
				}
				if ((bool)vReply["started"])
				{
					PlayServerLevel(vReply, GameplayMode.Daily);
					return;
				}
			}
			Messenger.Broadcast("WaitPopupDone");
			Call(i_Callback);
		}, true, true);
	}

	/*! \brief The discovery playlists (m_Playlist; a playlist's id is its index there) and the price of saving a
	 *  discovery level (m_CostLevelDisco); then i_Callback (may be null). */
	public void FetchPlaylists(Callback i_Callback)
	{
		ServerRequestManager.Instance.SendRequest("getplaylists", null, delegate(int i_Result, object i_Data)
		{
			if (i_Result == ServerRequestManager.SUCCESS)
			{
				Hashtable vReply = (Hashtable)i_Data;
				m_Playlist.Clear();
				foreach (Hashtable vEntry in (ArrayList)vReply["playlists"])
				{
					PlaylistEntry vPlaylist = new PlaylistEntry();
					vPlaylist.m_Cost = vEntry["cost"].PEToUint();
					m_Playlist.Add(vPlaylist);
				}
				m_CostLevelDisco = vReply["save_cost"].PEToInt();
			}
			Call(i_Callback);
		}, true, true);
	}

	/*! \brief The next level of playlist i_Playlist ("getlevelplaylist"; the server takes its cost): i_OnSuccess
	 *  runs, then the level starts. Otherwise the wait popup closes, and a refusal calls i_OnError, no server
	 *  i_OnOffline (each may be null). */
	public void FetchLevelPlayList(ulong i_Playlist, Callback i_OnSuccess, Callback i_OnError, Callback i_OnOffline)
	{
		Hashtable vParams = new Hashtable();
		vParams["playlist_id"] = i_Playlist;
		ServerRequestManager.Instance.SendRequest("getlevelplaylist", vParams, delegate(int i_Result, object i_Data)
		{
			if (i_Result == ServerRequestManager.SUCCESS)
			{
				Call(i_OnSuccess);
				PlayServerLevel((Hashtable)i_Data, GameplayMode.Discovery);
			}
			else
			{
				Messenger.Broadcast("WaitPopupDone");
				Call(LeaderboardManager.Unreachable(i_Data) ? i_OnOffline : i_OnError);
			}
		}, true, true);
	}

	/*! \brief Plays a challenge a friend sent (FriendManager.m_MyChallengeList): it becomes the current challenge,
	 *  its level comes from the server ("getlevel"). */
	public void PlayChallenge(FriendManager.FriendChallenged i_Challenge)
	{
		FriendManager.Instance.m_CurrentFriendChallenge = i_Challenge;
		m_IdLevelChallenge = uint.Parse(i_Challenge.LevelId, CultureInfo.InvariantCulture);
		Hashtable vParams = new Hashtable();
		vParams["level_id"] = m_IdLevelChallenge;
		ServerRequestManager.Instance.SendRequest("getlevel", vParams, delegate(int i_Result, object i_Data)
		{
			if (i_Result == ServerRequestManager.SUCCESS)
			{
				PlayServerLevel((Hashtable)i_Data, GameplayMode.Challenge);
			}
			else
			{
				Messenger.Broadcast("WaitPopupDone");
			}
		}, true, true);
	}

	/*! \brief The level editor's play of the level LevelInfo names, with its blocks i_Data: the level joins the
	 *  created levels the first time (by name). */
	public void PlayCreatedLevel(LoadingManager.LevelDataSave i_Data)
	{
		LevelConfig vLevel = LevelsCreated.Find(vCreated => vCreated.m_NameLevel == LevelInfo.LevelName);
		if (vLevel == null)
		{
			vLevel = new LevelConfig();
			vLevel.m_NameLevel = LevelInfo.LevelName;
			LevelsCreated.Add(vLevel);
		}
		vLevel.m_LevelID = LevelInfo.LevelId;
		vLevel.m_Difficulty = LevelInfo.Difficulty;
		m_GameplayMode = GameplayMode.CreatedLevel;
		PlayLevel(vLevel, i_Data);
	}

	/*! \brief The level played starts again, in the same mode (saved since, its file now stays). */
	public void ReplayLevel()
	{
		m_LevelDiscoveryExist |= GetIndexLevel(CurrentLevel.m_LevelID, LevelsDiscovery) != -1;
		PlayLevel(CurrentLevel, m_CurrentLevelData);
	}

	// A level the server sent ({ level_id, name, difficulty, version, data }) starts in i_Mode; its file is written. A
	// saved discovery level is played with its saved entry (m_LevelDiscoveryExist: its file stays whatever the result).
	private void PlayServerLevel(Hashtable i_Level, GameplayMode i_Mode)
	{
		uint vId = i_Level["level_id"].PEToUint();
		Directory.CreateDirectory(LevelPath(string.Empty));
		File.WriteAllText(LevelPath(vId + ".lvl"), (string)i_Level["data"]);
		LevelConfig vLevel = GetLevel(vId, LevelsDiscovery);
		m_LevelDiscoveryExist = vLevel != null;
		if (vLevel == null)
		{
			vLevel = new LevelConfig();
			vLevel.m_LevelID = vId;
			vLevel.m_NameLevel = (string)i_Level["name"];
			vLevel.m_Difficulty = i_Level["difficulty"].PEToInt();
			vLevel.m_LevelIdVersion = i_Level["version"].PEToInt();
		}
		m_GameplayMode = i_Mode;
		Messenger.Broadcast("WaitPopupDone");
		PlayLevel(vLevel, LoadingManager.ReadLevel((string)i_Level["data"]));
	}

	private static void Call(Callback i_Callback)
	{
		if (i_Callback != null)
		{
			i_Callback();
		}
	}
	#endregion

	/*! \brief Sent when the player gives up a failed level (the discovery and friend-challenge fail popups). */
	public void PrepareFlurryEvent()
	{
		Dictionary<string, string> vParams = new Dictionary<string, string>();
		vParams.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));
		vParams.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString());
		vParams.Add("P3", CurrentLevel.m_NameLevel);
		vParams.Add("P4", m_GameplayMode.ToString());
		vParams.Add("P5", RefManager.Instance.m_BasePuzzle.GetPercent + " % Complete");
		FlurryManager.Instance.SendEventWithParam("Puzzle Quit", vParams);
	}

	// The victory and fail popups belong to the level played: they go when another scene loads.
	void OnLevelWasLoaded(int i_Level)
	{
		if (PopupManager.Instance == null)
		{
			return;
		}
		foreach (AbstractPopup vPopup in PopupManager.Instance.GetComponentsInChildren<AbstractPopup>(true))
		{
			if (vPopup is VictoryAbstractPopup || vPopup is VictoryDailyFailPopup || vPopup is VictoryDiscoveryFailPopup || vPopup is VictoryFriendFailPopup)
			{
				Destroy(vPopup.gameObject);
			}
		}
	}
}
