/*
 * \file PersistenceManager.cs
 * \brief Contains definition of PersistenceManager class.
 */
using System.Collections.Generic;
using UnityEngine;

/*! \class PersistenceManager
 *  \brief A stash keyed by int whose values survive a scene change.
 *
 * A GameObject put in the stash is detached from its parent (its local position, rotation and scale kept),
 * deactivated and marked DontDestroyOnLoad; RetrieveObject(key, parent) puts it back under a parent (local
 * values again as they were) and leaves the activation to the caller. Retrieving a value removes it.
 */
public class PersistenceManager : MonoBehaviour
{
	private static PersistenceManager m_Instance;

	private Dictionary<int, object> m_Objects = new Dictionary<int, object>();

	#region Properties
	public static PersistenceManager Instance
	{
		get { return m_Instance; }
	}
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		if (m_Instance == null)
		{
			m_Instance = this;
		}
		else
		{
			Debug.Log("More than one instance of PersistenceManager.", this);
		}
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion

	public bool ContainsKey(int i_Key)
	{
		return m_Objects.ContainsKey(i_Key);
	}

	/*! \brief Keeps a value under a key (a GameObject already there under that key is destroyed). */
	public void PersistObject(int i_Key, object i_Value)
	{
		object vOld;
		if (m_Objects.TryGetValue(i_Key, out vOld) && vOld != i_Value && vOld is GameObject && (GameObject)vOld != null)
		{
			Destroy((GameObject)vOld);
		}

		GameObject vGo = i_Value as GameObject;
		if (vGo != null)
		{
			vGo.transform.SetParent(null, false);
			vGo.SetActiveRecursively(false);
			DontDestroyOnLoad(vGo);
		}
		m_Objects[i_Key] = i_Value;
	}

	/*! \brief The GameObject kept under the key, put under i_Parent and taken out of the stash (null if none). */
	public GameObject RetrieveObject(int i_Key, Transform i_Parent)
	{
		GameObject vGo = RetrieveObject(i_Key) as GameObject;
		if (vGo != null)
		{
			vGo.transform.SetParent(i_Parent, false);
		}
		return vGo;
	}

	/*! \brief The value kept under the key, taken out of the stash (null if none). */
	public object RetrieveObject(int i_Key)
	{
		object vValue;
		if (!m_Objects.TryGetValue(i_Key, out vValue))
		{
			Debug.Log("PersistenceManager: nothing kept under " + i_Key);
			return null;
		}
		m_Objects.Remove(i_Key);
		return vValue;
	}
}
