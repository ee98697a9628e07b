/*
 * \file LoadingPopup.cs
 * \brief contains definition of LoadingPopup class
 * \date Wednesday Jun 14 2012
 */
using UnityEngine;

/*! \class LoadingPopup
 *  \brief Class of the Loading Popup
 */
public class LoadingPopup : AbstractPopup
{
    /// <summary>
    /// Other code broadcasts this event name to close the loading popup.
    /// </summary>
    public static string m_CLOSE_LOADING_POPUP = "m_CLOSE_LOADING_POPUP";

    /*! \fn protected override void ProcessIntro()
     * \brief On object created
     */
    protected override void ProcessIntro()
    {
        base.ProcessIntro();

        // The listener is registered before the popup opens, so any broadcast of the close name
        // closes it.
        WaitAnswer(m_CLOSE_LOADING_POPUP, ClosePopup);

        m_PopupState.SetState(PopupState.OPEN);
    }

    protected override void ChangeEnterStateOut()
    {
        base.ChangeEnterStateOut();

        Destroy(gameObject);
    }

    private void ClosePopup()
    {
        m_PopupState.SetState(PopupState.CLOSE);
    }
}
