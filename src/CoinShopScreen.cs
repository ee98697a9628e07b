/*
 * Runs a coin shop with three tabs: power-ups, level packs and colour packs. Each tab has its own
 * scroll list, radio button and title at the same index, and (int)ShopManager.TypeShopRegular is
 * used as that index. ShowScreen fills all three lists from ShopManager's item list by category,
 * hides them, and then shows the requested tab or the power-up tab. A Buy handler copies the
 * selected row's price and name into the m_buy* fields and opens a confirmation popup. Only after
 * a yes does DoTransaction send those fields to the server, and TransactionValidatedByServer
 * applies the result using the same fields, so they describe one pending purchase at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using com.ootii.Messages;
using POINTER_INFO = ControllerBloxx.POINTER_INFO;
using System.Globalization;

public class CoinShopScreen : UIScreen
{
	public SpriteText m_Tilte = null;

	public UIRadioBtn[] m_TabRadioBtn = null;

	public GameObject m_RefPanel = null;
	public GameObject m_CurrentScroll = null;

	
	public UIScrollList[] m_TabScrollList = null;
	public UIRadioBtn m_CurrentButton=null;
	private string[] m_TabNameShop = null;
	
	//POPUP PARAMETERS
	private uint m_price =0;
	/// <summary>
	/// Purchase parameters set by a Buy handler and read by DoTransaction and
	/// TransactionValidatedByServer.
	/// </summary>
	private ShopManager.Category m_buyCategory;
	private string m_buyType=string.Empty;
	private string m_buyName=string.Empty;
	private string m_buyString=string.Empty;
	private string m_buyColor=string.Empty;
	
	
	
	protected override void OnDestroy()
	{ 
		m_Tilte=null; 
		m_RefPanel=null; m_TabScrollList=null; m_TabRadioBtn=null;
		m_TabNameShop=null;
		base.OnDestroy();
	}

	
	protected override void Awake()
	{
		base.Awake();
		
		// The array is sized by the number of scroll lists, but three entries are filled, so at
		// least three lists must be assigned or this throws.
		m_TabNameShop=new string[m_TabScrollList.Length];
		m_TabNameShop[0]=Language.Get("190004"); //get from loca
		m_TabNameShop[1]=Language.Get("190006"); //get from loca
		m_TabNameShop[2]=Language.Get("190007"); //get from loca
		
	}
	
	void OnEnable()
	{
		StartCoroutine("PlayAnimStart");
		
	}
	
	IEnumerator PlayAnimStart ()
	{
		while(PlayerInfoScreen.Instance == null)
		yield return 0;
		PlayerInfoScreen.Instance.UpdateInfoPlayerTop();
	}
	
	
	void InitListPower()
	{
		for (int i = 0; i < ShopManager.Instance.m_ItemList.Count; i++)
		{
			ShopManager.ShopItem currentObj = ShopManager.Instance.m_ItemList[i];
			
			if (currentObj.m_CategoryID == ShopManager.Category.powerups)
			{
				GameObject currentCoinShopPanel=Instantiate(m_RefPanel) as GameObject;
				CoinShopPanel CurrentCoinShopPanelSc = currentCoinShopPanel.GetComponent<CoinShopPanel>();
				
				StyleSheet background = currentCoinShopPanel.transform.FindChild("Background").gameObject.GetComponent<StyleSheet>();
				background.SetCameraRecursively(mCamera);
			
				UIButton CurrentBtn = CurrentCoinShopPanelSc.m_BtnGoAction;
				// The item ID is the action parameter; BuyPowerUp keeps it as m_buyType, and a
				// successful purchase parses it as a Block.BlockType name, so power-up IDs must
				// match that enum.
				UIManager.AddAction<CoinShopScreen>(CurrentBtn, this.gameObject, "BuyPowerUp", POINTER_INFO.INPUT_EVENT.TAP, currentObj.m_ItemID.ToString());

				// Keeps the highest sale percent among rebates active now; for example an active
				// 10 and an expired 25 give 10.
				var discount = 0f;
				if (currentObj.m_Rebates != null) 
				{
					foreach (ShopManager.Rebate rebate in currentObj.m_Rebates) 
					{
						// Dates must be exactly "yyyy-MM-dd", or ParseExact throws. They parse to
						// midnight, so a rebate applies from its begin day and is over once its
						// end day starts.
						var begindate = DateTime.ParseExact(rebate.m_BeginDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
						var enddate = DateTime.ParseExact(rebate.m_EndDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
						
						if (rebate.m_SalePercent > discount && begindate.CompareTo(System.DateTime.Now) < 0 && enddate.CompareTo(System.DateTime.Now) > 0) 
						{
							discount = rebate.m_SalePercent;
						}
					}
				}
				
				CurrentCoinShopPanelSc.SetInfos( currentObj.m_CategoryID.ToString()+"_"+currentObj.m_ItemID ,currentObj.m_ItemName,currentObj.m_Description,currentObj.m_Price, discount, string.Empty, 0);
				m_TabScrollList[0].AddItem(currentCoinShopPanel);
			}
		}
		
		m_TabScrollList[0].ScrollToItem(0,0.0f);
	}
	
	//get current level packs
	void InitListLevels()
	{
		for (int i = 0; i < ShopManager.Instance.m_ItemList.Count; i++)
		{
			ShopManager.ShopItem currentObj = ShopManager.Instance.m_ItemList[i];
			
			if (currentObj.m_CategoryID == ShopManager.Category.levelpacks)
			{
				GameObject currentLevelShopPanel = Instantiate(m_RefPanel) as GameObject;
				StyleSheet background = currentLevelShopPanel.transform.FindChild("Background").gameObject.GetComponent<StyleSheet>();
				background.SetCameraRecursively(mCamera);
				CoinShopPanel CurrentLevelShopPanelSc = currentLevelShopPanel.GetComponent<CoinShopPanel>();
				
				UIButton CurrentBtn = CurrentLevelShopPanelSc.m_BtnGoAction;
				UIManager.AddAction<CoinShopScreen>(CurrentBtn, this.gameObject, "BuyLevelPack", POINTER_INFO.INPUT_EVENT.TAP, currentObj.m_ItemID.ToString());
				var discount = 0f;
				var price = currentObj.m_Price;
				// While the season pass privilege at index 2 is set and the pass has not ended,
				// level packs are priced 0 and rebates are not checked.
				if (InventoryManager.Instance.Privileges[2] && InventoryManager.Instance.m_SeasonPassEnd.CompareTo(System.DateTime.Now) > 0)
				{
					price = 0;
				}
				else if (currentObj.m_Rebates != null) 
				{
					foreach (ShopManager.Rebate rebate in currentObj.m_Rebates) 
					{
						var begindate = DateTime.ParseExact(rebate.m_BeginDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
						var enddate = DateTime.ParseExact(rebate.m_EndDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
						
						if (rebate.m_SalePercent > discount && begindate.CompareTo(System.DateTime.Now) < 0 && enddate.CompareTo(System.DateTime.Now) > 0) 
						{
							discount = rebate.m_SalePercent;
						}
					}
				}
				CurrentLevelShopPanelSc.SetInfos( currentObj.m_CategoryID.ToString()+"_"+currentObj.m_ItemID ,currentObj.m_ItemName,currentObj.m_Description,price, discount, string.Empty, 2);

				//update buyout for existing pac
				if ( MyGameManager.Instance.GetIndexPackage(uint.Parse(currentObj.m_ItemID))!=-1)
				{
					CurrentLevelShopPanelSc.BuyOut();
				}
				m_TabScrollList[1].AddItem(currentLevelShopPanel);
			}
		}
		
		m_TabScrollList[1].ScrollToItem(0,0.0f);
	}

	public void CallbackInitListLevels()
	{
	}

	void InitListBloxx()
	{
		for (int i = 0; i < ShopManager.Instance.m_ItemList.Count; i++)
		{
			ShopManager.ShopItem currentObj = ShopManager.Instance.m_ItemList[i];
			
			if (currentObj.m_CategoryID == ShopManager.Category.colors)
			{
				GameObject currentBloxxShopPanel = Instantiate(m_RefPanel) as GameObject;
				currentBloxxShopPanel.transform.FindChild("Background").gameObject.GetComponent<StyleSheet>().SetCameraRecursively(mCamera);
				CoinShopPanel CurrentBloxxShopPanelSc = currentBloxxShopPanel.GetComponent<CoinShopPanel>();
				UIManager.AddAction<CoinShopScreen>(CurrentBloxxShopPanelSc.m_BtnGoAction, this.gameObject, "BuyColorPack", POINTER_INFO.INPUT_EVENT.TAP, currentObj.m_ItemID);
				// Colour packs take their discount from CurrentSalePercent instead of the rebate
				// loop used by the other tabs.
				CurrentBloxxShopPanelSc.SetInfos( currentObj.m_CategoryID.ToString()+"_"+currentObj.m_ItemID ,currentObj.m_ItemName,currentObj.m_Description,currentObj.m_Price, currentObj.CurrentSalePercent(), string.Empty, 1);
				// Owned colour packs are those whose item ID is a key in the player's colour pack
				// dictionary.
				if (InventoryManager.Instance.m_PlayerColorPack.ContainsKey(currentObj.m_ItemID))
				{
					CurrentBloxxShopPanelSc.BuyOut();
				}
				m_TabScrollList[2].AddItem(currentBloxxShopPanel);
			}
		}
		
		m_TabScrollList[2].ScrollToItem(0,0.0f);
	}
	
	public override void HideScreen()
	{
		base.HideScreen();
		// Clearing the lists on hide lets ShowScreen rebuild them without adding duplicate rows.
		if (m_TabScrollList != null)
		{
			m_TabScrollList[0].ClearList(true);
			m_TabScrollList[1].ClearList(true);
			m_TabScrollList[2].ClearList(true);
		}
	}
	
	public override void ShowScreen()
	{
		base.ShowScreen();
		
		
		InitListPower();
		InitListLevels();
		InitListBloxx();
		
		// All lists start hidden; only the one chosen by SetSpecificShop is shown again below.
		m_TabScrollList[0].gameObject.SetActiveRecursively(false);
		m_TabScrollList[1].gameObject.SetActiveRecursively(false);
		m_TabScrollList[2].gameObject.SetActiveRecursively(false);
		
		// A tab requested through ShopManager is opened; otherwise the screen opens on power-ups.
		if (ShopManager.Instance.m_CurrentShopRegular != ShopManager.TypeShopRegular.None)
		{
			SetSpecificShop(ShopManager.Instance.m_CurrentShopRegular);
		}
		else
		{
			SetSpecificShop(ShopManager.TypeShopRegular.Power);
		}
		
		m_CurrentScroll.active = true;
		m_CurrentButton.Value = true;
	}
	
	/// <summary>
	/// Reloads the shop screen; it is the close callback after error 10101, once the shop list has
	/// been fetched again.
	/// </summary>
	void ResetScrollList()
	{
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.ShopCenterScreen);
	}
	
	/// <summary>
	/// Hides the tab shown so far, then switches the radio button, list and title to the new index
	/// and shows that list.
	/// </summary>
	private void ChangeScroll(ShopManager.TypeShopRegular i_TypeShop)
	{
		m_CurrentScroll.SetActiveRecursively(false);
		int tabIndex=(int)i_TypeShop;
		m_CurrentButton=m_TabRadioBtn[tabIndex];
		m_CurrentScroll=m_TabScrollList[tabIndex].gameObject;
		m_Tilte.Text=m_TabNameShop[tabIndex];
		m_CurrentScroll.active=true;
		
	}
	
	private void SetSpecificShop(ShopManager.TypeShopRegular i_Shop)
	{
		if(i_Shop != ShopManager.TypeShopRegular.None)
		{
			int tabIndex=(int)i_Shop;
			m_CurrentButton = m_TabRadioBtn[tabIndex];
			m_CurrentScroll = m_TabScrollList[tabIndex].gameObject;
			m_Tilte.Text=m_TabNameShop[tabIndex];

			// The request is consumed so that a later show does not reopen the same tab.
			ShopManager.Instance.m_CurrentShopRegular = ShopManager.TypeShopRegular.None;
		}
		
		// Falls back to the first tab when no tab was given and none was chosen before.
		if (m_CurrentScroll == null)
		{
			m_CurrentButton = m_TabRadioBtn[0];
			m_CurrentScroll = m_TabScrollList[0].gameObject;
			m_Tilte.Text = m_TabNameShop[0];
		}
	}

	public void BackButton_OnClick()
	{
		ApplicationManager.Instance.LoadPreviousScreen();
		PlayButtonSfx();
	}
	
	
	
	public void PowerUpButton_OnClick()
	{
		ChangeScroll(ShopManager.TypeShopRegular.Power);
		PlayButtonSfx();
	}

	public void LevelUpButton_OnClick()
	{
		ChangeScroll(ShopManager.TypeShopRegular.Level);
		PlayButtonSfx();
	}
	
	public void BloxxUpButton_OnClick()
	{
		ChangeScroll(ShopManager.TypeShopRegular.Bloxx);
		PlayButtonSfx();
	}
	
	//POPUP CONFIRMATION
	void AskConfirmation()
	{
		PopupManager.MessageConfirm infoConfirm=new PopupManager.MessageConfirm();
		// "{0}" in the localized message is replaced by the item name taken from the selected row.
		infoConfirm.s_Message=Language.Get("650006").Replace("{0}",m_buyName.ToString());
		infoConfirm.s_Title=Language.Get("650005");
		infoConfirm.s_TextBtnNo=string.Empty;
		infoConfirm.s_TextBtnYes=string.Empty;
		infoConfirm.s_MessageListenerConfirmNo="toto";
		infoConfirm.s_MessageListenerConfirmYes="tata";
		// Only a yes starts the purchase; no calls CallbackNo, which does nothing.
		infoConfirm.s_CallBackYes=new Callback(DoTransaction);
		infoConfirm.s_CallBackNo=new Callback(CallbackNo);
		
		PopupManager.AskConfirmation(infoConfirm);
	}
	
	public void CallbackNo()
	{
	}

  private void DoTransaction ()
  {
	// The wait popup stays open until TransactionValidatedByServer broadcasts "WaitPopupDone".
	PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.WaitPopup);
	ShopManager.Instance.BuySomethingWithTimePad(m_buyCategory.ToString(), m_buyType, m_buyString, m_buyColor, m_price.ToString(), string.Empty, null, TransactionValidatedByServer);
  }
	
	
	public void TransactionValidatedByServer(int id,object data)
	{
		Messenger.Broadcast("WaitPopupDone");
		// An id of 1 is success; any other id is treated as failure and data is read as the error
		// details.
		if(id==1)
		{
			// Lowers the coin display by the price saved in m_price when the purchase was set up.
			PlayerInfoScreen.Instance.LaunchDecrement(m_price);			
			
			switch (m_buyCategory)
			{
				case ShopManager.Category.powerups:

					string bloxType = m_buyType;
					// Enum.Parse throws if the stored power-up ID is not a Block.BlockType name.
					InventoryManager.Instance.AddBloxx((Block.BlockType)System.Enum.Parse(typeof(Block.BlockType), bloxType), 1);
				break;
				
				case ShopManager.Category.levelpacks:
					//Update Text for levelpacks
					CoinShopPanel ShopPanel=m_TabScrollList[1].SelectedItem.gameObject.GetComponent<CoinShopPanel>();
					ShopPanel.BuyOut();	
					// Set Level pack for player use							
					MyGameManager.Instance.PackagesList.Add(new MyGameManager.PackageConfig(uint.Parse(m_buyType), m_buyName));	
					// The new pack is appended, so its index is the last one, and it becomes the
					// current pack.
					MyGameManager.Instance.m_IndexCurrentPack=MyGameManager.Instance.PackagesList.Count-1;	
					MyGameManager.Instance.FetchPackLevelList(null);
					MyGameManager.Instance.m_LevelPackListUpdate=false;
				break;
				
				// Colour packs need no inventory change here; they only get the success sound
				// below.
				default:
				break;			
			}
			// Success JINGLE
			FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.SuccessCoins);			
		}
		else
		{
			PopupManager.MessageDisplay iMessage = new PopupManager.MessageDisplay();
			
			iMessage.m_CallbackEnd=null;
			
			// data must be a Hashtable here, or the cast throws; error_id arrives as a double and
			// is converted to int.
			Hashtable result = (Hashtable)data;
			if (result.ContainsKey("error_id") && result["error_id"] != null)
			{	
				int errorID = (int)((double)result["error_id"]);
				if (errorID == 10001)
				{
				  iMessage.m_Description = Language.Get("650002");			
				}
				else if (errorID == 10101)
				{
				  iMessage.m_Description = Language.Get("650007");			
				  // For 10101 the shop list is fetched again, and closing the message reloads the
				  // shop screen.
				  ShopManager.Instance.FetchShopList();
				  iMessage.m_CallbackEnd = new Callback(ResetScrollList);
				}
				else
				{
				  iMessage.m_Description = Language.Get("650002");
				}
			}
			
			
			// When data has no error_id, the message is shown with no description set.
			PopupManager.ShowPopupMessage(iMessage);
			

		}
		
	}
	
	public void BuyPowerUp(string i_PowerUp)
	{		
		// Price and name come from the row currently selected in the power-up list, not from the
		// item ID parameter.
		CoinShopPanel ShopPanel=m_TabScrollList[0].SelectedItem.gameObject.GetComponent<CoinShopPanel>();
		m_price =(uint)ShopPanel.m_Price;
		m_buyType=i_PowerUp;
		m_buyCategory=ShopManager.Category.powerups;
		m_buyName=ShopPanel.m_Tilte.text;
		m_buyString = string.Empty;
		m_buyColor = string.Empty;
		AskConfirmation();
	}
	
	public void BuyBloxxTexture(string i_bloxxTexture)
	{		
	}
	
	
	public void BuyLevelPack(string i_levelPack)
	{

		// The level pack ID becomes m_buyType and is later parsed as an unsigned integer for the
		// new package.
		m_price =(uint)m_TabScrollList[1].SelectedItem.gameObject.GetComponent<CoinShopPanel>().m_Price;
		m_buyType=i_levelPack;
		m_buyCategory=ShopManager.Category.levelpacks;
		m_buyName=m_TabScrollList[1].SelectedItem.gameObject.GetComponent<CoinShopPanel>().m_Tilte.text;
		m_buyString = string.Empty;
		m_buyColor = string.Empty;
		AskConfirmation();
	}
	
	public void BuyColorPack(string i_colorpack)
	{
		m_price = (uint)m_TabScrollList[2].SelectedItem.gameObject.GetComponent<CoinShopPanel>().m_Price;
		// Colour packs always send type "pack" and pass the pack ID in m_buyString instead.
		m_buyType = "pack";
		m_buyCategory  = ShopManager.Category.colors;
		m_buyName = m_TabScrollList[2].SelectedItem.gameObject.GetComponent<CoinShopPanel>().m_Tilte.text;
		m_buyString = i_colorpack;
		m_buyColor = string.Empty;
		AskConfirmation();
	}
	
	// Flurry Analytics //
	private void FlurryEvent()
	{
		
	}
	private void FlurryEventFail()
	{
		
	}
}
