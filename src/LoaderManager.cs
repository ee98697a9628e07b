/*
 * \file LoaderManager.cs
 * \brief Contains definition of LoaderManager class.
 */
using UnityEngine;

/*! \class LoaderManager
 *  \brief The assets loaded once for the whole run (the trail textures), found by name.
 */
public class LoaderManager : MonoBehaviour
{
	public UnityEngine.Object[] m_Prefabs;

	private static LoaderManager m_Instance;

	public static LoaderManager Instance
	{
		get { return m_Instance; }
	}

	void Awake()
	{
		m_Instance = this;
	}

	public UnityEngine.Object GetPrefab(string i_Name)
	{
		foreach (UnityEngine.Object vPrefab in m_Prefabs)
		{
			if (vPrefab.name == i_Name)
			{
				return vPrefab;
			}
		}
		Debug.LogWarning("LoaderManager: no asset " + i_Name);
		return null;
	}
}
