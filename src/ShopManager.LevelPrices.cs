/*
 * \file ShopManager.LevelPrices.cs
 * \brief Contains definition of ShopManager class (the coins a level earns).
 */
public partial class ShopManager
{
	/// <summary>Coins a level earns, by difficulty (0, 1, 2).</summary>
	public int[] m_LevelPrices = { 10, 20, 30 };

	public int GetLevelPrice(int i_Difficulty)
	{
		return m_LevelPrices[i_Difficulty];
	}
}
