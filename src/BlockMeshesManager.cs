/*
 * \file BlockMeshesManager.cs
 * \brief Contains definition of BlockMeshesManager class.
 */
using System.Collections.Generic;
using UnityEngine;

/*! \class BlockMeshesManager
 *  \brief The catalogue of block materials and which of them the player may use in the level editor.
 */
public class BlockMeshesManager : MonoBehaviour
{
	public class BlockMaterial
	{
		private bool m_AllowedInEditor;

		public BlockMaterial(bool i_AllowedInEditor)
		{
			m_AllowedInEditor = i_AllowedInEditor;
		}

		public bool AllowedInEditor
		{
			get { return m_AllowedInEditor; }
			internal set { m_AllowedInEditor = value; }
		}
	}

	/*! \brief Every material key, in display order. */
	public string[] m_MaterialNames = new string[0];
	/*! \brief The materials every player has; the others are bought. */
	public string[] m_FreeMaterials = new string[0];

	private static BlockMeshesManager m_Instance;
	private Dictionary<string, BlockMaterial> m_Materials;

	#region Properties
	public static BlockMeshesManager Instance
	{
		get { return m_Instance; }
	}

	public Dictionary<string, BlockMaterial> Materials
	{
		get
		{
			Initialize();
			return m_Materials;
		}
	}
	#endregion

	void Awake()
	{
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/*! \brief Builds the catalogue once; later calls keep it as it is. */
	public void Initialize()
	{
		if (m_Materials != null)
		{
			return;
		}
		m_Materials = new Dictionary<string, BlockMaterial>();
		foreach (string vName in m_MaterialNames)
		{
			m_Materials[vName] = new BlockMaterial(System.Array.IndexOf(m_FreeMaterials, vName) >= 0);
		}
	}

	/*! \brief Unlocks a bought material. */
	public void AddMaterial(string i_MaterialName)
	{
		Initialize();
		BlockMaterial vMaterial;
		if (m_Materials.TryGetValue(i_MaterialName, out vMaterial))
		{
			vMaterial.AllowedInEditor = true;
		}
	}

	/*! \brief Locks every material that is not free again. */
	public void Reset()
	{
		Initialize();
		foreach (KeyValuePair<string, BlockMaterial> vItem in m_Materials)
		{
			vItem.Value.AllowedInEditor = System.Array.IndexOf(m_FreeMaterials, vItem.Key) >= 0;
		}
	}
}
