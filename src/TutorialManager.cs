/*
 * \file TutorialManager.cs
 * \brief Contains definition of TutorialManager class.
 */
using UnityEngine;

/*! \class TutorialManager
 *  \brief Shows each tutorial step once (TutorialPopupAnimated); the steps done are kept in the PlayerPrefs.
 */
public class TutorialManager : MonoBehaviour
{
	public enum Steps
	{
		Linking, PowerUp, RotationSpeed, PowerUpsPopup, Coins
	}

	/// <summary>The text of each step, by Steps.</summary>
	public string[] m_Texts;

	private static TutorialManager m_Instance;

	public static TutorialManager Instance
	{
		get { return m_Instance; }
	}

	void Awake()
	{
		m_Instance = this;
	}

	/*! \brief Shows a step not done yet, with its animation Resources/Tutorial/<step>.
	 * \return true when it showed the step: i_OnDone (may be null) runs when the player dismisses it.
	 */
	public bool ShowTuto(Steps i_Step, Callback i_OnDone)
	{
		string vKey = "Tutorial" + i_Step;
		if (PlayerPrefs.GetInt(vKey, 0) == 1)
		{
			return false;
		}
		GameObject vPopup = PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.TutorialPopupAnimated);
		if (vPopup == null)
		{
			return false;
		}
		PopupManager.MessageTutorial vMessage = new PopupManager.MessageTutorial();
		vMessage.m_Description = m_Texts[(int)i_Step];
		vMessage.m_Video = i_Step.ToString();
		vMessage.m_CallbackEnd = i_OnDone;
		vPopup.GetComponent<TutorialPopupAnimated>().SetInfosPopupTutorial(vMessage);
		PlayerPrefs.SetInt(vKey, 1);
		PlayerPrefs.Save();
		return true;
	}
}
