/*
 * \file PopupViews.Results.cs
 * \brief The views of the victory and fail popups of the daily challenge, discovery, friend challenge and level
 * editor modes, and of the registration, reminder and vote popups.
 */
using System;
using System.Reflection;
using UnityEngine;

public static partial class PopupViews
{
	static partial void RegisterResultPopups(PopupManager i_Manager)
	{
		Store(i_Manager, ApplicationConfig.POPUP.VictoryDailyPopup, ResultView<VictoryDailyPopup>(true, "m_CoinOrAttemp=ButtonRestartOnTap", "ButtonQuitOnTap", "ButtonSeeLeaderboardOnClick"));
		Store(i_Manager, ApplicationConfig.POPUP.VictoryDiscoveryPopup, ResultView<VictoryDiscoveryPopup>(true, "m_BtnTextNewLevel=NextLevelButton_OnClick", "m_BtnTextSaveLevel=SaveLevelButton_OnClick", "ButtonRestartOnClick", "ButtonQuitOnClick"));
		Store(i_Manager, ApplicationConfig.POPUP.VictoryFriendPopup, ResultView<VictoryFriendPopup>(true, "m_Savelevel=SaveLevelButton_OnClick", "m_Retry=ButtonRestartOnTap", "ButtonQuitOnTap"));
		Store(i_Manager, ApplicationConfig.POPUP.VictoryLevelEditorPopup, ResultView<VictoryLevelEditorPopup>(true, "ButtonRestartOnTap", "ButtonQuitOnTap"));
		Store(i_Manager, ApplicationConfig.POPUP.VictoryDailyFailPopup, ResultView<VictoryDailyFailPopup>(false, "m_CoinOrAttemp=ButtonRestartOnTap", "ButtonQuitOnTap", "ButtonSeeLeaderboardOnClick", "ButtonShopOnClick"));
		Store(i_Manager, ApplicationConfig.POPUP.VictoryDiscoveryFailPopup, ResultView<VictoryDiscoveryFailPopup>(false, "m_NextLevel=NextLevelButton_OnClick", "ButtonRestartOnClick", "ButtonQuitOnTap", "ButtonShopOnClick"));
		Store(i_Manager, ApplicationConfig.POPUP.VictoryFriendFailPopup, ResultView<VictoryFriendFailPopup>(false, "ButtonRestartOnTap", "ButtonQuitOnTap", "ButtonShopOnClick"));
		Store(i_Manager, ApplicationConfig.POPUP.RegistrationPopup, Player.BuildPrefab(() => BuildRegistrationPopup("RegistrationPopup", "Register to keep your coins and your progress!")));
		Store(i_Manager, ApplicationConfig.POPUP.ReminderPopup, Player.BuildPrefab(() => BuildRegistrationPopup("ReminderPopup", "Do not forget to register: it is free!")));
		Store(i_Manager, ApplicationConfig.POPUP.VotePopup, Player.BuildPrefab(BuildVotePopup));
	}

	#region Result views
	/*! \brief A victory (i_Victory) or fail popup: its player panel (name, coins), skip button (and for a victory
	 *  the zoom and share buttons), the events of its animation, a button for each handler of i_Buttons
	 *  ("m_Field=Handler": a button kept in that field, its label, the price, in a "Price" child that the popup
	 *  hides on its own), then a child for each text (SpriteText) and mark (GameObject) field still empty. */
	private static GameObject ResultView<T>(bool i_Victory, params string[] i_Buttons) where T : AbstractPopup
	{
		return Player.BuildPrefab(() =>
		{
			GameObject vRoot = NewObject(typeof(T).Name, null);
			T vPopup = vRoot.AddComponent<T>();
			Animation vAnimation = vRoot.AddComponent<Animation>();
			GameObject vInfos = NewObject("PlayerInfos", vRoot);
			Set(vPopup, "m_Animation", vAnimation);
			Set(vPopup, "m_PlayerInfos", vInfos);
			Set(vPopup, "m_PlayerName", NewText("PlayerName", vInfos, string.Empty));
			Set(vPopup, "m_PlayerCoins", NewText("PlayerCoins", vInfos, string.Empty));
			Set(vPopup, "m_DisableAnim", NewButton("BtnSkip", vRoot, vPopup, "DisableAnimationOnTap", string.Empty));
			if (i_Victory)
			{
				Set(vPopup, "m_zoomButton", NewButton("BtnZoom", vRoot, vPopup, "ZoomDele", "Zoom").gameObject);
				Set(vPopup, "m_FacebookBtn", NewButton("BtnFacebook", vRoot, vPopup, "PostWinOnFacebook", "Share").gameObject);
			}
			foreach (string vButton in i_Buttons)
			{
				string[] vParts = vButton.Split('=');
				UIButton vControl = NewButton(vParts[vParts.Length - 1], vRoot, vPopup, vParts[vParts.Length - 1], string.Empty);
				if (vParts.Length == 2)
				{
					vControl.spriteText.transform.parent = NewObject("Price", vControl.gameObject).transform;
					Set(vPopup, vParts[0], vControl);
				}
			}
			// The clip's events: a victory ("VictoryOfficial") lasts 4 s, a fail ("FailOfficial") 2.5 s.
			AnimationEvents vEvents = vRoot.AddComponent<AnimationEvents>();
			vEvents.m_Animation = vAnimation;
			vEvents.m_Clip = i_Victory ? "VictoryOfficial" : "FailOfficial";
			vEvents.m_Methods = i_Victory ? new string[] { "ZoomStructure", "PlayStatSfx", "PlayCoinSfx", "PlayRecordSfx", "RemoveScore", "AnimFinish" } : new string[] { "DecrementPercent", "AnimFinish" };
			vEvents.m_Times = i_Victory ? new float[] { 0.1f, 1f, 2f, 2.5f, 3.9f, 4f } : new float[] { 0.5f, 2.5f };
			foreach (FieldInfo vField in typeof(T).GetFields())
			{
				if (vField.GetValue(vPopup) != null || vField.Name == "m_FingerGesture")
				{
					continue;
				}
				if (vField.FieldType == typeof(SpriteText))
				{
					vField.SetValue(vPopup, NewText(vField.Name.Substring(2), vRoot, string.Empty));
				}
				else if (vField.FieldType == typeof(GameObject))
				{
					vField.SetValue(vPopup, NewObject(vField.Name.Substring(2), vRoot));
				}
			}
			return vRoot;
		});
	}

	private static void Set(AbstractPopup i_Popup, string i_Field, object i_Value)
	{
		i_Popup.GetType().GetField(i_Field).SetValue(i_Popup, i_Value);
	}

	private static GameObject BuildRegistrationPopup(string i_Name, string i_Message)
	{
		GameObject vRoot = NewObject(i_Name, null);
		RegistrationPopup vPopup = vRoot.AddComponent<RegistrationPopup>();
		vPopup.m_Message = NewText("Message", vRoot, i_Message);
		NewButton("BtnRegister", vRoot, vPopup, "ButtonRegisterOnTap", "Register");
		NewButton("BtnLater", vRoot, vPopup, "ButtonLaterOnTap", "Later");
		return vRoot;
	}

	private static GameObject BuildVotePopup()
	{
		GameObject vRoot = NewObject("VotePopup", null);
		VotePopup vPopup = vRoot.AddComponent<VotePopup>();
		vPopup.m_Message = NewText("Message", vRoot, "Did you like this level?");
		NewButton("BtnLike", vRoot, vPopup, "ButtonLikeOnTap", "Yes");
		NewButton("BtnDislike", vRoot, vPopup, "ButtonDislikeOnTap", "No");
		return vRoot;
	}
	#endregion
}
