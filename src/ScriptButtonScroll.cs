/*
 * \file ScriptButtonScroll.cs
 * \brief Contains definition of ScriptButtonScroll class.
 */
using UnityEngine;

/*! \class ScriptButtonScroll
 *  \brief Runs the main menu handler of its button.
 *
 * The action is bound to both TAP and RELEASE of the button; it runs once per frame.
 */
public class ScriptButtonScroll : MonoBehaviour
{
	public MainMenuScreen m_Screen;
	/*! \brief Name of the MainMenuScreen method the button runs. */
	public string m_Action;

	private int m_LastFrame = -1;

	public void MakeAction()
	{
		if (m_LastFrame == Time.frameCount)
		{
			return;
		}
		m_LastFrame = Time.frameCount;
		m_Screen.SendMessage(m_Action);
	}
}
