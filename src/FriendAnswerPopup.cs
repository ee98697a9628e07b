/*
 * \file FriendAnswerPopup.cs
 * \brief contains definition of FriendAnswerPopup class
 * \date Monday May 28 2012
 */
using UnityEngine;

/*! \class FriendAnswerPopup
 *  \brief Class of the Friend Answer Popup
 */
public class FriendAnswerPopup : AbstractPopup
{
    public Callback m_CallbackBtn1;

    public Callback m_CallbackBtn2;

    public Callback m_CallbackBtn3;

    public string m_ListenerBtn1 = string.Empty;

    public string m_ListenerBtn2 = string.Empty;

    public string m_ListenerBtn3 = string.Empty;

    public SpriteText m_Message;

    public SpriteText m_Title;

    /// <summary>
    /// Clearing the label references on destroy leaves nothing pointing at the destroyed text
    /// objects.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_Message = null;
        m_Title = null;
    }

    /*! \fn protected override void Awake()
     * \brief Called on Unity3d Awake() event
     */
    protected override void Awake()
    {
        base.Awake();

        // Both labels start empty so no prefab placeholder text shows before the caller fills
        // them.
        m_Title.Text = string.Empty;
        m_Message.Text = string.Empty;
    }

    /*! \fn protected override void ProcessIntro()
     * \brief On object created
     */
    protected override void ProcessIntro()
    {
        base.ProcessIntro();

        m_PopupState.SetState(PopupState.OPEN);
    }

    protected override void ChangeEnterStateOut()
    {
        base.ChangeEnterStateOut();

        // Each button's callback is unhooked from its event name before the popup is destroyed, so
        // later broadcasts of these names no longer reach it.
        Messenger.RemoveListener(m_ListenerBtn1, m_CallbackBtn1);
        Messenger.RemoveListener(m_ListenerBtn2, m_CallbackBtn2);
        Messenger.RemoveListener(m_ListenerBtn3, m_CallbackBtn3);

        Destroy(gameObject);
    }

    #region Buttons Events
    /*! \fn public void Button1OnTap()
     * \brief On Button Pressed
     */
    public void Button1OnTap()
    {
        // The broadcast comes before the close request, while the callbacks are still registered;
        // they are removed only when the popup leaves.
        Messenger.Broadcast(m_ListenerBtn1);

        m_PopupState.SetState(PopupState.CLOSE);

        PlayButtonSfx();
    }

    /*! \fn public void Button2OnTap()
     * \brief On Button Pressed
     */
    public void Button2OnTap()
    {
        Messenger.Broadcast(m_ListenerBtn2);

        m_PopupState.SetState(PopupState.CLOSE);

        PlayButtonSfx();
    }

    /*! \fn public void Button3OnTap()
     * \brief On Button Pressed
     */
    public void Button3OnTap()
    {
        Messenger.Broadcast(m_ListenerBtn3);

        m_PopupState.SetState(PopupState.CLOSE);

        PlayButtonSfx();
    }
    #endregion
}
