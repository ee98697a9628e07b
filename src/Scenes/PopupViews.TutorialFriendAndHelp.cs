/*
 * \file PopupViews.TutorialFriendAndHelp.cs
 * \brief The views of the animated tutorial, friend answer and editor help popups, and the tutorial animations.
 */
using System;
using UnityEngine;

public static partial class PopupViews
{
	/*! \brief Stores the three views and registers one animation prefab "Tutorial/<step>" for each TutorialManager step. */
	static partial void RegisterTutorialFriendAndHelpPopups(PopupManager i_Manager)
	{
		// Store grows i_Manager.m_Popups to one slot per ApplicationConfig.POPUP value when
		// needed, so the three views can be stored in any order.
		Store(i_Manager, ApplicationConfig.POPUP.TutorialPopupAnimated, Player.BuildPrefab(BuildTutorialPopupAnimated));
		Store(i_Manager, ApplicationConfig.POPUP.FriendAnswerPopup, Player.BuildPrefab(BuildFriendAnswerPopup));
		Store(i_Manager, ApplicationConfig.POPUP.HelpEditorPopup, Player.BuildPrefab(BuildHelpEditorPopup));
		// One animation prefab is registered per step name, so adding a step to
		// TutorialManager.Steps adds its prefab.
		foreach (string vStep in Enum.GetNames(typeof(TutorialManager.Steps)))
		{
			// Each lambda captures its own local, so each builder is called with the step name it
			// was registered under.
			string vName = vStep;
			Resources.RegisterPrefab("Tutorial/" + vName, () => BuildTutorialAnimation(vName));
		}
	}

	#region Tutorial, friend answer and help views
	private static GameObject BuildTutorialPopupAnimated()
	{
		GameObject vRoot = NewObject("TutorialPopupAnimated", null);
		TutorialPopupAnimated vPopup = vRoot.AddComponent<TutorialPopupAnimated>();
		vPopup.m_Desc = NewText("Desc", vRoot, string.Empty);
		// A child with only a Transform; this builder draws nothing there.
		vPopup.m_AnimPos = NewObject("AnimPos", vRoot).transform;
		// NewButton binds the tap to ButtonConfirmOnTap of this same component, so each instance
		// of the prefab calls its own popup.
		NewButton("BtnConfirm", vRoot, vPopup, "ButtonConfirmOnTap", "OK");
		return vRoot;
	}

	// A blank placeholder of the animation: its root carries the StyleSheet the popup gives its camera to.
	private static GameObject BuildTutorialAnimation(string i_Name)
	{
		// A null parent makes a root object; NewObject still puts it on the "Popup" layer.
		GameObject vRoot = NewObject(i_Name, null);
		vRoot.AddComponent<StyleSheet>();
		return vRoot;
	}

	private static GameObject BuildFriendAnswerPopup()
	{
		GameObject vRoot = NewObject("FriendAnswerPopup", null);
		FriendAnswerPopup vPopup = vRoot.AddComponent<FriendAnswerPopup>();
		vPopup.m_Title = NewText("Title", vRoot, string.Empty);
		vPopup.m_Message = NewText("Message", vRoot, string.Empty);
		// The three buttons start with empty labels and each calls a different handler.
		NewButton("Btn1", vRoot, vPopup, "Button1OnTap", string.Empty);
		NewButton("Btn2", vRoot, vPopup, "Button2OnTap", string.Empty);
		NewButton("Btn3", vRoot, vPopup, "Button3OnTap", string.Empty);
		return vRoot;
	}

	private static GameObject BuildHelpEditorPopup()
	{
		GameObject vRoot = NewObject("HelpEditorPopup", null);
		HelpEditorPopup vPopup = vRoot.AddComponent<HelpEditorPopup>();
		vPopup.m_AddColor = NewText("AddColor", vRoot, string.Empty);
		vPopup.m_PickColor = NewText("PickColor", vRoot, string.Empty);
		vPopup.m_MessageBackground = NewText("MessageBackground", vRoot, string.Empty);
		vPopup.m_TapToStart = NewText("TapToStart", vRoot, string.Empty);
		vPopup.m_Back = NewText("Back", vRoot, string.Empty);
		vPopup.m_HandPick = NewText("HandPick", vRoot, string.Empty);
		vPopup.m_Swap = NewText("Swap", vRoot, string.Empty);
		vPopup.m_Remove = NewText("Remove", vRoot, string.Empty);
		vPopup.m_Add = NewText("Add", vRoot, string.Empty);
		vPopup.m_SaveAndPublish = NewText("SaveAndPublish", vRoot, string.Empty);
		// TapToQuit is the only button; the ten children above are plain SpriteText labels.
		NewButton("TapToQuit", vRoot, vPopup, "TapToQuit_OnClick", string.Empty);
		return vRoot;
	}
	#endregion
}
