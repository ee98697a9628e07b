/*
 * \file MessagePopup.cs
 * \brief Contains definition of MessagePopup class.
 * \date Since June 2012
 */
using UnityEngine;

/*! \class MessagePopup
 *  \brief Class of the Message Popup.
 *
 * FRANCAIS - Permet d'afficher un message à l'utilisateur sur tout les écrans possibles.
 */
public class MessagePopup : AbstractPopup
{
    private Callback m_CallbackEnd;

    public SpriteText m_Desc;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_Desc = null;
    }

    /*! \fn void ProcessIntro()
     * \brief On object created
     */
    protected override void ProcessIntro()
    {
        base.ProcessIntro();

        m_PopupState.SetState(PopupState.OPEN);
    }

    /* \fn void ProcessOut()
     * \brief On PopupChangeState Out
     */
    protected override void ProcessOut()
    {
        // The popup removes itself as soon as it reaches the out state.
        Destroy(gameObject);
    }

    /*! \fn void SetInfosPopupMessage(PopupManager.MessageDisplay ConstructPopup)
     * \brief Set the Infos Popup.
     * \param ConstructPopup the message popup properties.
     */
    public void SetInfosPopupMessage(PopupManager.MessageDisplay ConstructPopup)
    {
        // The end callback may be null; then the confirm button only closes the popup.
        m_CallbackEnd = ConstructPopup.m_CallbackEnd;

        m_Desc.Text = ConstructPopup.m_Description;
    }

    #region Buttons Events

    /*! \fn public void ButtonConfirmOnTap()
     * \brief On Button Pressed
     */
    public void ButtonConfirmOnTap()
    {
        // The optional action runs before the close is requested, while the popup is still open.
        if (m_CallbackEnd != null)
            m_CallbackEnd();

        m_PopupState.SetState(PopupState.CLOSE);

        PlayButtonSfx();
    }

    #endregion
}
