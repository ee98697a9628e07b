/*
 * \file PopupState.cs
 * \brief Contains definition of PopupState class.
 */

/*! \class PopupState
 *  \brief State ids of a popup's state machine (AbstractPopup.m_PopupState).
 */
public static class PopupState
{
	public const int INTRO = 1;
	public const int OPEN = 2;
	public const int CLOSE = 3;
	public const int OUT = 4;
}
