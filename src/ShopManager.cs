/*
 * \file ShopManager.cs
 * \brief Contains definition of ShopManager class (instance and purchases count).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*! \class ShopManager
 *  \brief The shop. This part holds the instance and the count of the player's purchases, which the login
 *  and session replies give ("purchases") and the analytics use to tell a first purchase.
 */
public partial class ShopManager : MonoBehaviour
{
	static ShopManager m_Instance;

	public static ShopManager Instance
	{
		get { return m_Instance; }
	}

	/*! \brief Purchases the player made so far (from the login and session replies). */
	public int FirstFlurryPurchases { get; set; }

	#region MonoBehaviour
	void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Debug.Log("More than one instance of ShopManager.", this);
			Destroy(this);
			return;
		}
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion
}
