/*
 * \file OptionsManager.cs
 * \brief Contains definition of OptionsManager class.
 */
using UnityEngine;

/*! \class OptionsManager
 *  \brief The player's options.
 */
public class OptionsManager : MonoBehaviour
{
	/*! \brief A left-handed player gets the chain score on the other side of the finger. */
	public bool m_LeftHanded;

	private static OptionsManager m_Instance;

	public static OptionsManager Instance
	{
		get { return m_Instance; }
	}

	void Awake()
	{
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
