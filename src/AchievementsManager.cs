/*
 * \file AchievementsManager.cs
 * \brief Contains definition of AchievementsManager class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*! \class AchievementsManager
 *  \brief The player's progress (0 to 100 percent) on each achievement, loaded from the login reply
 *  ("achievements": { id: percent }) and raised by the game's reports. Kept in memory; no report goes to the
 *  server (no caller needs one).
 */
public class AchievementsManager : MonoBehaviour
{
	#region Achievement ids
	public static readonly string RampageId = "rampage";
	public static readonly string BombAwayId = "bomb_away";
	public static readonly string HeedMyChallengeId = "heed_my_challenge";
	public static readonly string KingOfTheHillId = "king_of_the_hill";
	public static readonly string ChallengeAcceptedId = "challenge_accepted";
	#endregion

	static AchievementsManager m_Instance;
	Dictionary<string, float> m_Percents = new Dictionary<string, float>();

	public static AchievementsManager Instance
	{
		get { return m_Instance; }
	}

	#region MonoBehaviour
	void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Debug.Log("More than one instance of AchievementsManager.", this);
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

	/*! \brief The logged-in player's progress replaces the one kept. */
	public void LoadAchievements(Hashtable i_LoginResults)
	{
		m_Percents.Clear();
		foreach (DictionaryEntry vEntry in (Hashtable)i_LoginResults["achievements"])
		{
			m_Percents[vEntry.Key.ToString()] = (float)Convert.ToDouble(vEntry.Value);
		}
	}

	/*! \brief Progress only goes up: the kept percent becomes the larger of the two. */
	public void ReportAchievement(string i_AchievementId, float i_Percent)
	{
		float vKnown = AchievementPercentage(i_AchievementId);
		if (i_Percent > vKnown)
		{
			m_Percents[i_AchievementId] = i_Percent;
			if (i_Percent >= 100f)
			{
				Debug.Log("Achievement completed: " + i_AchievementId);
			}
		}
	}

	/*! \brief The percent reached (0 for an achievement never reported). */
	public float AchievementPercentage(string i_AchievementId)
	{
		float vPercent;
		if (m_Percents.TryGetValue(i_AchievementId, out vPercent))
		{
			return vPercent;
		}
		return 0f;
	}
}
