/*
 * \file MenuScene.Challenge.cs
 * \brief The challenge screen's view in the menu scene.
 */
using UnityEngine;

public static partial class MenuScene
{
	/*! \brief The challenge screen: title, remaining challenges and high score, the waiting mark, the list of
	 *  friends, the back and friend-list buttons, and the row prefab. */
	static partial void BuildChallengeScreen(Transform i_Root)
	{
		ChallengeScreen vScreen = SceneBuilder.Create("ChallengeScreen", i_Root).AddComponent<ChallengeScreen>();
		vScreen.m_ScreenId = ApplicationConfig.SCREEN.ChallengeScreen;
		vScreen.m_Tilte = SceneBuilder.Text("Title", vScreen.transform);
		vScreen.m_InfosScreen = SceneBuilder.Text("Infos", vScreen.transform);
		vScreen.m_Waiting = SceneBuilder.Create("Waiting", vScreen.transform);
		vScreen.m_ScrollList = SceneBuilder.Create("ScrollList", vScreen.transform).AddComponent<UIScrollList>();
		SceneBuilder.Button("BackButton", vScreen.transform, vScreen, "BackButton_OnClick");
		SceneBuilder.Button("FriendListButton", vScreen.transform, vScreen, "FriendListButton_OnClick");
		vScreen.m_RefPanel = Player.BuildPrefab(ChallengePanelView);
	}

	/*! \brief A row of the challenge screen; its button first runs the screen's actions, then the panel's. */
	private static GameObject ChallengePanelView()
	{
		GameObject vRoot = new GameObject("ChallengePanel");
		vRoot.layer = LayerMask.NameToLayer("UILayer");
		ChallengePanel vPanel = vRoot.AddComponent<ChallengePanel>();
		vPanel.m_SSBackground = SceneBuilder.Create("Background", vRoot.transform).AddComponent<StyleSheet>();
		vPanel.m_Nickname = SceneBuilder.Text("Nickname", vRoot.transform);
		vPanel.m_BestScore = SceneBuilder.Text("BestScore", vRoot.transform);
		vPanel.m_TimeLeft = SceneBuilder.Text("TimeLeft", vRoot.transform);
		vPanel.m_BtnChallengeAction = SceneBuilder.Button("BtnChallengeAction", vRoot.transform, vPanel, "ChallengeTap");
		vPanel.m_Sent = SceneBuilder.Create("Sent", vRoot.transform);
		vPanel.m_Sent.active = false;
		vPanel.m_LineBot = SceneBuilder.Create("LineBot", vRoot.transform);
		return vRoot;
	}
}
