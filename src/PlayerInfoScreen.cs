/*
 * \file PlayerInfoScreen.cs
 * \brief Contains definition of PlayerInfoScreen class.
 */
using System.Collections;
using UnityEngine;

/*! \class PlayerInfoScreen
 *  \brief The player bar at the top of the menus: name and coins.
 */
public class PlayerInfoScreen : MonoBehaviour
{
	public SpriteText m_PlayerName;
	public SpriteText m_PlayerCoins;
	/*! \brief Seconds the coin count takes to go down after a purchase. */
	public float m_DecrementTime = 1f;

	private static PlayerInfoScreen m_Instance;

	public static PlayerInfoScreen Instance
	{
		get { return m_Instance; }
	}

	void Awake()
	{
		m_Instance = this;
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	/*! \brief Shows the name and coins of the user, or nothing for a guest. */
	public void UpdateInfoPlayerTop()
	{
		StopCoroutine("Decrement");
		if (LoginManager.Instance.LoggedInMode)
		{
			m_PlayerName.Text = (string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username];
			m_PlayerCoins.Text = Coins().ToString();
		}
		else
		{
			m_PlayerName.Text = string.Empty;
			m_PlayerCoins.Text = string.Empty;
		}
	}

	/*! \brief Counts the coins shown down by i_Amount to the user's coins. */
	public void LaunchDecrement(uint i_Amount)
	{
		StopCoroutine("Decrement");
		StartCoroutine("Decrement", i_Amount);
	}

	private IEnumerator Decrement(uint i_Amount)
	{
		float vElapsed = 0f;
		while (vElapsed < m_DecrementTime)
		{
			m_PlayerCoins.Text = (Coins() + (uint)(i_Amount * (1f - vElapsed / m_DecrementTime))).ToString();
			yield return null;
			vElapsed += Time.deltaTime;
		}
		m_PlayerCoins.Text = Coins().ToString();
	}

	private uint Coins()
	{
		return (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin];
	}
}
