/*
 * \file EditorBuyPopup.cs
 * \brief Contains definition of EditorBuyPopup class.
 */
using UnityEngine;

/*! \class EditorBuyPopup
 *  \brief Class of the level editor's purchase confirmation (PopupManager.AskConfirmationEditorBuy).
 *
 * Shows the colour or the material to buy; an answer calls its callback when one is given, then closes the popup.
 */
public class EditorBuyPopup : AbstractPopup
{
	public SpriteText m_Title;

	public SpriteText m_Message;

	/// <summary>Shows the colour to buy.</summary>
	public PackedSprite m_Block;

	/// <summary>Shows the name of the material to buy.</summary>
	public SpriteText m_Material;

	private Callback m_CallBackYes;

	private Callback m_CallBackNo;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_Title = null;
		m_Message = null;
		m_Block = null;
		m_Material = null;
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

	/*! \fn public void SetInfosPopupEditorBuy(PopupManager.MessageEditorBuy i_Message)
	 * \brief Set the Infos Popup.
	 * \param i_Message the purchase to confirm.
	 */
	public void SetInfosPopupEditorBuy(PopupManager.MessageEditorBuy i_Message)
	{
		m_CallBackYes = i_Message.s_CallBackYes;
		m_CallBackNo = i_Message.s_CallBackNo;

		m_Title.Text = i_Message.s_Title ?? string.Empty;
		m_Message.Text = i_Message.s_Message ?? string.Empty;
		m_Block.Color = i_Message.m_Color;
		m_Material.Text = i_Message.m_Material ?? string.Empty;
	}

	#region Buttons Events

	/*! \fn public void ButtonYesOnTap()
	 * \brief On Button Pressed
	 */
	public void ButtonYesOnTap()
	{
		Answer(m_CallBackYes);
	}

	/*! \fn public void ButtonNoOnTap()
	 * \brief On Button Pressed
	 */
	public void ButtonNoOnTap()
	{
		Answer(m_CallBackNo);
	}

	#endregion

	private void Answer(Callback i_Callback)
	{
		// One answer per popup: a second tap while it closes does nothing.
		if (m_PopupState.GetCurrentState() != PopupState.OPEN)
		{
			return;
		}
		if (i_Callback != null)
		{
			i_Callback();
		}

		m_PopupState.SetState(PopupState.CLOSE);

		PlayButtonSfx();
	}
}
