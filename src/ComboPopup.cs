/*
 * \file ComboPopup.cs
 * \brief Contains definition of ComboPopup class.
 */
using UnityEngine;

/*! \class ComboPopup
 *  \brief The popup of a long chain: its text at a size, its level (1 to 3), gone after its duration.
 */
public class ComboPopup : MonoBehaviour
{
	public SpriteText m_Text;
	public int m_Level;

	public void SetInfos(string i_Text, float i_Size, int i_Level, float i_Duration)
	{
		m_Text.Text = i_Text;
		m_Text.transform.localScale = Vector3.one * i_Size;
		m_Level = i_Level;
		Destroy(gameObject, i_Duration);
	}
}
