/*
 * \file HUDGameScreen.cs
 * \brief Contains definition of HUDGameScreen class.
 */
using UnityEngine;

/*! \class HUDGameScreen
 *  \brief The screen over a level: the score, "tap to start" until the level starts, and the pause button; while
 *  paused the screen hides and the pause menu, outside it, offers to resume.
 */
public class HUDGameScreen : UIScreen
{
	public GameObject m_TapToStart;
	public GameObject m_PauseMenu;

	private bool m_Tapped;

	public override void ShowScreen()
	{
		base.ShowScreen();
		m_TapToStart.SetActiveRecursively(!m_Tapped);
	}

	/*! \brief The level started. */
	public void Tapped()
	{
		m_Tapped = true;
		m_TapToStart.SetActiveRecursively(false);
	}

	/*! \brief The level was reset: it waits for the tap again. */
	public void UnTapped()
	{
		m_Tapped = false;
		ShowScreen();
	}

	public void PauseButton_OnClick()
	{
		RefManager.Instance.m_BasePuzzle.GamePaused = true;
		m_PauseMenu.SetActiveRecursively(true);
		PlayButtonSfx();
	}

	public void ResumeButton_OnClick()
	{
		m_PauseMenu.SetActiveRecursively(false);
		RefManager.Instance.m_BasePuzzle.GamePaused = false;
		PlayButtonSfx();
	}
}
