// Temporary (Shop): the game's own members that a later issue writes for real. Every body throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

public class CoinShopPanel : MonoBehaviour
{
	public UIButton m_BtnGoAction;
	public int m_Price;
	public SpriteText m_Tilte;
	public void BuyOut() { throw new NotImplementedException(); }
	public void SetInfos(string iconName, string title, string description, int price, float discount, string extra, int type) { throw new NotImplementedException(); }
}

public partial class MyGameManager
{
	public List<MyGameManager.PackageConfig> PackagesList { get { throw new NotImplementedException(); } }
	public void FetchPackLevelList(Callback callback) { throw new NotImplementedException(); }
	public int GetIndexPackage(uint packId) { throw new NotImplementedException(); }
	public partial class PackageConfig
	{
		public PackageConfig(uint packId, string name) { throw new NotImplementedException(); }
	}
}

public partial class ShopManager
{
	public ShopManager.TypeShopRegular m_CurrentShopRegular;
	public List<ShopManager.ShopItem> m_ItemList;
	public void BuyColorPack(string packId) { throw new NotImplementedException(); }
	public void BuySomethingWithTimePad(ShopManager.PurchaseRequestItem item, Callback onDone) { throw new NotImplementedException(); }
	public void BuySomethingWithTimePad(string category, string subType, string subId, string colorId, string price, string receipt, Callback onDone) { throw new NotImplementedException(); }
	public void FetchShopList() { throw new NotImplementedException(); }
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
