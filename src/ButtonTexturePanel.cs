/*
 * \file ButtonTexturePanel.cs
 * \brief Contains definition of ButtonTexturePanel class.
 */
using UnityEngine;

/*! \class ButtonTexturePanel
 *  \brief A row of the colour screen's material list: its radio button and the block showing the material in
 *  the selected colour.
 */
public class ButtonTexturePanel : MonoBehaviour
{
	public UIRadioBtn m_BtnTexture;
	public EditorBlock m_TextureBlock;

	/*! \brief Shows the block in i_Color; a null i_Material keeps its material. */
	public void SetInfos(Color i_Color, string i_Material)
	{
		m_TextureBlock.BaseColor = i_Color;
		if (i_Material != null)
		{
			m_TextureBlock.BlockMaterial = i_Material;
		}
	}
}
