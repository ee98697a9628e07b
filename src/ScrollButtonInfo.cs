/*
 * \file ScrollButtonInfo.cs
 * \brief Contains definition of ScrollButtonInfo class.
 */
using UnityEngine;

/*! \class ScrollButtonInfo
 *  \brief The label a main menu button shows when it snaps in the middle of the list.
 */
public class ScrollButtonInfo : MonoBehaviour
{
	public string m_TextButton;
}
