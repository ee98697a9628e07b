/*
 * \file MyGameManager.cs
 * \brief Contains definition of MyGameManager class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/*! \class MyGameManager
 *  \brief The game's session state: the levels, the mode being played and the player's progress through them.
 */
public partial class MyGameManager : MonoBehaviour
{
	#region Structures
	public enum GameplayMode
	{
		QuickPlay, Compete, Daily, Discovery, Challenge, Own, Gallery, CreatedLevel
	}

	public enum TypeScroll
	{
		None
	}

	public class LevelConfig
	{
		public uint m_LevelID;
		public string m_NameLevel;
		public int m_Difficulty;
		public int m_LevelIdVersion;
		public uint m_HighScore;
		public uint m_NbPlayed;
		public int m_NbFriendChallenge;
	}

	public class PlaylistEntry
	{
		public uint m_Cost;
	}
	#endregion

	#region Members
	public bool m_ComeFromGame;
	public uint m_CostAttempt;
	public int m_CostLevelDisco;
	public Transform m_CurrentBloxxContainer;
	public LoadingManager.LevelDataSave m_CurrentLevelData;
	public int m_CurrentQuickPlayQty;
	public TypeScroll m_CurrentScreenPlayCenter;
	public GameplayMode m_GameplayMode;
	public uint m_IdLevelChallenge;
	public uint m_IdLevelDailyChallenge;
	public int m_IndexCurrentPack;
	public int m_IndexPlaylist;
	public bool m_LevelDiscoveryExist;
	public bool m_LevelPackListUpdate;
	public List<PlaylistEntry> m_Playlist = new List<PlaylistEntry>();
	public int m_PlaylistSelect;
	public float[] m_PuzzleCameraDist;
	public float[] m_PuzzleHeight;
	public float[] m_PuzzleRadius;
	public int m_RemainingAttemptDaily;
	public bool m_ReplayDiscovery;
	public bool m_TopTen;
	/*! \brief Seconds between two checks of the server while the player is logged in. */
	public float m_CheckServerDelay = 30f;

	private static MyGameManager m_Instance;
	private List<LevelConfig> m_LevelsOfficial = new List<LevelConfig>();
	#endregion

	#region Properties
	public static MyGameManager Instance
	{
		get { return m_Instance; }
	}

	/*! \brief The official levels that quick play goes through, in order. */
	public List<LevelConfig> LevelsOfficial
	{
		get { return m_LevelsOfficial; }
	}
	#endregion

	void Awake()
	{
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/*! \brief Loads the official levels (Resources/Levels/official: "id;name;difficulty" a line) for quick play. */
	public void LoadGameOfficial()
	{
		m_LevelsOfficial.Clear();
		TextAsset vList = Resources.Load("Levels/official") as TextAsset;
		foreach (string vLine in vList.text.Split('\n'))
		{
			string[] vFields = vLine.Trim().Split(';');
			if (vFields.Length < 3)
			{
				continue;
			}
			LevelConfig vLevel = new LevelConfig();
			vLevel.m_LevelID = uint.Parse(vFields[0], CultureInfo.InvariantCulture);
			vLevel.m_NameLevel = vFields[1];
			vLevel.m_Difficulty = int.Parse(vFields[2], CultureInfo.InvariantCulture);
			m_LevelsOfficial.Add(vLevel);
		}
		m_GameplayMode = GameplayMode.QuickPlay;
		m_CurrentQuickPlayQty = 0;
	}

	/*! \brief Loads the game of a player who is not logged in. */
	public void LoadGame()
	{
		LoadGameOfficial();
	}

	/*! \brief Starts quick play over for the player who just logged in. */
	public void InitQuickPlay()
	{
		LoadGameOfficial();
	}

	/*! \brief Starts watching the server: when it comes back or goes away, the login process starts again. */
	public void InitCheckServer()
	{
		StopCoroutine("CheckServer");
		StartCoroutine("CheckServer");
	}

	private IEnumerator CheckServer()
	{
		while (true)
		{
			yield return new WaitForSeconds(m_CheckServerDelay);
			if (ServerRequestManager.Instance.NetIsAccessible != LoginManager.Instance.OnlineMode)
			{
				LoginManager.Instance.SignalStartLoginProcess();
			}
		}
	}
}
