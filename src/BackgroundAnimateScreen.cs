/*
 * \file BackgroundAnimateScreen.cs
 * \brief Contains definition of BackgroundAnimateScreen class.
 */
using UnityEngine;

/*! \class BackgroundAnimateScreen
 *  \brief The menu background: its colour and the animation playing on it.
 */
public class BackgroundAnimateScreen : MonoBehaviour
{
	public enum AnimationName
	{
		BlockIntro
	}

	public enum Background
	{
		Intro
	}

	/*! \brief The sprite that colours the background. */
	public PackedSprite m_BackgroundSprite;
	/*! \brief One object per Background, carrying the animations. */
	public Animation[] m_Backgrounds;

	private static BackgroundAnimateScreen m_Instance;

	public static BackgroundAnimateScreen Instance
	{
		get { return m_Instance; }
	}

	void Awake()
	{
		m_Instance = this;
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	public void ChangeBackgroundColor(Color i_Color)
	{
		m_BackgroundSprite.Color = i_Color;
	}

	public void PlayAnimBackground(AnimationName i_Anim, Background i_Background)
	{
		Animation vBackground = m_Backgrounds[(int)i_Background];
		vBackground.gameObject.SetActiveRecursively(true);
		vBackground.Play(i_Anim.ToString());
	}

	public void HideAnimationBackground()
	{
		foreach (Animation vBackground in m_Backgrounds)
		{
			vBackground.Stop();
			vBackground.gameObject.SetActiveRecursively(false);
		}
	}
}
