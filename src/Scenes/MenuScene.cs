/*
 * \file MenuScene.cs
 * \brief The menu scene: the UI camera, the screens of the menus, the player bar and the background.
 */
using UnityEngine;

/*! \class MenuScene
 *  \brief Creates the menu screens and the objects their scripts are wired to.
 */
public static partial class MenuScene
{
	public const string Name = ApplicationManager.m_MenuSceneName;

	public static void Build()
	{
		SceneBuilder.Create("UIManager", null).AddComponent<UIManager>();

		GameObject vRoot = SceneBuilder.Create("UI", null);
		vRoot.layer = LayerMask.NameToLayer("UILayer");
		vRoot.AddComponent<Camera>();

		BackgroundAnimateScreen vBackground = SceneBuilder.Create("Background", vRoot.transform).AddComponent<BackgroundAnimateScreen>();
		vBackground.m_BackgroundSprite = SceneBuilder.Create("Colour", vBackground.transform).AddComponent<PackedSprite>();
		vBackground.m_Backgrounds = new Animation[] { SceneBuilder.Create("Intro", vBackground.transform).AddComponent<Animation>() };

		PlayerInfoScreen vPlayerInfo = SceneBuilder.Create("PlayerInfo", vRoot.transform).AddComponent<PlayerInfoScreen>();
		vPlayerInfo.m_PlayerName = SceneBuilder.Text("Name", vPlayerInfo.transform);
		vPlayerInfo.m_PlayerCoins = SceneBuilder.Text("Coins", vPlayerInfo.transform);

		BuildMainMenu(vRoot.transform);
		BuildChallengeScreen(vRoot.transform);
		BuildCoinShopScreen(vRoot.transform);
		BuildColorBloxxScreen(vRoot.transform);
	}

	// The other screens of the menus, each built in its own file.
	static partial void BuildChallengeScreen(Transform i_Root);
	static partial void BuildCoinShopScreen(Transform i_Root);
	static partial void BuildColorBloxxScreen(Transform i_Root);

	private static void BuildMainMenu(Transform i_Root)
	{
		MainMenuScreen vScreen = SceneBuilder.Create("MainMenuScreen", i_Root).AddComponent<MainMenuScreen>();
		vScreen.m_ScreenId = ApplicationConfig.SCREEN.MainMenuScreenRevised;
		vScreen.m_NumVersionQA = SceneBuilder.Text("Version", vScreen.transform);
		vScreen.m_QualityResultQA = SceneBuilder.Text("Quality", vScreen.transform);
		vScreen.m_TextCurrentButton = SceneBuilder.Text("CurrentButton", vScreen.transform);
		vScreen.m_ScrollList = SceneBuilder.Create("ScrollList", vScreen.transform).AddComponent<UIScrollList>();
		SceneBuilder.Button("CreditsButton", vScreen.transform, vScreen, "ButtonCreditOnClick");
		SceneBuilder.Button("QuitButton", vScreen.transform, vScreen, "AndroidQuit_OnClick");

		// In the order of MainMenuScreen.ButtonScroll.
		string[] vActions = { "ButtonOptionsOnClick", "ButtonFriends", "ButtonGameOnClick", "ButtonPlayCenterOnClick", "CreationCenterButton_OnClick", "ShopCenterButton_OnClick" };
		vScreen.m_TabButtonGameObject = new UIListButton[vActions.Length];
		for (int i = 0; i < vActions.Length; ++i)
		{
			string vAction = vActions[i];
			bool vWithBadge = i == 1;
			GameObject vPrefab = Player.BuildPrefab(() => MenuButton(vAction, vWithBadge));
			vScreen.m_TabButtonGameObject[i] = vPrefab.GetComponent<UIListButton>();
		}
	}

	/*! \brief A main menu button; the friends button carries the badge of pending invitations. */
	private static GameObject MenuButton(string i_Action, bool i_WithBadge)
	{
		GameObject vButton = new GameObject(i_Action);
		vButton.layer = LayerMask.NameToLayer("UILayer");
		vButton.AddComponent<UIListButton>();
		vButton.AddComponent<StyleSheet>();
		vButton.AddComponent<ScrollButtonInfo>();
		vButton.AddComponent<ScriptButtonScroll>().m_Action = i_Action;
		if (i_WithBadge)
		{
			GameObject vBadge = SceneBuilder.Create("Vignette", vButton.transform);
			SceneBuilder.Text("Text", vBadge.transform);
		}
		return vButton;
	}
}
