/*
 * \file LeaderboardManager.ScoreReports.cs
 * \brief Contains definition of LeaderboardManager class (scores posted and rounds failed).
 */
using System.Collections;
using UnityEngine;

public partial class LeaderboardManager
{
	/*! \brief Set for the leaderboard screen to show the daily challenge's board. */
	public static bool m_DailyChallengeLeaderboard;

	/*! \brief Posts a score ("postscore") on the daily round i_DailyLevelId (when not 0) or on i_LevelId; with
	 *  i_ChallengeId, on that friend's challenge. i_OnRank gets the player's rank, i_OnDone runs after the answer
	 *  (both may be null). A guest's score, or one the server could not be reached for, is kept offline instead.
	 *  i_Rank (always -1: not known yet) is not sent. */
	public void PostScore(uint i_LevelId, uint i_Score, int i_Rank, float i_TimePlayed, int i_Coins, uint i_ChallengeId, uint i_DailyLevelId, Callback<uint> i_OnRank, Callback i_OnDone)
	{
		uint vBoard = i_DailyLevelId != 0 ? i_DailyLevelId : i_LevelId;
		if (!LoginManager.Instance.LoggedInMode)
		{
			AddScoreOffline(vBoard, i_Score, i_Rank, i_TimePlayed, i_Coins, 0, i_ChallengeId, i_DailyLevelId);
			if (i_OnDone != null)
			{
				i_OnDone();
			}
			return;
		}
		Hashtable vParams = new Hashtable();
		vParams["level_id"] = i_LevelId;
		vParams["score"] = i_Score;
		vParams["time"] = i_TimePlayed;
		vParams["coins"] = i_Coins;
		vParams["challenge_id"] = i_ChallengeId;
		vParams["daily_level_id"] = i_DailyLevelId;
		ServerRequestManager.Instance.SendRequest("postscore", vParams, delegate(int i_Result, object i_Data)
		{
			if (i_Result == ServerRequestManager.SUCCESS)
			{
				if (i_OnRank != null)
				{
					i_OnRank(((Hashtable)i_Data)["rank"].PEToUint());
				}
			}
			else if (Unreachable(i_Data))
			{
				AddScoreOffline(vBoard, i_Score, i_Rank, i_TimePlayed, i_Coins, 0, i_ChallengeId, i_DailyLevelId);
			}
			if (i_OnDone != null)
			{
				i_OnDone();
			}
		}, true, true);
	}

	/*! \brief Reports a failed round ("faildailychallenge"): of the daily round i_DailyLevelId, or of a discovery
	 *  level (i_Discovery, id 0). Once the server has it, its time counts in TotalTimePlayed; otherwise (a guest, no
	 *  server) in TotalTimePlayedDiff, and TotalFailOffline counts one more, as for a challenge try. */
	public void FailDailyChallenge(uint i_DailyLevelId, float i_TimePlayed, bool i_Discovery)
	{
		Hashtable vParams = new Hashtable();
		vParams["level_id"] = i_DailyLevelId;
		vParams["time"] = i_TimePlayed;
		vParams["discovery"] = i_Discovery;
		ServerRequestManager.Instance.SendRequest("faildailychallenge", vParams, delegate(int i_Result, object i_Data)
		{
			CurrentUserManager vUser = CurrentUserManager.Instance;
			if (i_Result == ServerRequestManager.SUCCESS)
			{
				vUser[CurrentUserManager.TFieldName.TotalTimePlayed] = (float)vUser[CurrentUserManager.TFieldName.TotalTimePlayed] + i_TimePlayed;
			}
			else
			{
				vUser[CurrentUserManager.TFieldName.TotalTimePlayedDiff] = (float)vUser[CurrentUserManager.TFieldName.TotalTimePlayedDiff] + i_TimePlayed;
				vUser[CurrentUserManager.TFieldName.TotalFailOffline] = (uint)vUser[CurrentUserManager.TFieldName.TotalFailOffline] + 1u;
			}
		}, true, true);
	}

	/*! \brief A failed request's error tells that the server could not be reached (or did not answer in time). */
	public static bool Unreachable(object i_Error)
	{
		Hashtable vError = i_Error as Hashtable;
		uint vId = vError != null ? vError["error_id"].PEToUint() : 0;
		return vId == ServerRequestManager.CLT_ERROR_NO_NET_ACCESS || vId == ServerRequestManager.CLT_ERROR_SERVER_TIMEOUT;
	}
}
