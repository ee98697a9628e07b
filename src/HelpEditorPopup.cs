/*
 * \file HelpEditorPopup.cs
 * \brief contains definition of HelpEditorPopup class
 * \date Wednesday Jun 06 2012
 */
using UnityEngine;

/*! \class HelpEditorPopup
 *  \brief Class of the Both Help In Editor Popup
 */
public class HelpEditorPopup : AbstractPopup
{
    public SpriteText m_AddColor;

    public SpriteText m_PickColor;

    public SpriteText m_MessageBackground;

    public SpriteText m_TapToStart;

    public SpriteText m_Back;

    public SpriteText m_HandPick;

    public SpriteText m_Swap;

    public SpriteText m_Remove;

    public SpriteText m_Add;

    public SpriteText m_SaveAndPublish;

    protected override void Start()
    {
        base.Start();

        // Labels are filled in Start, after Awake, from localization keys. Each field has its own
        // key, so changing one key only affects that label.
        m_AddColor.Text = Language.Get("500001");
        m_PickColor.Text = Language.Get("500002");
        m_MessageBackground.Text = Language.Get("500014");
        m_TapToStart.Text = Language.Get("500015");
        m_Back.Text = Language.Get("500007");
        m_HandPick.Text = Language.Get("500012");
        m_Swap.Text = Language.Get("500011");
        m_Remove.Text = Language.Get("500010");
        m_Add.Text = Language.Get("500009");
        m_SaveAndPublish.Text = Language.Get("500008");
    }

    /*! \fn public void TapToQuit_OnClick()
     * \brief On Button Pressed
     */
    public void TapToQuit_OnClick()
    {
        // This tap only closes the popup; it broadcasts nothing, and the object is destroyed once
        // the out state is entered.
        m_PopupState.SetState(PopupState.CLOSE);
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
        // The base out handling runs before the object is destroyed.
        base.ChangeEnterStateOut();

        Destroy(gameObject);
    }
}
