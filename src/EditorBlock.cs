/*
 * \file EditorBlock.cs
 * \brief Contains definition of EditorBlock class and its TBlockUsage and TBlockColor enums.
 */
using UnityEngine;

/*! \brief Where an editor block is used. */
public enum TBlockUsage
{
	PlacedOnCanvas
}

/*! \brief Which colour an editor block shows. */
public enum TBlockColor
{
	BaseColor
}

/*! \class EditorBlock
 *  \brief A block of the level editor: its colour, its material (a key of BlockMeshesManager.Materials) and how it
 *  is shown. The values are serialized, so a copy made by Instantiate keeps them.
 */
public class EditorBlock : MonoBehaviour
{
	[SerializeField] private Color m_BaseColor = Color.white;
	[SerializeField] private string m_BlockMaterial = "plastic";
	[SerializeField] private bool m_Bigger;
	[SerializeField] private TBlockUsage m_Usage;
	[SerializeField] private TBlockColor m_BlockDisplayColor;

	#region Properties
	public Color BaseColor
	{
		get { return m_BaseColor; }
		set { m_BaseColor = value; }
	}

	public string BlockMaterial
	{
		get { return m_BlockMaterial; }
		set { m_BlockMaterial = value; }
	}

	/*! \brief Shown enlarged (the selected style). */
	public bool Bigger
	{
		get { return m_Bigger; }
		set { m_Bigger = value; }
	}

	public TBlockUsage Usage
	{
		get { return m_Usage; }
		set { m_Usage = value; }
	}

	public TBlockColor BlockDisplayColor
	{
		get { return m_BlockDisplayColor; }
		set { m_BlockDisplayColor = value; }
	}
	#endregion
}
