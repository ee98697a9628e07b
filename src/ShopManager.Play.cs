/*
 * \file ShopManager.Play.cs
 * \brief Contains definition of ShopManager class (the part of play: the coins a level earns).
 */
using UnityEngine;

public partial class ShopManager
{
	/// <summary>Coins a level earns, by difficulty (the last for any harder one).</summary>
	public int[] m_LevelPrices = { 10, 20, 30 };

	public int GetLevelPrice(int i_Difficulty)
	{
		return m_LevelPrices[Mathf.Clamp(i_Difficulty, 0, m_LevelPrices.Length - 1)];
	}
}
