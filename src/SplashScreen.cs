/*
 * \file SplashScreen.cs
 * \brief Contains definition of SplashScreen class.
 */
using UnityEngine;

/*! \class SplashScreen
 *  \brief Shows the splash for m_Duration seconds, then runs its next action once.
 */
public class SplashScreen : MonoBehaviour
{
	public float m_Duration = 2f;
	public SplashScreenNextAction m_NextAction;

	private float m_StartTime;

	void Start()
	{
		m_StartTime = Time.time;
	}

	void Update()
	{
		if (Time.time - m_StartTime >= m_Duration)
		{
			enabled = false;
			gameObject.SetActiveRecursively(false);
			if (m_NextAction != null)
			{
				m_NextAction.Execute();
			}
		}
	}
}
