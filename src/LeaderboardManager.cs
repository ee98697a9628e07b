/*
 * \file LeaderboardManager.cs
 * \brief Contains definition of LeaderboardManager class (rewards and scores kept offline).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*! \class LeaderboardManager
 *  \brief The leaderboard rewards the server announces at login, and the scores made offline, kept until the
 *  next online login sends them.
 *
 * Rewards come with the login and session replies ("rewards": [ { type, level_id, rank, coins } ]); their
 * coins are already on the account the server sends, so they are only shown (once, by ShowRewards). Scores
 * made offline are kept in memory (AddScoreOffline) until SendScoreOffline sends them ("sendscoreoffline",
 * whose server adds their coins to the account) or DiscardOfflineChanges drops them.
 */
public partial class LeaderboardManager : MonoBehaviour
{
	private class Reward
	{
		public string m_Type;
		public uint m_LevelId;
		public int m_Rank;
		public int m_Coins;
	}

	private class OfflineScore
	{
		public uint m_LevelId;
		public uint m_Score;
		public float m_TimePlayed;
		public int m_Coins;
	}

	public bool m_RewardsDone;

	static LeaderboardManager m_Instance;
	List<Reward> m_Rewards = new List<Reward>();
	List<OfflineScore> m_OfflineScores = new List<OfflineScore>();

	public static LeaderboardManager Instance
	{
		get { return m_Instance; }
	}

	#region MonoBehaviour
	void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Debug.Log("More than one instance of LeaderboardManager.", this);
			Destroy(this);
			return;
		}
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion

	#region Rewards
	/*! \brief Takes the rewards of a login or session reply; new rewards are shown by the next ShowRewards. */
	public void FetchRewardLeaderboard(int i_ResultCode, Hashtable i_Results)
	{
		if (i_ResultCode != ServerRequestManager.SUCCESS || i_Results == null)
		{
			return;
		}
		ArrayList vRewards = i_Results["rewards"] as ArrayList;
		if (vRewards == null)
		{
			return;
		}
		foreach (object vItem in vRewards)
		{
			Hashtable vReward = vItem as Hashtable;
			if (vReward == null)
			{
				continue;
			}
			m_Rewards.Add(new Reward()
			{
				m_Type = vReward["type"] as string ?? string.Empty,
				m_LevelId = vReward["level_id"].PEToUint(),
				m_Rank = vReward["rank"].PEToInt(),
				m_Coins = vReward["coins"].PEToInt(),
			});
		}
		if (m_Rewards.Count > 0)
		{
			m_RewardsDone = false;
		}
		Debug.Log("LeaderboardManager: " + m_Rewards.Count + " reward(s) to show.");
	}

	/*! \brief Shows the rewards not shown yet in one message popup, then m_RewardsDone. */
	public void ShowRewards()
	{
		if (m_Rewards.Count > 0)
		{
			string vText = "Leaderboard rewards!";
			foreach (Reward vReward in m_Rewards)
			{
				string vBoard = vReward.m_Type == "daily" ? "Daily challenge" : "Level " + vReward.m_LevelId;
				vText += "\n" + vBoard + ": rank " + vReward.m_Rank + ", +" + vReward.m_Coins + " coins";
			}
			m_Rewards.Clear();
			PopupManager.ShowPopupMessage(new PopupManager.MessageDisplay()
			{
				m_Description = vText,
				m_TextBtnConfirm = "OK",
			});
		}
		m_RewardsDone = true;
	}
	#endregion

	#region Offline scores
	/*! \brief Keeps a score made offline (VictoryDailyPopup: the daily challenge level id as i_LevelId). Only the
	 *  level, score, time and coins are kept; the rank (always -1 offline), i_Arg6, the challenge id and the
	 *  daily level id are not. */
	public void AddScoreOffline(uint i_LevelId, uint i_Score, int i_Rank, float i_TimePlayed, int i_Coins, int i_Arg6, uint i_ChallengeId, uint i_DailyLevelId)
	{
		m_OfflineScores.Add(new OfflineScore()
		{
			m_LevelId = i_LevelId,
			m_Score = i_Score,
			m_TimePlayed = i_TimePlayed,
			m_Coins = i_Coins,
		});
		Debug.Log("LeaderboardManager: score " + i_Score + " on level " + i_LevelId + " kept offline.");
	}

	/*! \brief The coins of the scores kept offline. */
	public uint CoinsEarnedOffline()
	{
		uint vCoins = 0;
		foreach (OfflineScore vScore in m_OfflineScores)
		{
			if (vScore.m_Coins > 0)
			{
				vCoins += (uint)vScore.m_Coins;
			}
		}
		return vCoins;
	}

	/*! \brief Sends the scores kept offline ("sendscoreoffline"); once the server took them they are dropped and
	 *  their coins added to the player's. On a failure they stay for the next login. */
	public IEnumerator SendScoreOffline()
	{
		if (m_OfflineScores.Count == 0 || ServerRequestManager.Instance == null)
		{
			yield break;
		}
		List<OfflineScore> vSent = new List<OfflineScore>(m_OfflineScores);
		ArrayList vScores = new ArrayList();
		foreach (OfflineScore vScore in vSent)
		{
			Hashtable vEntry = new Hashtable();
			vEntry["level_id"] = vScore.m_LevelId;
			vEntry["score"] = vScore.m_Score;
			vEntry["time"] = vScore.m_TimePlayed;
			vEntry["coins"] = vScore.m_Coins;
			vScores.Add(vEntry);
		}
		Hashtable vParameters = new Hashtable();
		vParameters["scores"] = vScores;

		bool vDone = false;
		int vResult = 0;
		ServerRequestManager.Instance.SendRequest("sendscoreoffline", vParameters, delegate(int i_Result, object i_Data)
		{
			vResult = i_Result;
			vDone = true;
		}, true, true);
		while (!vDone)
		{
			yield return null;
		}

		if (vResult == ServerRequestManager.SUCCESS)
		{
			uint vCoins = 0;
			foreach (OfflineScore vScore in vSent)
			{
				m_OfflineScores.Remove(vScore);
				if (vScore.m_Coins > 0)
				{
					vCoins += (uint)vScore.m_Coins;
				}
			}
			if (vCoins > 0 && CurrentUserManager.Instance != null)
			{
				CurrentUserManager.Instance.AddCoins(vCoins);
			}
			Debug.Log("LeaderboardManager: " + vSent.Count + " offline score(s) sent, " + vCoins + " coin(s).");
		}
		else
		{
			Debug.Log("LeaderboardManager: offline scores not sent; kept for the next login.");
		}
	}

	/*! \brief Drops the scores kept offline (their coins are lost). */
	public void DiscardOfflineChanges()
	{
		m_OfflineScores.Clear();
	}
	#endregion
}
