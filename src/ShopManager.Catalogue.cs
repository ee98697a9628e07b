/*
 * \file ShopManager.Catalogue.cs
 * \brief Contains the shop's catalogue and purchases (ShopManager).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/*! \class ShopManager
 *  \brief The catalogue comes from the server ("getshoplist") each time the player is online and logged in,
 *  with the player's own packs, power-ups and privileges. A purchase asks the server for a one-time pad, then
 *  sends the article signed with it ("buysomething").
 */
public partial class ShopManager
{
	#region Structures
	/*! \brief The coin shop's tabs; Power, Level and Bloxx are the indices of its lists. */
	public enum TypeShopRegular
	{
		Power = 0, Level = 1, Bloxx = 2, None
	}

	/*! \brief The server's names of the catalogue's categories. */
	public enum Category
	{
		powerups, levelpacks, colors, coins
	}

	public class Rebate
	{
		public string m_BeginDate;
		public string m_EndDate;
		public float m_SalePercent;
	}

	public class ShopItem
	{
		public Category m_CategoryID;
		public string m_ItemID;
		public string m_ItemName;
		public string m_Description;
		public int m_Price;
		public List<Rebate> m_Rebates;

		/*! \brief The largest rebate in force now (0 when none), by the rule of the coin shop's lists. */
		public float CurrentSalePercent()
		{
			float vSale = 0f;
			if (m_Rebates != null)
			{
				foreach (Rebate vRebate in m_Rebates)
				{
					DateTime vBegin = DateTime.ParseExact(vRebate.m_BeginDate, m_DateFormat, CultureInfo.InvariantCulture);
					DateTime vEnd = DateTime.ParseExact(vRebate.m_EndDate, m_DateFormat, CultureInfo.InvariantCulture);
					if (vRebate.m_SalePercent > vSale && vBegin.CompareTo(DateTime.Now) < 0 && vEnd.CompareTo(DateTime.Now) > 0)
					{
						vSale = vRebate.m_SalePercent;
					}
				}
			}
			return vSale;
		}
	}

	/*! \brief A colour pack: five colours, each with its material. */
	public class ColorPack : ShopItem
	{
		public string m_PackName;
		public Color[] m_Colors;
		public string[] m_Textures;
		public bool m_Owned;

		public ColorPack(Category i_Category, string i_PackId, string i_Name, string i_Description, int i_Price, List<Rebate> i_Rebates, Color[] i_Colors, string[] i_Textures, bool i_Owned)
		{
			m_CategoryID = i_Category;
			m_ItemID = i_PackId;
			m_ItemName = i_Name;
			m_PackName = i_Name;
			m_Description = i_Description;
			m_Price = i_Price;
			m_Rebates = i_Rebates;
			m_Colors = i_Colors;
			m_Textures = i_Textures;
			m_Owned = i_Owned;
		}
	}

	/*! \brief A purchase as sent to the server (and kept by the InventoryManager until the server has it). */
	public class PurchaseRequestItem
	{
		public string m_Category;
		public string m_SubType;
		public string m_SubId;
		public string m_ColorId;
		public string m_Price;
		public string m_receipt;

		public PurchaseRequestItem(string i_Category, string i_SubType, string i_SubId, string i_ColorId, string i_Price, string i_Receipt)
		{
			m_Category = i_Category;
			m_SubType = i_SubType;
			m_SubId = i_SubId;
			m_ColorId = i_ColorId;
			m_Price = i_Price;
			m_receipt = i_Receipt;
		}
	}
	#endregion

	private const string m_DateFormat = "yyyy-MM-dd";

	/*! \brief The tab the coin shop opens on next (None: the power-ups); the coin shop resets it. */
	public TypeShopRegular m_CurrentShopRegular = TypeShopRegular.None;
	/*! \brief The catalogue, empty until the server has sent it. */
	public List<ShopItem> m_ItemList = new List<ShopItem>();

	private bool m_OnlineLoggedIn;

	void Update()
	{
		// On each login: LoggedInMode stays set from a logout to the next login.
		bool vOnlineLoggedIn = LoginManager.Instance != null && LoginManager.Instance.OnlineMode && LoginManager.Instance.LoginFsmState == LoginManager.TLoginState.OnlineLoggedIn;
		if (vOnlineLoggedIn && !m_OnlineLoggedIn)
		{
			FetchShopList();
		}
		m_OnlineLoggedIn = vOnlineLoggedIn;
	}

	#region Catalogue
	/*! \brief Fetches the catalogue and the player's inventory; then the failed purchases are sent again. */
	public void FetchShopList()
	{
		ServerRequestManager.Instance.SendRequest("getshoplist", null, ShopListReceived, true, true);
	}

	private void ShopListReceived(int i_Result, object i_Data)
	{
		if (i_Result != ServerRequestManager.SUCCESS)
		{
			Debug.Log("ShopManager: no catalogue from the server.");
			return;
		}
		Hashtable vReply = (Hashtable)i_Data;
		List<ShopItem> vItems = new List<ShopItem>();
		List<uint> vOwnedPacks = new List<uint>();
		foreach (Hashtable vEntry in (ArrayList)vReply["items"])
		{
			ShopItem vItem = ReadItem(vEntry);
			vItems.Add(vItem);
			if (vItem.m_CategoryID == Category.levelpacks && (bool)vEntry["owned"])
			{
				vOwnedPacks.Add(uint.Parse(vItem.m_ItemID));
				if (MyGameManager.Instance.GetIndexPackage(uint.Parse(vItem.m_ItemID)) == -1)
				{
					MyGameManager.Instance.PackagesList.Add(new MyGameManager.PackageConfig(uint.Parse(vItem.m_ItemID), vItem.m_ItemName));
				}
			}
		}
		MyGameManager.Instance.PackagesList.RemoveAll(vPack => !vOwnedPacks.Contains(vPack.m_PackId));
		m_ItemList = vItems;
		foreach (ShopItem vItem in vItems)
		{
			ColorPack vPack = vItem as ColorPack;
			if (vPack != null && vPack.m_Owned)
			{
				BuyColorPack(vPack.m_ItemID);
			}
		}
		ReadInventory(vReply["inventory"] as Hashtable);
		InventoryManager.Instance.PurchaseFail_Resend();
	}

	private static ShopItem ReadItem(Hashtable i_Entry)
	{
		Category vCategory = (Category)Enum.Parse(typeof(Category), (string)i_Entry["category"]);
		List<Rebate> vRebates = new List<Rebate>();
		foreach (Hashtable vEntry in (ArrayList)i_Entry["rebates"])
		{
			Rebate vRebate = new Rebate();
			vRebate.m_BeginDate = (string)vEntry["begin"];
			vRebate.m_EndDate = (string)vEntry["end"];
			vRebate.m_SalePercent = Convert.ToSingle(vEntry["sale"]);
			vRebates.Add(vRebate);
		}
		string vId = (string)i_Entry["id"];
		string vName = (string)i_Entry["name"];
		string vDescription = (string)i_Entry["description"];
		int vPrice = Convert.ToInt32(i_Entry["price"]);
		if (vCategory == Category.colors)
		{
			ArrayList vColors = (ArrayList)i_Entry["colors"];
			Color[] vPackColors = new Color[vColors.Count];
			for (int i = 0; i < vColors.Count; ++i)
			{
				ArrayList vRgb = (ArrayList)vColors[i];
				vPackColors[i] = new Color(Convert.ToSingle(vRgb[0]), Convert.ToSingle(vRgb[1]), Convert.ToSingle(vRgb[2]));
			}
			string[] vTextures = (string[])((ArrayList)i_Entry["textures"]).ToArray(typeof(string));
			return new ColorPack(vCategory, vId, vName, vDescription, vPrice, vRebates, vPackColors, vTextures, (bool)i_Entry["owned"]);
		}
		ShopItem vItem = new ShopItem();
		vItem.m_CategoryID = vCategory;
		vItem.m_ItemID = vId;
		vItem.m_ItemName = vName;
		vItem.m_Description = vDescription;
		vItem.m_Price = vPrice;
		vItem.m_Rebates = vRebates;
		return vItem;
	}

	/*! \brief The player's power-ups bought, privileges, season pass end and level editor items, as the server keeps them. */
	private static void ReadInventory(Hashtable i_Inventory)
	{
		if (i_Inventory == null)
		{
			return;
		}
		foreach (DictionaryEntry vEntry in (Hashtable)i_Inventory["powerups"])
		{
			InventoryManager.Instance.SyncBloxx((Block.BlockType)Enum.Parse(typeof(Block.BlockType), (string)vEntry.Key), Convert.ToInt32(vEntry.Value));
		}
		foreach (string vName in (ArrayList)i_Inventory["privileges"])
		{
			InventoryManager.Instance.AddPrivilege((InventoryManager.Privilege)Enum.Parse(typeof(InventoryManager.Privilege), vName));
		}
		string vSeasonPass = i_Inventory["seasonpass"] as string;
		if (!string.IsNullOrEmpty(vSeasonPass))
		{
			InventoryManager.Instance.AddPrivilege(DateTime.ParseExact(vSeasonPass, m_DateFormat, CultureInfo.InvariantCulture));
		}
		foreach (string vItem in (ArrayList)i_Inventory["editor"])
		{
			Instance.AddEditorItem(vItem);
		}
	}
	#endregion

	#region Purchases
	/*! \brief The colour pack becomes the player's: marked owned in the catalogue and put in the inventory. */
	public void BuyColorPack(string i_PackId)
	{
		ColorPack vPack = m_ItemList.Find(vItem => vItem.m_CategoryID == Category.colors && vItem.m_ItemID == i_PackId) as ColorPack;
		if (vPack == null)
		{
			return;
		}
		vPack.m_Owned = true;
		if (!InventoryManager.Instance.m_PlayerColorPack.ContainsKey(i_PackId))
		{
			InventoryManager.Instance.m_PlayerColorPack.Add(i_PackId, vPack);
		}
	}

	/*! \brief Sends again a purchase kept by the InventoryManager (which takes the coins itself); i_OnDone is
	 *  called once the server has answered. */
	public void BuySomethingWithTimePad(PurchaseRequestItem i_Item, Callback i_OnDone)
	{
		Purchase(i_Item, i_OnDone, null, false);
	}

	/*! \brief Sends a purchase: on success the price is taken from the player's coins. A purchase the server
	 *  never got is kept to be sent again, unless i_OnAnswer takes the answer (the coin shop shows it).
	 *  i_OnDone (may be null) is called once done, then i_OnAnswer (may be null) with the server's answer. */
	public void BuySomethingWithTimePad(string i_Category, string i_SubType, string i_SubId, string i_ColorId, string i_Price, string i_Receipt, Callback i_OnDone, Callback<int, object> i_OnAnswer = null)
	{
		Purchase(new PurchaseRequestItem(i_Category, i_SubType, i_SubId, i_ColorId, i_Price, i_Receipt), i_OnDone, i_OnAnswer, true);
	}

	private void Purchase(PurchaseRequestItem i_Item, Callback i_OnDone, Callback<int, object> i_OnAnswer, bool i_FirstSend)
	{
		ServerRequestManager.Instance.SendRequest("getonetimepad", null, delegate(int i_Result, object i_Data)
		{
			if (i_Result != ServerRequestManager.SUCCESS)
			{
				PurchaseDone(i_Item, i_OnDone, i_OnAnswer, i_FirstSend, i_Result, i_Data);
				return;
			}
			Hashtable vPad = (Hashtable)i_Data;
			Hashtable vParams = new Hashtable();
			vParams["category"] = i_Item.m_Category;
			vParams["subtype"] = i_Item.m_SubType;
			vParams["subid"] = i_Item.m_SubId;
			vParams["colorid"] = i_Item.m_ColorId;
			vParams["price"] = i_Item.m_Price;
			vParams["receipt"] = i_Item.m_receipt;
			vParams["key"] = vPad["onetimekey"];
			vParams["validation"] = FacebookAPI.Instance.CreateValidation(i_Item.m_Category + "-" + i_Item.m_SubType + "-" + i_Item.m_SubId + "-" + i_Item.m_Price + "-" + vPad["onetimepad"]);
			ServerRequestManager.Instance.SendRequest("buysomething", vParams, delegate(int i_BuyResult, object i_BuyData)
			{
				PurchaseDone(i_Item, i_OnDone, i_OnAnswer, i_FirstSend, i_BuyResult, i_BuyData);
			}, true, true);
		}, true, true);
	}

	private void PurchaseDone(PurchaseRequestItem i_Item, Callback i_OnDone, Callback<int, object> i_OnAnswer, bool i_FirstSend, int i_Result, object i_Data)
	{
		Hashtable vError = i_Data as Hashtable;
		if (i_Result == ServerRequestManager.SUCCESS)
		{
			if (i_FirstSend)
			{
				CurrentUserManager.Instance.SpendCoins((uint)double.Parse(i_Item.m_Price, CultureInfo.InvariantCulture));
			}
			if (i_Item.m_Category == Category.colors.ToString())
			{
				BuyColorPack(i_Item.m_SubId);
			}
			else if (i_Item.m_Category == "privileges" && i_Item.m_SubType == InventoryManager.Privilege.adsfreeandroid.ToString())
			{
				InventoryManager.Instance.AdsFreeRequestValidated();
			}
		}
		else if (vError["error_id"] is uint)
		{
			// No answer from the server (a client error).
			if (i_FirstSend && i_OnAnswer == null)
			{
				InventoryManager.Instance.PurchaseFail_Add(i_Item);
			}
			vError["error_id"] = Convert.ToDouble(vError["error_id"]);
		}
		if (i_OnDone != null)
		{
			i_OnDone();
		}
		if (i_OnAnswer != null)
		{
			i_OnAnswer(i_Result, i_Data);
		}
	}
	#endregion
}
