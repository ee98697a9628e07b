/*
 * \file PopupViews.cs
 * \brief Contains definition of PopupViews class.
 */
using System;
using UnityEngine;

/*! \class PopupViews
 *  \brief The popup views (prefabs) of the PopupManager, built in code.
 *
 * Each view is a root GameObject carrying the popup's script, with a child SpriteText for each text and a child
 * UIButton for each button, bound to the popup's handler. Plain placeholders on the "Popup" layer: no art.
 */
public static partial class PopupViews
{
	/*! \fn public static void Register(PopupManager i_Manager)
	 * \brief Builds the views and stores each in i_Manager.m_Popups at its ApplicationConfig.POPUP index.
	 */
	public static void Register(PopupManager i_Manager)
	{
		Store(i_Manager, ApplicationConfig.POPUP.MessagePopup, Player.BuildPrefab(BuildMessagePopup));
		Store(i_Manager, ApplicationConfig.POPUP.LoadingPopup, Player.BuildPrefab(BuildLoadingPopup));
		Store(i_Manager, ApplicationConfig.POPUP.ConfirmPopup, Player.BuildPrefab(BuildConfirmPopup));
		Store(i_Manager, ApplicationConfig.POPUP.EditorBuyPopup, Player.BuildPrefab(BuildEditorBuyPopup));
		Store(i_Manager, ApplicationConfig.POPUP.WaitPopup, Player.BuildPrefab(BuildWaitPopup));
		RegisterPuzzlePopups(i_Manager);
		RegisterResultPopups(i_Manager);
		RegisterTutorialFriendAndHelpPopups(i_Manager);
	}

	// The views of the other popups, each group built in its own file.
	static partial void RegisterPuzzlePopups(PopupManager i_Manager);
	static partial void RegisterResultPopups(PopupManager i_Manager);
	static partial void RegisterTutorialFriendAndHelpPopups(PopupManager i_Manager);

	#region Views
	private static GameObject BuildMessagePopup()
	{
		GameObject vRoot = NewObject("MessagePopup", null);
		MessagePopup vPopup = vRoot.AddComponent<MessagePopup>();
		vPopup.m_Desc = NewText("Desc", vRoot, string.Empty);
		NewButton("BtnConfirm", vRoot, vPopup, "ButtonConfirmOnTap", "OK");
		return vRoot;
	}

	private static GameObject BuildLoadingPopup()
	{
		GameObject vRoot = NewObject("LoadingPopup", null);
		vRoot.AddComponent<LoadingPopup>();
		return vRoot;
	}

	private static GameObject BuildConfirmPopup()
	{
		GameObject vRoot = NewObject("ConfirmPopup", null);
		ConfirmPopup vPopup = vRoot.AddComponent<ConfirmPopup>();
		vPopup.m_Title = NewText("Title", vRoot, string.Empty);
		vPopup.m_Message = NewText("Message", vRoot, string.Empty);
		vPopup.m_BtnYes = NewButton("BtnYes", vRoot, vPopup, "ButtonYesOnTap", "Yes");
		vPopup.m_BtnNo = NewButton("BtnNo", vRoot, vPopup, "ButtonNoOnTap", "No");
		return vRoot;
	}

	private static GameObject BuildEditorBuyPopup()
	{
		GameObject vRoot = NewObject("EditorBuyPopup", null);
		EditorBuyPopup vPopup = vRoot.AddComponent<EditorBuyPopup>();
		vPopup.m_Title = NewText("Title", vRoot, string.Empty);
		vPopup.m_Message = NewText("Message", vRoot, string.Empty);
		vPopup.m_Block = NewObject("Block", vRoot).AddComponent<PackedSprite>();
		vPopup.m_Material = NewText("Material", vRoot, string.Empty);
		NewButton("BtnYes", vRoot, vPopup, "ButtonYesOnTap", "Yes");
		NewButton("BtnNo", vRoot, vPopup, "ButtonNoOnTap", "No");
		return vRoot;
	}

	private static GameObject BuildWaitPopup()
	{
		GameObject vRoot = NewObject("WaitPopup", null);
		vRoot.AddComponent<WaitPopup>();
		return vRoot;
	}
	#endregion

	#region Helpers
	private static void Store(PopupManager i_Manager, ApplicationConfig.POPUP i_Popup, GameObject i_View)
	{
		int vIndex = (int)i_Popup;
		if (i_Manager.m_Popups == null || i_Manager.m_Popups.Length <= vIndex)
		{
			GameObject[] vPopups = new GameObject[Enum.GetValues(typeof(ApplicationConfig.POPUP)).Length];
			if (i_Manager.m_Popups != null)
			{
				Array.Copy(i_Manager.m_Popups, vPopups, i_Manager.m_Popups.Length);
			}
			i_Manager.m_Popups = vPopups;
		}
		i_Manager.m_Popups[vIndex] = i_View;
	}

	private static GameObject NewObject(string i_Name, GameObject i_Parent)
	{
		GameObject vGo = new GameObject(i_Name);
		vGo.layer = LayerMask.NameToLayer("Popup");
		if (i_Parent != null)
		{
			vGo.transform.parent = i_Parent.transform;
		}
		return vGo;
	}

	private static SpriteText NewText(string i_Name, GameObject i_Parent, string i_Text)
	{
		SpriteText vText = NewObject(i_Name, i_Parent).AddComponent<SpriteText>();
		vText.Text = i_Text;
		return vText;
	}

	// A button whose label is a SpriteText child; the EZ GUI inspector binding calls i_Method of i_Popup (the
	// component of the same prefab, so that each instance calls its own copy).
	private static UIButton NewButton(string i_Name, GameObject i_Parent, AbstractPopup i_Popup, string i_Method, string i_Label)
	{
		GameObject vGo = NewObject(i_Name, i_Parent);
		UIButton vButton = vGo.AddComponent<UIButton>();
		NewText("Text", vGo, i_Label);
		vButton.scriptWithMethodToInvoke = i_Popup;
		vButton.methodToInvoke = i_Method;
		vButton.whenToInvoke = ControllerBloxx.POINTER_INFO.INPUT_EVENT.TAP;
		return vButton;
	}
	#endregion
}
