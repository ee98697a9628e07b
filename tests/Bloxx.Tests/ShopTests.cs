/*
 * Checks the coin shop against the local server: what its three tabs show, buying and the server's
 * refusals, the inventory loaded at login and kept in the profile, a request resent after a
 * restart, and how rebates set prices. Each test seeds the server state, logs Ann in through
 * LogIn, which waits for the catalogue, and opens the shop from the main menu. Buy taps a panel by
 * its title, confirms and waits for the wait popup to close. The coin and stock asserts after it
 * therefore see the server's answer.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class ShopTests : IDisposable
{
	/// <summary>
	/// Not readonly because one test restarts the server on the same port with the same state.
	/// </summary>
	private Server m_Server = Server.Start();

	public void Dispose()
	{
		m_Server.Stop();
	}

	private Account Ann
	{
		// Finds Ann or creates her, so a test can seed her inventory before LogIn without creating
		// her twice.
		get { return m_Server.State.FindByEmail("ann@example.com") ?? m_Server.State.CreateAccount("ann", "ann@example.com", "pw"); }
	}

	private static uint Coins
	{
		get { return (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin]; }
	}

	private static int Stock(Block.BlockType i_Type)
	{
		// Quantities are kept by position in BloxxType, so the type's index there picks its count.
		return InventoryManager.Instance.BloxxQty[Array.IndexOf(InventoryManager.Instance.BloxxType, i_Type)];
	}

	/// <summary>Ann logs in on a fresh device and reaches the main menu; the catalogue has come.</summary>
	private string LogIn(long i_Coins)
	{
		// Coins are set on the server before the run, so the game reads them at login.
		Ann.Coins = i_Coins;
		string vData = Game.NewRun(m_Server.HostName);
		Game.RunUntil(() => LoginManager.Instance.LoginFsmState == LoginManager.TLoginState.AtNoAccountScreen);
		Game.LogIn("ann@example.com", "pw", true);
		Game.RunToMainMenu();
		Game.RunUntil(() => ShopManager.Instance.m_ItemList.Count > 0);
		// The run's data folder is returned so a test can restart the game on the same device
		// data.
		return vData;
	}

	/// <summary>The main menu's shop button opens the coin shop.</summary>
	private static CoinShopScreen OpenShop()
	{
		MainMenuScreen vMenu = (MainMenuScreen)UnityEngine.Object.FindObjectOfType(typeof(MainMenuScreen));
		Assert.True(Game.MenuButton(vMenu, "ShopCenterButton_OnClick").Tap());
		CoinShopScreen vShop = null;
		// The shop is looked up each frame until it exists and its first tab holds panels.
		Game.RunUntil(() => (vShop = (CoinShopScreen)UnityEngine.Object.FindObjectOfType(typeof(CoinShopScreen))) != null && vShop.m_TabScrollList[0].Count > 0);
		Player.Run(2);
		return vShop;
	}

	/// <summary>The panels of a tab.</summary>
	private static CoinShopPanel[] Panels(CoinShopScreen i_Shop, ShopManager.TypeShopRegular i_Tab)
	{
		UIScrollList vList = i_Shop.m_TabScrollList[(int)i_Tab];
		// One panel component per item of the tab's scroll list, in list order.
		return Enumerable.Range(0, vList.Count).Select(i => vList.GetItem(i).gameObject.GetComponent<CoinShopPanel>()).ToArray();
	}

	private static int[] Prices(CoinShopScreen i_Shop, ShopManager.TypeShopRegular i_Tab)
	{
		return Panels(i_Shop, i_Tab).Select(p => p.m_Price).ToArray();
	}

	private static void SwitchTab(CoinShopScreen i_Shop, ShopManager.TypeShopRegular i_Tab)
	{
		Assert.True(i_Shop.m_TabRadioBtn[(int)i_Tab].Tap());
		Player.Run(1);
	}

	/// <summary>Taps the buy button of the panel titled i_Title in the tab shown, answers yes and waits for the answer.</summary>
	private static void Buy(CoinShopScreen i_Shop, ShopManager.TypeShopRegular i_Tab, string i_Title)
	{
		// First fails if no panel in the tab has that title.
		Assert.True(Panels(i_Shop, i_Tab).First(p => p.m_Tilte.Text == i_Title).m_BtnGoAction.Tap());
		Game.TapPopupButton(Game.Popup<ConfirmPopup>(), "ButtonYesOnTap");
		// The wait popup stays up while the request is out; once it is gone, the answer has come.
		Game.RunUntil(() => Game.Popup<WaitPopup>() == null);
		Player.Run(2);
	}

	private static string MessageShown()
	{
		Game.RunUntil(() => Game.Popup<MessagePopup>() != null);
		return Game.Popup<MessagePopup>().m_Desc.Text;
	}

	[Fact]
	public void TheTabsShowTheCatalogueWithTheRebatesInForceAndTheSeasonPassMakesLevelPacksFree()
	{
		// A season pass with 30 more days makes level packs free.
		m_Server.State.InventoryOf(Ann).SeasonPassEnd = DateTime.Today.AddDays(30);
		LogIn(1000);
		CoinShopScreen vShop = OpenShop();

		Assert.Equal(ApplicationConfig.SCREEN.ShopCenterScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.Equal(Language.Get("190004"), vShop.m_Tilte.Text);
		Assert.Equal(new[] { "Explosive", "Time Freeze", "Gold Zap", "Surprise" }, Panels(vShop, ShopManager.TypeShopRegular.Power).Select(p => p.m_Tilte.Text));
		// Power-up prices are shown after rebates; the first one shows its 25% off.
		Assert.Equal(new[] { 75, 150, 200, 250 }, Prices(vShop, ShopManager.TypeShopRegular.Power));
		Assert.Equal("-25%", Panels(vShop, ShopManager.TypeShopRegular.Power)[0].m_DiscountText.Text);
		// Only the shown tab's list is active.
		Assert.False(vShop.m_TabScrollList[1].gameObject.activeSelf);

		SwitchTab(vShop, ShopManager.TypeShopRegular.Level);
		Assert.Equal(Language.Get("190006"), vShop.m_Tilte.Text);
		Assert.False(vShop.m_TabScrollList[0].gameObject.activeSelf);
		// Both level packs cost 0 under the pass, and buying the Starter Pack leaves the 1000
		// server coins untouched.
		Assert.Equal(new[] { 0, 0 }, Prices(vShop, ShopManager.TypeShopRegular.Level));
		Buy(vShop, ShopManager.TypeShopRegular.Level, "Starter Pack");
		Assert.Equal(0, MyGameManager.Instance.GetIndexPackage(1));
		Assert.Equal(1000, Ann.Coins);

		SwitchTab(vShop, ShopManager.TypeShopRegular.Bloxx);
		Assert.Equal(Language.Get("190007"), vShop.m_Tilte.Text);
		Assert.Equal(new[] { 300, 360 }, Prices(vShop, ShopManager.TypeShopRegular.Bloxx));

		Assert.True(vShop.GetComponentsInChildren<UIButton>(true).First(b => b.methodToInvoke == "BackButton_OnClick").Tap());
		Game.RunUntil(() => ApplicationManager.Instance.CurrentScreen == ApplicationConfig.SCREEN.MainMenuScreenRevised);
	}

	[Fact]
	public void BuyingAPowerUpALevelPackAndAColourPackTakesTheirCoinsAndGivesThem()
	{
		LogIn(2000);
		CoinShopScreen vShop = OpenShop();

		Buy(vShop, ShopManager.TypeShopRegular.Power, "Explosive");
		// 2000 − 75 = 1925 for the Explosive, with one now in stock. The coin label shows the new
		// count after 2 seconds.
		Assert.Equal(1925u, Coins);
		Assert.Equal(1, Stock(Block.BlockType.Explosive));
		Player.RunSeconds(2);
		Assert.Equal("1925", PlayerInfoScreen.Instance.m_PlayerCoins.Text);

		SwitchTab(vShop, ShopManager.TypeShopRegular.Level);
		Buy(vShop, ShopManager.TypeShopRegular.Level, "Expert Pack");
		// The Expert Pack costs 640: 1925 − 640 = 1285. It becomes the current pack, its button is
		// disabled and its two levels load.
		Assert.Equal(1285u, Coins);
		MyGameManager.PackageConfig vPack = MyGameManager.Instance.PackagesList[MyGameManager.Instance.m_IndexCurrentPack];
		Assert.Equal(2u, vPack.m_PackId);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Panels(vShop, ShopManager.TypeShopRegular.Level)[1].m_BtnGoAction.controlState);
		Game.RunUntil(() => vPack.m_Levels.Count == 2);

		SwitchTab(vShop, ShopManager.TypeShopRegular.Bloxx);
		Buy(vShop, ShopManager.TypeShopRegular.Bloxx, "Pastel");
		// Pastel costs 300: 1285 − 300 = 985. The server agrees and counts three purchases.
		Assert.Equal(985u, Coins);
		Assert.Equal("pastel", InventoryManager.Instance.m_PlayerColorPack["pastel"].m_ItemID);
		Assert.Equal(985, Ann.Coins);
		Assert.Equal(3, Ann.Purchases);
	}

	[Fact]
	public void TooFewCoinsAnswer10001AChangedPriceAnswers10101AndReloadsTheShopAndNoAnswerShowsTheErrorMessage()
	{
		LogIn(100);
		CoinShopScreen vShop = OpenShop();

		// Gold Zap costs 200 and Ann has 100 coins, so the buy is refused and nothing changes.
		Buy(vShop, ShopManager.TypeShopRegular.Power, "Gold Zap");
		Assert.Equal(Language.Get("650002"), MessageShown());
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		Assert.Equal(100u, Coins);
		Assert.Equal(0, Stock(Block.BlockType.GoldZap));

		lock (m_Server.State.Sync)
		{
			// The game still shows the old price, so the next buy is answered as a changed price.
			m_Server.State.FindArticle("powerups", "Explosive").Price = 80;
		}
		Buy(vShop, ShopManager.TypeShopRegular.Power, "Explosive");
		Assert.Equal(Language.Get("650007"), MessageShown());
		// The game reloads the catalogue: the new 80 arrives, and with the 25% rebate the panel
		// shows 80 × 0.75 = 60.
		Game.RunUntil(() => ShopManager.Instance.m_ItemList[0].m_Price == 80);
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		Game.RunUntil(() => vShop.m_TabScrollList[0].Count == 4 && Prices(vShop, ShopManager.TypeShopRegular.Power)[0] == 60);
		// After the reload the screen path holds only the main menu.
		Assert.Equal(new[] { "MainMenuScreenRevised" }, ApplicationManager.Instance.ms_screenPath);
		// No coins are taken, in the game or on the server.
		Assert.Equal(100u, Coins);
		Assert.Equal(100, Ann.Coins);

		// With the server down, the buy gets no answer and shows the same message as too few
		// coins.
		m_Server.Stop();
		Buy(vShop, ShopManager.TypeShopRegular.Power, "Explosive");
		Assert.Equal(Language.Get("650002"), MessageShown());
	}

	[Fact]
	public void TheInventoryComesFromTheServerAndOnlyItsColourPacksAreKeptInTheProfile()
	{
		ShopInventory vInventory = m_Server.State.InventoryOf(Ann);
		// The server holds two Time Freezes, a privilege, a season pass and a neon colour pack for
		// Ann.
		vInventory.PowerUps["TimeFreeze"] = 2;
		vInventory.Privileges.Add("worldtraveler");
		vInventory.SeasonPassEnd = DateTime.Today.AddDays(10);
		vInventory.Owned.Add("colors/neon");
		string vData = LogIn(0);

		Assert.Equal(2, Stock(Block.BlockType.TimeFreeze));
		Assert.True(InventoryManager.Instance.Privileges[(int)InventoryManager.Privilege.worldtraveler]);
		Assert.True(InventoryManager.Instance.Privileges[(int)InventoryManager.Privilege.seasonpass]);
		Assert.Equal(DateTime.Today.AddDays(10), InventoryManager.Instance.m_SeasonPassEnd);
		Color[] vColors = InventoryManager.Instance.m_PlayerColorPack["neon"].m_Colors;
		// Saved before the restart so the profile carries the colour pack.
		ProfileManager.Instance.SaveGame();

		// After an offline restart on the same data, power-ups and privileges are all cleared. The
		// neon pack's colours, textures and name come back from the profile.
		Game.Restart(vData, Game.NoServer);
		Game.RunUntil(() => LoginManager.Instance.LoginFsmState == LoginManager.TLoginState.OfflineLoggedIn);
		Assert.True(InventoryManager.Instance.BloxxQty.All(q => q == 0) && !InventoryManager.Instance.Privileges.Any(p => p));
		ShopManager.ColorPack vPack = InventoryManager.Instance.m_PlayerColorPack["neon"];
		Assert.Equal(vColors, vPack.m_Colors);
		Assert.Equal(new[] { "neon", "neon", "neon", "transparent", "diamond" }, vPack.m_Textures);
		Assert.Equal("Neon", vPack.m_PackName);
	}

	[Fact]
	public void AnAdsFreeRequestTheServerNeverGotIsKeptWithTheProfileAndSentAgainAtTheNextStart()
	{
		string vData = LogIn(0);
		int vPort = m_Server.Port;
		// With the server gone, the ads-free request cannot be delivered and is saved with the
		// profile as a privileges entry.
		m_Server.Stop();
		InventoryManager.Instance.AddFreePrivilege(true, false);
		Player.Run(5);
		ProfileManager.Instance.SaveGame();
		Assert.Contains("cat=\"privileges\" typ=\"adsfreeandroid\"", File.ReadAllText(Path.Combine(vData, "Profiles", "ann.xml")));

		// The same port and state, so the restarted game reaches the server it knew.
		m_Server = Server.Start(vPort, m_Server.State);
		Game.Restart(vData, m_Server.HostName);
		Assert.Equal(Language.Get("540020"), MessageShown());
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		// The resent request is taken: from the 0 set at login, the game and the server show 500
		// coins, and the privilege is recorded.
		Assert.Equal(500u, Coins);
		Assert.Equal(500, Ann.Coins);
		Assert.Contains("adsfreeandroid", m_Server.State.InventoryOf(Ann).Privileges);
	}

	[Fact]
	public void ARebateCountsStrictlyBetweenItsDaysTheLargestWinsAndTheServerTakesTheCutPrice()
	{
		lock (m_Server.State.Sync)
		{
			// A new catalogue of five articles replaces the seeded one.
			m_Server.State.Shop.Clear();
			ShopArticle vTwoRebates = GameState.Article("powerups", "Explosive", "A", 98, 0.25f, -5, 5);
			// A second rebate, 40% from yesterday to tomorrow, overlaps the 25% one.
			vTwoRebates.Rebates.Add(new ShopRebate { Begin = GameState.Day(-1), End = GameState.Day(1), Sale = 0.4f });
			m_Server.State.Shop.Add(vTwoRebates);
			m_Server.State.Shop.Add(GameState.Article("powerups", "TimeFreeze", "B", 100, 0.5f, -5, 0));
			m_Server.State.Shop.Add(GameState.Article("powerups", "GoldZap", "C", 100, 0.5f, 0, 5));
			m_Server.State.Shop.Add(GameState.Article("powerups", "SurprisePower", "D", 100, 0.5f, 1, 5));
			m_Server.State.Shop.Add(GameState.Article("levelpacks", "1", "E", 500, 0.3f, -5, 5));
		}
		m_Server.State.InventoryOf(Ann).SeasonPassEnd = DateTime.Today.AddDays(-1);
		LogIn(1000);
		CoinShopScreen vShop = OpenShop();

		// For A the larger 40% wins: 98 × 0.6 = 58.8, shown as 58. B's rebate ends at Day(0) and
		// is not counted, so it stays 100. C's begins at Day(0) and is counted, giving 50. D's
		// starts tomorrow, so it stays 100.
		Assert.Equal(new[] { 58, 100, 50, 100 }, Prices(vShop, ShopManager.TypeShopRegular.Power));
		// A pass that ended yesterday gives no season-pass privilege, so the level pack costs 500
		// × 0.7 = 350.
		Assert.False(InventoryManager.Instance.Privileges[(int)InventoryManager.Privilege.seasonpass]);
		Assert.Equal(new[] { 350 }, Prices(vShop, ShopManager.TypeShopRegular.Level));

		Buy(vShop, ShopManager.TypeShopRegular.Power, "A");
		Buy(vShop, ShopManager.TypeShopRegular.Power, "B");
		// The server charges the cut prices: 1000 − 58 − 100 = 842.
		Assert.Equal(842, Ann.Coins);
		Assert.Equal(842u, Coins);
	}
}
