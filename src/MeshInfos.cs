/*
 * \file MeshInfos.cs
 * \brief Contains definition of MeshInfos class.
 */
using UnityEngine;

/*! \class MeshInfos
 *  \brief Sits on a block mesh prefab and lists its meshes, one a quality level.
 */
public class MeshInfos : MonoBehaviour
{
	public MeshFilter[] m_Meshs;
}
