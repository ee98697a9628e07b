/*
 * \file MenuScene.Shop.cs
 * \brief The coin shop's view in the menu scene.
 */
using UnityEngine;

public static partial class MenuScene
{
	/*! \brief The coin shop: title, back button, and a tab (radio button and list) for the power-ups, level packs
	 *  and colour packs, in the order of ShopManager.TypeShopRegular. It answers to ShopCenterScreen: the main
	 *  menu's shop button leads there, and the coin shop reloads itself through it. */
	static partial void BuildCoinShopScreen(Transform i_Root)
	{
		CoinShopScreen vScreen = SceneBuilder.Create("CoinShopScreen", i_Root).AddComponent<CoinShopScreen>();
		vScreen.m_ScreenId = ApplicationConfig.SCREEN.ShopCenterScreen;
		vScreen.m_Tilte = SceneBuilder.Text("Title", vScreen.transform);
		SceneBuilder.Button("BackButton", vScreen.transform, vScreen, "BackButton_OnClick");
		string[] vTabs = { "PowerUpButton_OnClick", "LevelUpButton_OnClick", "BloxxUpButton_OnClick" };
		vScreen.m_TabRadioBtn = new UIRadioBtn[vTabs.Length];
		vScreen.m_TabScrollList = new UIScrollList[vTabs.Length];
		for (int i = 0; i < vTabs.Length; ++i)
		{
			UIRadioBtn vTab = SceneBuilder.Create("Tab" + i, vScreen.transform).AddComponent<UIRadioBtn>();
			vTab.scriptWithMethodToInvoke = vScreen;
			vTab.methodToInvoke = vTabs[i];
			vScreen.m_TabRadioBtn[i] = vTab;
			vScreen.m_TabScrollList[i] = SceneBuilder.Create("List" + i, vScreen.transform).AddComponent<UIScrollList>();
		}
		vScreen.m_RefPanel = Player.BuildPrefab(CoinShopPanelView);
	}

	/*! \brief A row of the coin shop, with the "Background" style sheet the coin shop gives its camera to. */
	private static GameObject CoinShopPanelView()
	{
		GameObject vRoot = new GameObject("CoinShopPanel");
		vRoot.layer = LayerMask.NameToLayer("UILayer");
		CoinShopPanel vPanel = vRoot.AddComponent<CoinShopPanel>();
		SceneBuilder.Create("Background", vRoot.transform).AddComponent<StyleSheet>();
		vPanel.m_Tilte = SceneBuilder.Text("Title", vRoot.transform);
		vPanel.m_Description = SceneBuilder.Text("Description", vRoot.transform);
		vPanel.m_PriceText = SceneBuilder.Text("Price", vRoot.transform);
		vPanel.m_DiscountText = SceneBuilder.Text("Discount", vRoot.transform);
		vPanel.m_BtnGoAction = SceneBuilder.Create("BtnGoAction", vRoot.transform).AddComponent<UIButton>();
		return vRoot;
	}
}
