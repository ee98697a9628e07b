/*
 * \file ControllerMesh.cs
 * \brief Contains definition of ControllerMesh class.
 */
using UnityEngine;

/*! \class ControllerMesh
 *  \brief The meshes of a block: the gameplay mesh in front (swapped by Block for pooled power-up and gold meshes)
 *  and the trophy mesh, shown or hidden, coloured and layered together.
 */
public class ControllerMesh : MonoBehaviour
{
	public GameObject m_BlockFront;
	public GameObject m_BlockTrophy;
	public MeshFilter[] m_MeshQuality;
	public MeshFilter[] m_MeshQualityTrophy;

	private Renderer[] m_Renderers = new Renderer[0];
	private Renderer[] m_RenderersTrophy = new Renderer[0];

	/*! \brief Takes the renderers of m_MeshQuality and m_MeshQualityTrophy, after they changed. */
	public void InitMeshs()
	{
		m_Renderers = RenderersOf(m_MeshQuality);
		m_RenderersTrophy = RenderersOf(m_MeshQualityTrophy);
	}

	public void EnableGameplayMesh(bool i_Enable)
	{
		m_BlockFront.SetActiveRecursively(i_Enable);
	}

	public void EnableTrophyMesh(bool i_Enable)
	{
		m_BlockTrophy.SetActiveRecursively(i_Enable);
	}

	public void ChangeColor(Color i_Color)
	{
		SetColor(m_Renderers, i_Color);
	}

	public void ChangeColorTrophy(Color i_Color)
	{
		SetColor(m_RenderersTrophy, i_Color);
	}

	/*! \brief Puts the gameplay mesh on a layer ("FrontBlock" or "BackBlock"), with its children. */
	public void SetLayer(int i_Layer)
	{
		foreach (Transform vChild in m_BlockFront.GetComponentsInChildren<Transform>(true))
		{
			vChild.gameObject.layer = i_Layer;
		}
	}

	private static Renderer[] RenderersOf(MeshFilter[] i_Meshs)
	{
		if (i_Meshs == null)
		{
			return new Renderer[0];
		}
		Renderer[] vRenderers = new Renderer[i_Meshs.Length];
		for (int i = 0; i < i_Meshs.Length; ++i)
		{
			vRenderers[i] = i_Meshs[i].renderer;
		}
		return vRenderers;
	}

	private static void SetColor(Renderer[] i_Renderers, Color i_Color)
	{
		foreach (Renderer vRenderer in i_Renderers)
		{
			vRenderer.material.color = i_Color;
		}
	}
}
