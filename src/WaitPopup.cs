/*
 * \file WaitPopup.cs
 * \brief Contains definition of WaitPopup class.
 */
using UnityEngine;

/*! \class WaitPopup
 *  \brief Class of the Wait Popup, shown while a server request runs.
 *
 * Closes when "WaitPopupDone" is broadcast through Messenger. It listens from the moment it is created, so a
 * broadcast made before its intro closes it as soon as the intro runs.
 */
public class WaitPopup : AbstractPopup
{
	// Other code broadcasts this event name when the request is answered.
	private const string m_WAIT_POPUP_DONE = "WaitPopupDone";

	private bool m_Done;

	protected override void Awake()
	{
		base.Awake();

		WaitAnswer(m_WAIT_POPUP_DONE, ClosePopup);
	}

	/*! \fn protected override void ProcessIntro()
	 * \brief On object created
	 */
	protected override void ProcessIntro()
	{
		base.ProcessIntro();

		m_PopupState.SetState(m_Done ? PopupState.CLOSE : PopupState.OPEN);
	}

	/*! \fn protected override void ProcessOut()
	 * \brief On PopupChangeState Out
	 */
	protected override void ProcessOut()
	{
		Destroy(gameObject);
	}

	private void ClosePopup()
	{
		m_Done = true;
		if (m_PopupState.GetCurrentState() == PopupState.OPEN)
		{
			m_PopupState.SetState(PopupState.CLOSE);
		}
	}
}
