/*
 * Sets a sprite's tint and turns on a separate mesh as the victory background.
 */
using UnityEngine;

public class Camera_Background : MonoBehaviour 
{
	public Color m_BackgroundColor;
	
	public PackedSprite m_Color;
	public MeshRenderer m_AlphaMesh;

	public void ChangeColor(Color color)
	{
		m_Color.Color = color;
	}

	public void ShowVictoryBackground()
	{
		m_AlphaMesh.enabled = true;
	}
}
