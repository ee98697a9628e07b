/*
 * \file ShopManager.ChallengePrices.cs
 * \brief Contains definition of ShopManager class (what a friend challenge gives and costs).
 */
public partial class ShopManager
{
	/// <summary>Coins a won friend challenge gives, by tier (1, 2, 3: index tier - 1).</summary>
	public int[] m_SavingChallengeRewards = { 50, 100, 150 };

	/// <summary>Price of saving the level of a lost friend challenge, by tier.</summary>
	public uint[] m_SavingChallengePrices = { 100, 200, 300 };

	public uint GetSavingChallengePrice(int i_Tier)
	{
		return m_SavingChallengePrices[i_Tier - 1];
	}
}
