/*
 * \file ConfirmPopup.cs
 * \brief Contains definition of ConfirmPopup class.
 */
using UnityEngine;

/*! \class ConfirmPopup
 *  \brief Class of the yes/no Confirm Popup (PopupManager.AskConfirmation).
 *
 * An answer broadcasts its listener name through Messenger when one is given, calls its callback when one is
 * given, then closes the popup.
 */
public class ConfirmPopup : AbstractPopup
{
	public SpriteText m_Title;

	public SpriteText m_Message;

	public UIButton m_BtnYes;

	public UIButton m_BtnNo;

	private PopupManager.MessageConfirm m_Infos;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_Title = null;
		m_Message = null;
		m_BtnYes = null;
		m_BtnNo = null;
	}

	/*! \fn protected override void ProcessIntro()
	 * \brief On object created
	 */
	protected override void ProcessIntro()
	{
		base.ProcessIntro();

		m_PopupState.SetState(PopupState.OPEN);
	}

	/*! \fn protected override void ProcessOut()
	 * \brief On PopupChangeState Out
	 */
	protected override void ProcessOut()
	{
		Destroy(gameObject);
	}

	/*! \fn public void SetInfosPopupConfirm(PopupManager.MessageConfirm i_Message)
	 * \brief Set the Infos Popup.
	 * \param i_Message the question and its answers; an empty button text keeps the view's label.
	 */
	public void SetInfosPopupConfirm(PopupManager.MessageConfirm i_Message)
	{
		m_Infos = i_Message;

		m_Title.Text = i_Message.s_Title ?? string.Empty;
		m_Message.Text = i_Message.s_Message ?? string.Empty;
		if (!string.IsNullOrEmpty(i_Message.s_TextBtnYes))
		{
			m_BtnYes.Text = i_Message.s_TextBtnYes;
		}
		if (!string.IsNullOrEmpty(i_Message.s_TextBtnNo))
		{
			m_BtnNo.Text = i_Message.s_TextBtnNo;
		}
	}

	#region Buttons Events

	/*! \fn public void ButtonYesOnTap()
	 * \brief On Button Pressed
	 */
	public void ButtonYesOnTap()
	{
		Answer(m_Infos.s_MessageListenerConfirmYes, m_Infos.s_CallBackYes);
	}

	/*! \fn public void ButtonNoOnTap()
	 * \brief On Button Pressed
	 */
	public void ButtonNoOnTap()
	{
		Answer(m_Infos.s_MessageListenerConfirmNo, m_Infos.s_CallBackNo);
	}

	#endregion

	private void Answer(string i_Listener, Callback i_Callback)
	{
		// One answer per popup: a second tap while it closes does nothing.
		if (m_PopupState.GetCurrentState() != PopupState.OPEN)
		{
			return;
		}
		if (!string.IsNullOrEmpty(i_Listener))
		{
			Messenger.Broadcast(i_Listener);
		}
		if (i_Callback != null)
		{
			i_Callback();
		}

		m_PopupState.SetState(PopupState.CLOSE);

		PlayButtonSfx();
	}
}
