/*
 * \file RegistrationPopup.cs
 * \brief Contains definition of RegistrationPopup class.
 */
using UnityEngine;

/*! \class RegistrationPopup
 *  \brief Asks a guest to register (the registration and reminder popups): registering goes to the registration
 *  screen through LoginManager; later closes the popup.
 */
public class RegistrationPopup : AbstractPopup
{
	public SpriteText m_Message;

	protected override void ProcessIntro()
	{
		m_PopupState.SetState(PopupState.OPEN);
	}

	protected override void ProcessOut()
	{
		Destroy(gameObject);
	}

	public void ButtonRegisterOnTap()
	{
		PlayButtonSfx();
		LoginManager.Instance.SignalGotoRegistrationGui();
		m_PopupState.SetState(PopupState.CLOSE);
	}

	public void ButtonLaterOnTap()
	{
		PlayButtonSfx();
		m_PopupState.SetState(PopupState.CLOSE);
	}
}
