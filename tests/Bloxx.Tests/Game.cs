using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as the start program does, from the launcher scene, against the stand-ins.
/// </summary>
public static class Game
{
	/// <summary>A host with nothing listening: the server is unreachable.</summary>
	public const string NoServer = "127.0.0.1:9";

	/// <summary>Fresh stand-ins and a fresh data folder; the server host is given (NoServer when offline).</summary>
	public static string NewRun(string i_Host)
	{
		string vData = Path.Combine(Path.GetTempPath(), "bloxx-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(vData);
		Restart(vData, i_Host);
		return vData;
	}

	/// <summary>Starts again on the same data folder, as a new run of the game.</summary>
	public static void Restart(string i_Data, string i_Host)
	{
		Player.Reset();
		Debug.Echo = false;
		Messenger.Cleanup();
		FacebookManager.ClearEvents();
		FacebookAndroid.Reset();
		FingerGestures.ClearEvents();
		KeychainWrapperBinding.Reset();
		Application.SetPersistentDataPath(i_Data);
		ServerRequestManager.m_HostName = i_Host;
		Scenes.RegisterAll();
		Player.LoadLevelNow(LauncherScene.Name);
	}

	/// <summary>Runs frames until the condition holds; fails the test after the limit.</summary>
	public static void RunUntil(Func<bool> i_Condition, int i_MaxFrames = 600)
	{
		Assert.True(Player.RunUntil(i_Condition, i_MaxFrames), "condition not met in " + i_MaxFrames + " frames");
	}

	/// <summary>Runs until the main menu shows its six buttons and has snapped to quick play.</summary>
	public static MainMenuScreen RunToMainMenu()
	{
		MainMenuScreen vMenu = null;
		// A screen being left is hidden at the next frame.
		Player.Run(1);
		RunUntil(() =>
		{
			vMenu = UnityEngine.Object.FindObjectOfType(typeof(MainMenuScreen)) as MainMenuScreen;
			return vMenu != null && vMenu.gameObject.activeSelf && vMenu.m_ScrollList.Count == 6 && vMenu.m_ScrollList.SnappedItem != null
				&& vMenu.m_ScrollList.SnappedItem.gameObject.GetComponent<ScrollButtonInfo>().m_TextButton == Language.Get("140003");
		});
		Player.Run(3);
		return vMenu;
	}

	/// <summary>From the screen shown to the login screen, then a login with these credentials.</summary>
	public static void LogIn(string i_Email, string i_Password, bool i_Remember = false)
	{
		LoginManager vLogin = LoginManager.Instance;
		vLogin.SignalGotoLoginGui();
		RunUntil(() => vLogin.LoginFsmState == LoginManager.TLoginState.AtLoginScreen);
		vLogin.LoginUserName = i_Email;
		vLogin.LoginPassword = i_Password;
		vLogin.LoginRemember = i_Remember;
		vLogin.SignalDoLogin();
	}

	/// <summary>The open popup carrying T, or null.</summary>
	public static T Popup<T>() where T : Component
	{
		return PopupManager.Instance.GetComponentsInChildren<T>(true).FirstOrDefault();
	}

	/// <summary>Waits for a message popup, closes it and returns its text.</summary>
	public static string Message()
	{
		RunUntil(() => Popup<MessagePopup>() != null);
		MessagePopup vPopup = Popup<MessagePopup>();
		string vText = vPopup.m_Desc.Text;
		TapPopupButton(vPopup, "ButtonConfirmOnTap");
		return vText;
	}

	/// <summary>Lets the popup open, taps its button bound to the given handler, then lets the popup close.</summary>
	public static void TapPopupButton(Component i_Popup, string i_Method)
	{
		Player.Run(2);
		UIButton vButton = i_Popup.GetComponentsInChildren<UIButton>(true).First(b => b.methodToInvoke == i_Method);
		Assert.True(vButton.Tap());
		Player.Run(3);
	}

	/// <summary>The main menu button whose action is that MainMenuScreen method.</summary>
	public static UIListButton MenuButton(MainMenuScreen i_Menu, string i_Action)
	{
		for (int i = 0; i < i_Menu.m_ScrollList.Count; ++i)
		{
			GameObject vItem = i_Menu.m_ScrollList.GetItem(i).gameObject;
			if (vItem.GetComponent<ScriptButtonScroll>().m_Action == i_Action)
			{
				return vItem.GetComponent<UIListButton>();
			}
		}
		return null;
	}
}
