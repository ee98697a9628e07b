/*
 * \file MyGameManager.CurrentLevel.cs
 * \brief Contains definition of MyGameManager class (the level played and how it starts).
 */
using UnityEngine;

/*! \class MyGameManager
 *  \brief Quick play goes through the official levels in order (m_CurrentQuickPlayQty is the index of
 *  the one played); any mode starts a level through PlayLevel, m_GameplayMode set before.
 */
public partial class MyGameManager
{
	private LevelConfig m_CurrentLevel;

	/*! \brief The level being played. */
	public LevelConfig CurrentLevel
	{
		get { return m_CurrentLevel; }
	}

	/*! \brief Quick play (main menu): the official level at m_CurrentQuickPlayQty. */
	public void NextPlayLevel()
	{
		m_GameplayMode = GameplayMode.QuickPlay;
		PlayOfficialLevel();
	}

	/*! \brief After a win: the next official level, back to the first after the last. */
	public void NextRandomLevel()
	{
		m_CurrentQuickPlayQty = (m_CurrentQuickPlayQty + 1) % LevelsOfficial.Count;
		PlayOfficialLevel();
	}

	/*! \brief Plays a level in the mode m_GameplayMode: the level screen comes (the screen left is the way back),
	 * the level's blocks are built and scattered, then the game scene loads.
	 */
	public void PlayLevel(LevelConfig i_Level, LoadingManager.LevelDataSave i_Data)
	{
		m_CurrentLevel = i_Level;
		m_CurrentLevelData = i_Data;
		Debug.Log("Play level " + i_Level.m_LevelID + " (" + m_GameplayMode + ")");
		if (ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.LevelScreen)
		{
			ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.LevelScreen);
		}
		m_CurrentBloxxContainer = LoadingManager.BuildLevel(i_Data, LevelReady);
	}

	private void PlayOfficialLevel()
	{
		LevelConfig vLevel = LevelsOfficial[m_CurrentQuickPlayQty % LevelsOfficial.Count];
		TextAsset vData = Resources.Load("Levels/" + vLevel.m_LevelID) as TextAsset;
		PlayLevel(vLevel, LoadingManager.ReadLevel(vData.text));
	}

	private void LevelReady()
	{
		Application.LoadLevel(GameScene.Name);
	}
}
