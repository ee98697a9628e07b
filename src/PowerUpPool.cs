/*
 * \file PowerUpPool.cs
 * \brief Contains definition of PowerUpPool class.
 */
using System.Collections.Generic;
using UnityEngine;

/*! \class PowerUpPool
 *  \brief Pool of the game scene's effects and power-up meshes, each kind named after its template.
 *
 * The templates are hidden scene objects; m_Buffers[i] copies of m_Prefabs[i] are made at start. A pooled object is
 * inactive; it stays where it was until it is taken again (a pooled object destroyed meanwhile is skipped).
 */
public class PowerUpPool : MonoBehaviour
{
	public GameObject[] m_Prefabs;
	public int[] m_Buffers;

	private static PowerUpPool m_Instance;
	private Dictionary<string, List<GameObject>> m_Pooled = new Dictionary<string, List<GameObject>>();

	public static PowerUpPool Instance
	{
		get { return m_Instance; }
	}

	void Awake()
	{
		m_Instance = this;
	}

	void Start()
	{
		for (int i = 0; i < m_Prefabs.Length; ++i)
		{
			for (int j = 0; j < m_Buffers[i]; ++j)
			{
				PoolObject(NewObject(m_Prefabs[i]));
			}
		}
	}

	public GameObject GetObjectForType(string i_ObjectType)
	{
		return GetObjectForType(i_ObjectType, false);
	}

	/*! \brief An active object of that kind: a pooled one, else (unless i_OnlyPooled) a new copy; null if none. */
	public GameObject GetObjectForType(string i_ObjectType, bool i_OnlyPooled)
	{
		List<GameObject> vPooled = Pooled(i_ObjectType);
		while (vPooled.Count > 0)
		{
			GameObject vObject = vPooled[vPooled.Count - 1];
			vPooled.RemoveAt(vPooled.Count - 1);
			if (vObject != null)
			{
				vObject.SetActiveRecursively(true);
				return vObject;
			}
		}
		if (i_OnlyPooled)
		{
			return null;
		}
		foreach (GameObject vPrefab in m_Prefabs)
		{
			if (vPrefab.name == i_ObjectType)
			{
				GameObject vObject = NewObject(vPrefab);
				vObject.SetActiveRecursively(true);
				return vObject;
			}
		}
		Debug.LogError("PowerUpPool: no object of type " + i_ObjectType);
		return null;
	}

	/*! \brief Takes an object back (inactive); an object already pooled is left as it is. */
	public void PoolObject(GameObject i_Object)
	{
		List<GameObject> vPooled = Pooled(i_Object.name);
		if (vPooled.Contains(i_Object))
		{
			return;
		}
		vPooled.Add(i_Object);
		i_Object.SetActiveRecursively(false);
	}

	private List<GameObject> Pooled(string i_ObjectType)
	{
		List<GameObject> vPooled;
		if (!m_Pooled.TryGetValue(i_ObjectType, out vPooled))
		{
			vPooled = new List<GameObject>();
			m_Pooled[i_ObjectType] = vPooled;
		}
		return vPooled;
	}

	private static GameObject NewObject(GameObject i_Prefab)
	{
		GameObject vObject = (GameObject)Instantiate(i_Prefab);
		vObject.name = i_Prefab.name;
		return vObject;
	}
}
