/*
 * Keeps the player's inventory as one persistent singleton. It holds power-up block counts,
 * upgrade levels, privilege flags, unlocked block textures and custom color packs, plus a queue of
 * purchase requests that failed to go through. Awake builds a default inventory, which calls into
 * BlockMeshesManager and ShopManager. Start registers the object with ProfileManager as an
 * IGameData. SaveGame writes an Inventory and a ShopFail XML block, and LoadGame reads them back
 * after resetting to defaults. A coroutine replays failed purchases one at a time, waiting for
 * each shop request's callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;
using System.Globalization;
using SbkExtensionMethods;

public class InventoryManager : AbstractManager, IGameData 
{
	/// <summary>
	/// Values index m_Upgrades, whose length of 3 matches the three members.
	/// </summary>
	public enum Upgrade
	{
		scoremultiplier = 0,
		extrarevolution,
		maxcombolevel
	}
	
	/// <summary>
	/// Member names match the keys of m_BlockTextures, except the default-unlocked plastic key,
	/// which has no member.
	/// </summary>
	public enum Textures
	{
		glossy = 0,
		transparent,
		metal,
		neon,
		diamond
	}
	
	/// <summary>
	/// Values index m_Privileges. For example, adsfreeandroid is 4, the last of the five slots.
	/// </summary>
	public enum Privilege
	{
		worldtraveler = 0,
		realhardcore,
		seasonpass,
		adsfree,
		adsfreeandroid,
	}
	
	//Fields
	private static InventoryManager m_Instance;
	private ProfileManager.ExecutionOrder m_ExecutionOrder = ProfileManager.ExecutionOrder.Inventory;
	/// <summary>
	/// Maps each power-up block type to its slot in m_BloxxQty: the position here is the index
	/// there, so GoldZap's count lives at m_BloxxQty[2].
	/// </summary>
	private Block.BlockType[] m_BloxxType = new Block.BlockType[] {
		Block.BlockType.Explosive, 
		Block.BlockType.TimeFreeze, 
		Block.BlockType.GoldZap, 
		Block.BlockType.SurprisePower};
	private int[] m_BloxxQty = new int[5];  //WARNING!!! THIS NEEDS TO CHANGE IF A NEW BLOXX IS ADDED!!!
	public int[] m_BloxxQtyUsed = new int[5]; //For tweaking game balance (ie: see if there is too much of one type of block being used)
	private int[] m_Upgrades = new int[3];
	private bool[] m_Privileges = new bool[5];
	/// <summary>
	/// End of the season pass. It only matters while the seasonpass privilege is set, and only the
	/// AddPrivilege overloads move it.
	/// </summary>
	public DateTime m_SeasonPassEnd = DateTime.Now;
	
	/// <summary>
	/// Maps each texture key to an unlocked flag. CreateDefaultInventory creates it, and SaveGame
	/// writes it as Texture elements.
	/// </summary>
	public Dictionary<string, bool> m_BlockTextures;
	
	//Custom colors
	#region From ShopManager
	//Player color pack
	public Dictionary<string, ShopManager.ColorPack> m_PlayerColorPack = new Dictionary<string, ShopManager.ColorPack>();
	
	//Free basic colors
	public Color[] m_FreeBaseColors = new Color[] {
		new Color(1,0,0), 
		new Color(0,1,0), 
		new Color(0,0,1), 
		new Color(1,1,0),
		new Color(1f, 156f/255f, 0f)
	};
	#endregion
	
	//Storage until the receipt has been validated
	private List<ShopManager.PurchaseRequestItem> m_PurchaseRequestItemFail = new List<ShopManager.PurchaseRequestItem>();
	/// <summary>
	/// Set once the resend coroutine has emptied the queue; after that, PurchaseFail_Resend does
	/// nothing.
	/// </summary>
	public bool m_PurchaseFailResendDone;
	/// <summary>
	/// True while a replayed request is waiting for its RequestDone callback; the coroutine polls
	/// it every frame.
	/// </summary>
	public bool m_PurchaseRequestPending;
	/// <summary>
	/// Sum of the recomputed prices for the current replayed request. RequestDone charges it and
	/// then resets it.
	/// </summary>
	private uint m_TotalPriceToRemove;


	#region Construction
	//Properties
	public static InventoryManager Instance
	{
		get {return m_Instance;}
	}
	
	public Block.BlockType[] BloxxType
	{
		get {return m_BloxxType;}
	}
	
	public int[] BloxxQty
	{
		get {return m_BloxxQty;}
	}
	
	public int[] Upgrades
	{
		get {return m_Upgrades;}
	}
	
	public bool[] Privileges
	{
		get {return m_Privileges;}
	}
	
	#region Monobehaviour
	
	/// <summary>
	/// Clears the static slot, so Instance returns null afterwards.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_Instance = null;
	}
	
	// Use this for initialization
	void Awake () 
	{
		// Persistence is requested before the singleton check. A duplicate only gets a log message
		// and still builds its own default inventory.
		DontDestroyOnLoad(this);
		if(m_Instance == null)
			m_Instance = this;
		else
			Debug.Log("More than one instance of InventoryManager.", this);
		
		// BlockMeshesManager.Instance and ShopManager.Instance must already be set, because
		// CreateDefaultInventory calls both.
		CreateDefaultInventory();
	}
	
	// Use this for initialization
	void Start () 
	{
		// Registration waits for Start, so ProfileManager.Instance is looked up after the Awake
		// calls have run.
		Register();
	}
	
	
	#endregion
	#endregion
	
	#region Ads Free Global requests
	/// <summary>
	/// Copies the current user's email, password, session id and user id into the keychain under
	/// fixed keys, which GetFreeMotleyData reads back.
	/// </summary>
	public void AdsFreePrePurchase()
	{
		KeychainWrapperBinding.setObject("email", (string) CurrentUserManager.Instance[CurrentUserManager.TFieldName.Email]);
		KeychainWrapperBinding.setObject("pass", (string) CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password]);
		KeychainWrapperBinding.setObject("session", (string) CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId]);
		KeychainWrapperBinding.setObject("user", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString());
	}
	
	/// <summary>
	/// Rebuilds the current user from those keychain entries after resetting it. A user id that
	/// does not parse as an int keeps its reset value. Remembered login is switched on only when
	/// all three strings are non-empty and the id is non-zero; otherwise it only logs.
	/// </summary>
	public void GetFreeMotleyData()
	{
		CurrentUserManager.Instance.ResetData();
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.Email] = KeychainWrapperBinding.getObject("email", "com.galdavo.bloxx");
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password] = KeychainWrapperBinding.getObject("pass", "com.galdavo.bloxx");
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId] = KeychainWrapperBinding.getObject("session", "com.galdavo.bloxx");
		int tmp = 0;
		if(int.TryParse(KeychainWrapperBinding.getObject("user", "com.galdavo.bloxx"), out tmp))
		{
			CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId] = (uint) tmp;
		}
		if((string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Email] != string.Empty && 
			(string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password] != string.Empty &&
			(uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId] != 0 &&
			(string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId] != string.Empty)
		{
			LoginManager.Instance.LoginRemember = true;
		}
		else
		{
			Debug.Log("Unable to retrive some user data from Motley Blocks Free");
		}
	}
	#endregion
	
	#region Purchase failed
	//Purchase failed methods :)
	public void PurchaseFail_Add(ShopManager.PurchaseRequestItem i_Item)
	{
		// Queued entries are replayed by PurchaseFail_WaitAndSend and written to the ShopFail
		// block by SaveGame.
		m_PurchaseRequestItemFail.Add(i_Item);
	}
	
	/// <summary>
	/// Resends all the failed purchases on store load
	/// </summary>
	public void PurchaseFail_Resend()
	{
		// The coroutine is started by name, and the flag blocks any further start once a run has
		// finished.
		if(!m_PurchaseFailResendDone)
			StartCoroutine("PurchaseFail_WaitAndSend");
	}
	
	/// <summary>
	/// Takes the front of the queue, reprices it from the matching shop items, sends it and removes
	/// it. It then waits until RequestDone clears the pending flag, so requests go out one at a
	/// time and in queue order. For coins the rebate is added as a bonus; otherwise it is a
	/// discount. For example, price 100 with a 0.2 rebate gives 120 coins or costs 80. The uint
	/// cast drops any fraction.
	/// </summary>
	IEnumerator PurchaseFail_WaitAndSend()
	{
		m_TotalPriceToRemove = 0;
		while(m_PurchaseRequestItemFail.Count > 0)
		{
			m_PurchaseRequestPending = true;
			ShopManager.PurchaseRequestItem rItem = m_PurchaseRequestItemFail[0];
			foreach (ShopManager.ShopItem item in ShopManager.Instance.m_ItemList) 
			{
				if(item.m_CategoryID.ToString() == rItem.m_Category && item.m_ItemID == rItem.m_SubId)
				{
					//Calculate price
					float sale = 0;
					if(item.m_Rebates != null)
					{
						
					    // Keeps the largest rebate whose window has begun and not yet ended.
					    // ParseExact throws on any date not in yyyy-MM-dd form.
					    foreach (ShopManager.Rebate rebate in item.m_Rebates)
					    {
					        DateTime beginDate = DateTime.ParseExact(rebate.m_BeginDate, "yyyy-MM-dd",
					                                                 CultureInfo.InvariantCulture);
					        DateTime endDate = DateTime.ParseExact(rebate.m_EndDate, "yyyy-MM-dd",
                                     										CultureInfo.InvariantCulture);
                            if (rebate.m_SalePercent > sale && beginDate.CompareTo(DateTime.Now) < 0 && endDate.CompareTo(DateTime.Now) > 0)
                                sale = rebate.m_SalePercent;
                        }
					}

					float price = 0;
					if(item.m_CategoryID == ShopManager.Category.coins)
						price = item.m_Price + (item.m_Price * sale);
					else
						price = item.m_Price - (item.m_Price * sale);
					
					//Set the price for this item request
					rItem.m_Price = price.ToString();
					
					m_TotalPriceToRemove += (uint) price;
				}
			}
			
			//Send request
			ShopManager.Instance.BuySomethingWithTimePad(rItem, RequestDone);
			
			//Remove the pending purchase
			m_PurchaseRequestItemFail.RemoveAt(0);
			// yield return 0 makes each check of the flag wait one frame.
			while(m_PurchaseRequestPending)
			{
				yield return 0;
			}
		}
		m_PurchaseFailResendDone = true;
	}
	
	/// <summary>
	/// Callback passed with each replayed request. It charges the accumulated price, then releases
	/// the coroutine so it sends the next request.
	/// </summary>
	private void RequestDone()
	{
		CurrentUserManager.Instance.SpendCoins(m_TotalPriceToRemove);
		m_TotalPriceToRemove = 0;
		m_PurchaseRequestPending = false;
	}

	#endregion
	#region Bought Item
	
	/// <summary>
	/// Asks the shop for the Android ads-free privilege at price "0", with no completion callback.
	/// </summary>
	public void SendAdsFreeRequest()
	{
		ShopManager.Instance.BuySomethingWithTimePad(
			"privileges",
			Privilege.adsfreeandroid.ToString(),
			string.Empty,
			string.Empty,
			"0",
			string.Empty, null);
	}
	
	/// <summary>
	/// Shows a localized popup. The coins and the ads-free flag are granted only when the popup
	/// calls AdsFreeCoins at its end.
	/// </summary>
	public void AdsFreeRequestValidated()
	{
		PopupManager.MessageDisplay message = new PopupManager.MessageDisplay();
		message.m_Description = Language.Get("540020");
		message.m_CallbackEnd = AdsFreeCoins;
		
		PopupManager.ShowPopupMessage(message);
	}
	
	public void AdsFreeCoins()
	{
		CurrentUserManager.Instance.AddCoins(500);
		ApplicationManager.Instance.m_AdsFree = true;
	}
	
	/// <summary>
	/// Sets the ads-free state in both ApplicationManager and m_Privileges. LoadGame passes OnLoad
	/// as true, so restoring a saved flag never re-sends the shop request; only a premium grant
	/// outside loading does.
	/// </summary>
	public void AddFreePrivilege(bool i_Premium, bool OnLoad)
	{
		ApplicationManager.Instance.m_AdsFree = i_Premium;
		if(i_Premium && !OnLoad)
		{
			SendAdsFreeRequest();
		}
		
		m_Privileges[(int)Privilege.adsfreeandroid] = i_Premium;
	}
	
	/// <summary>
	/// The season pass gets an end one year from now; any other privilege only has its flag set.
	/// </summary>
	public void AddPrivilege(Privilege i_Privilege)
	{
		m_Privileges[(int)i_Privilege] = true;
		if(i_Privilege == Privilege.seasonpass)
		{
			m_SeasonPassEnd = DateTime.Now.AddYears(1);
		}
	}
	
	/// <summary>
	/// Turns on the season pass with the given end only if that end is still in the future. A past
	/// date leaves the flag and the end unchanged.
	/// </summary>
	public void AddPrivilege(DateTime endTime)
	{
		if(endTime.CompareTo(DateTime.Now) > 0)
		{
			m_Privileges[(int)Privilege.seasonpass] = true;
			m_SeasonPassEnd = endTime;
		}
	}
	
	/// <summary>
	/// Adds to the count slot whose type matches in m_BloxxType. A type not listed there is
	/// ignored, and a negative quantity subtracts.
	/// </summary>
	public void AddBloxx(Block.BlockType i_Type, int i_Qty)
	{
		for(int i = 0; i < m_BloxxType.Length; i++)
		{
			if(m_BloxxType[i] == i_Type)
			{
				m_BloxxQty[i] += i_Qty;
				break;
			}
		}
	}
	
	/// <summary>
	/// Uses the same lookup as AddBloxx but overwrites the count instead of adding to it.
	/// </summary>
	public void SyncBloxx(Block.BlockType i_Type, int i_Qty)
	{
		for(int i = 0; i < m_BloxxType.Length; i++)
		{
			if(m_BloxxType[i] == i_Type)
			{
				m_BloxxQty[i] = i_Qty;
				break;
			}
		}
	}
    #endregion
	
    #region Inventory

	//Request received
	public void RequestReceived(int i, object retour)
	{
		switch (i)
		{
			default:
				break;
		}
	}
	
	/// <summary>
	/// Marks a texture as unlocked. The indexer adds the key if it was not among the defaults.
	/// </summary>
	public void NewBloxxText(string i_TexId)
	{
		m_BlockTextures[i_TexId] = true;
	}
	#endregion

	#region Inventory Methodes
	/// <summary>
	/// Replaces the counts, upgrades, privileges, textures and color packs with fresh defaults,
	/// leaving plastic as the only unlocked texture. It also resets block meshes and shop editor
	/// colors. The failed-purchase queue and the season pass end are left as they are.
	/// </summary>
	public void CreateDefaultInventory()
	{
		m_BloxxQty = new int[5];
		m_Upgrades = new int[3];
		m_Privileges = new bool[5];
		m_BlockTextures = new Dictionary<string, bool>();
		m_BlockTextures.Add("plastic", true);
		m_BlockTextures.Add("glossy", false);
		m_BlockTextures.Add("transparent", false);
		m_BlockTextures.Add("metal", false);
		m_BlockTextures.Add("neon", false);
		m_BlockTextures.Add("diamond", false);
		m_PlayerColorPack = new Dictionary<string, ShopManager.ColorPack>();
		
		BlockMeshesManager.Instance.Reset();
		ShopManager.Instance.ResetEditorColors();

		// SaveGame writes this value back as CoinsUsed.
		m_CoinsUsed = 0;
		
		Debug.Log("Default data created");
	}

	public void Register()
	{
		ProfileManager.Instance.Register(this);
	}
	
	public void UnRegister()
	{
		ProfileManager.Instance.Unregister(this);
	}

	public void ResetData()
	{
		CreateDefaultInventory();
	}

	/// <summary>
	/// Writes tab-indented elements. If the texture map is missing, it is rebuilt first, which also
	/// resets the rest of the inventory. Bool values are written through ToString, as True or
	/// False.
	/// </summary>
	public void SaveGame(StreamWriter i_Writer)
	{
		if(m_BlockTextures == null)
			CreateDefaultInventory();

		i_Writer.WriteLine("\t<Inventory>");
		foreach(KeyValuePair<string, bool> tex in m_BlockTextures)
			i_Writer.WriteLine("\t\t<Texture type=\"" + tex.Key + "\" qty=\"" + tex.Value + "\" />");
		
		foreach(KeyValuePair<string, ShopManager.ColorPack> cp in m_PlayerColorPack)
		{
			ShopManager.ColorPack colorPack = cp.Value;
			if(colorPack != null)
			{
				// Description and name are escaped for XML attributes; the id and texture names
				// are written as they are.
				i_Writer.WriteLine("\t\t<ColorPacks id=\"" + cp.Key + "\" desc=\"" + System.Security.SecurityElement.Escape(colorPack.m_Description) + "\" name=\"" + System.Security.SecurityElement.Escape(colorPack.m_PackName) + "\">");
				for(int i = 0; i < 5; i++)
				{
					// Each color writes r, g and b as three 8-digit hex fields, 24 characters in
					// all, which LoadGame reads back at offsets 0, 8 and 16. Every pack writes
					// exactly five colors.
					i_Writer.WriteLine("\t\t\t<ColorInfos value=\"" +
						string.Format("{0:X8}{1:X8}{2:X8}", colorPack.m_Colors[i].r.ToBinUInt32(), colorPack.m_Colors[i].g.ToBinUInt32(), colorPack.m_Colors[i].b.ToBinUInt32()) +
						"\" texture=\"" + colorPack.m_Textures[i] + "\" />");
				}
				i_Writer.WriteLine("\t\t</ColorPacks>");
			}
		}
		i_Writer.WriteLine("\t\t<CoinsUsed value=\"" + m_CoinsUsed + "\" />");
		i_Writer.WriteLine("\t\t<AdsFree value=\"" + m_Privileges[(int) Privilege.adsfreeandroid] + "\" />");
		i_Writer.WriteLine("\t</Inventory>");
		
		//And the fail!
		i_Writer.WriteLine("\t<ShopFail>");
		foreach(ShopManager.PurchaseRequestItem pri in m_PurchaseRequestItemFail)
		{
			// These attribute values are written without escaping.
			i_Writer.WriteLine("\t\t<item cat=\"" + pri.m_Category + "\" typ=\"" + 
				pri.m_SubType + "\" id=\"" + pri.m_SubId + "\" rec=\"" +
				pri.m_receipt + "\" pri=\"" + pri.m_Price + "\" col=\"" + 
				pri.m_ColorId + "\" />");
		}
		i_Writer.WriteLine("\t</ShopFail>");
	}
	
	/// <summary>
	/// Starts from defaults, so any value absent from the file stays at its default. Within
	/// Inventory it handles only ColorPacks, CoinsUsed and AdsFree children and skips the rest.
	/// </summary>
	public void LoadGame(XmlTool.XmlNode i_RootNode)
	{
		ResetData();
		if(i_RootNode != null)
		{
			XmlTool.XmlNode root = i_RootNode.GetChild("Inventory");
			if(root != null)
			{
				//Go get the catagories
				List<XmlTool.XmlNode> CatList = root.GetChildList();
				foreach(XmlTool.XmlNode node in CatList)
				{
					if(node.GetName() == "ColorPacks")
					{
						string packId = node.GetAttribute("id");
						Color[] colors = new Color[5];
						string[] textures = new string[5];
						int i = 0;
						// Fills slots in document order. SaveGame writes five children per pack,
						// matching the five-slot arrays.
						foreach(XmlTool.XmlNode n in node.GetChildList())
						{
							textures[i] = n.GetAttribute("texture");
							string rgb = n.GetAttribute("value");
							colors[i] = Color.white;
							colors[i].r = Convert.ToUInt32(rgb.Substring(0,8), 16).ToBinSingle();
							colors[i].g = Convert.ToUInt32(rgb.Substring(8,8), 16).ToBinSingle();
							colors[i].b = Convert.ToUInt32(rgb.Substring(16,8), 16).ToBinSingle();
							++i;
						}
						ShopManager.ColorPack cp = new ShopManager.ColorPack(ShopManager.Category.colors, packId, node.GetAttribute("name"), node.GetAttribute("desc" ),0,null,colors,textures, true);
						// Dictionary.Add throws if the same pack id appears twice in the file.
						m_PlayerColorPack.Add(packId, cp);
						// Also marks the pack as bought in ShopManager.
						ShopManager.Instance.BuyColorPack(packId);
					}
					else if(node.GetName() == "CoinsUsed")
					{
						m_CoinsUsed = node.GetAttributeAsFloat("value");
					}
					else if(node.GetName() == "AdsFree")
					{
						// Passing true for OnLoad keeps this from sending a new ads-free request.
						AddFreePrivilege(node.GetAttributeAsBool("value"), true);
					}
				}
			}
			root = i_RootNode.GetChild("ShopFail");
			if(root != null)
			{
				foreach(XmlTool.XmlNode node in root.GetChildList())
				{
					// Saved failures are appended to the queue for PurchaseFail_Resend to replay.
					m_PurchaseRequestItemFail.Add(new ShopManager.PurchaseRequestItem(
						node.GetAttribute("cat"), 
						node.GetAttribute("typ"),
						node.GetAttribute("id"),
						node.GetAttribute("col"),
						node.GetAttribute("pri"),
						node.GetAttribute("rec")));
				}
			}
		}
	}

	public float m_CoinsUsed;
	
	/// <summary>
	/// Returns the Inventory order set in the field initializer.
	/// </summary>
	public ProfileManager.ExecutionOrder ExecutionOrder {
		get {
			return m_ExecutionOrder;
		}
	}
	#endregion
}
