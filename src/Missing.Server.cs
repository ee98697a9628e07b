// Temporary (Server): the game's own types that later issues write for real. Every body throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

public partial class ShopManager
{
	public ShopManager.TypeShopRegular m_CurrentShopRegular;
	public List<ShopManager.ShopItem> m_ItemList;
	public int[] m_SavingChallengeRewards;
	public void BuyColorPack(string packId) { throw new NotImplementedException(); }
	public void BuySomethingWithTimePad(ShopManager.PurchaseRequestItem item, Callback onDone) { throw new NotImplementedException(); }
	public void BuySomethingWithTimePad(string category, string subType, string subId, string colorId, string price, string receipt, Callback onDone) { throw new NotImplementedException(); }
	public void FetchShopList() { throw new NotImplementedException(); }
	public int GetLevelPrice(int difficulty) { throw new NotImplementedException(); }
	public uint GetSavingChallengePrice(int tier) { throw new NotImplementedException(); }
	public enum Category
	{
		powerups, levelpacks, colors, coins
	}
	public class ColorPack : ShopManager.ShopItem
	{
		public ColorPack(ShopManager.Category category, string packId, string name, string description, int price, List<ShopManager.Rebate> rebates, Color[] colors, string[] textures, bool owned) { throw new NotImplementedException(); }
		public Color[] m_Colors;
		public string m_PackName;
		public string[] m_Textures;
	}
	public class PurchaseRequestItem
	{
		public PurchaseRequestItem(string category, string subType, string subId, string colorId, string price, string receipt) { throw new NotImplementedException(); }
		public string m_Category;
		public string m_ColorId;
		public string m_Price;
		public string m_receipt;
		public string m_SubId;
		public string m_SubType;
	}
	public class Rebate
	{
		public string m_BeginDate;
		public string m_EndDate;
		public float m_SalePercent;
	}
	public class ShopItem
	{
		public ShopManager.Category m_CategoryID;
		public string m_Description;
		public string m_ItemID;
		public string m_ItemName;
		public int m_Price;
		public List<ShopManager.Rebate> m_Rebates;
	}
	public enum TypeShopRegular
	{
		Power, Level, Bloxx, None
	}
}

public partial class LeaderboardManager
{
	public static bool m_DailyChallengeLeaderboard;
	public void FailDailyChallenge(uint dailyLevelId, float timePlayed, bool flag) { throw new NotImplementedException(); }
	public void PostScore(uint levelId, uint score, int rank, float timePlayed, int coins, uint challengeId, uint dailyLevelId, Callback<uint> onRank, Callback onDone) { throw new NotImplementedException(); }
}
