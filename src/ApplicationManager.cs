/*
 * \file ApplicationManager.cs
 * \brief Contains definition of ApplicationManager class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*! \class ApplicationManager
 *  \brief Screen navigation and the application's flags.
 *
 * Setting CurrentScreen hides the screen shown and shows the new one: when its scene is not loaded the menu scene
 * is loaded first, and the screen shows once it has registered. A screen that no loaded scene holds is still
 * recorded as the current one. LoadScreen keeps the path of the screens left, LoadPreviousScreen goes back on it.
 */
public class ApplicationManager : MonoBehaviour
{
	public const string m_MenuSceneName = "UIScreenRevised";

	public bool m_AdsFree;
	public bool m_buildClient;
	public string m_BundleName = "com.example.bloxx";
	public bool m_InitSceneEnd;
	public Color m_MenuColor = Color.white;
	public List<string> ms_screenPath = new List<string>();
	public float timerACT;
	public bool m_AmazonBuild;
	public bool m_TabletDevice;

	private static ApplicationManager m_Instance;

	private ApplicationConfig.SCREEN m_CurrentScreen;
	private Dictionary<ApplicationConfig.SCREEN, UIScreen> m_Screens = new Dictionary<ApplicationConfig.SCREEN, UIScreen>();
	private UIScreen m_ShownScreen;

	#region Properties
	public static ApplicationManager Instance
	{
		get { return m_Instance; }
	}

	public bool IsAmazonBuild
	{
		get { return m_AmazonBuild; }
	}

	public bool IsTabletDevice
	{
		get { return m_TabletDevice; }
	}

	public ApplicationConfig.SCREEN CurrentScreen
	{
		get { return m_CurrentScreen; }
		set { ChangeScreen(value); }
	}
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnLevelWasLoaded(int i_Level)
	{
		if (Application.loadedLevelName == m_MenuSceneName)
		{
			m_InitSceneEnd = true;
		}
	}
	#endregion

	#region Navigation
	public void LoadScreen(ApplicationConfig.SCREEN i_Screen)
	{
		if (i_Screen != m_CurrentScreen)
		{
			ms_screenPath.Add(m_CurrentScreen.ToString());
		}
		CurrentScreen = i_Screen;
	}

	public void LoadPreviousScreen()
	{
		if (ms_screenPath.Count == 0)
		{
			return;
		}
		string vPrevious = ms_screenPath[ms_screenPath.Count - 1];
		ms_screenPath.RemoveAt(ms_screenPath.Count - 1);
		CurrentScreen = (ApplicationConfig.SCREEN)Enum.Parse(typeof(ApplicationConfig.SCREEN), vPrevious);
	}

	public void RegisterScreen(UIScreen i_Screen)
	{
		m_Screens[i_Screen.m_ScreenId] = i_Screen;
		if (i_Screen.m_ScreenId == m_CurrentScreen && m_ShownScreen == null)
		{
			StartCoroutine(SwitchScreenAsync(null, i_Screen));
		}
	}

	public void UnregisterScreen(UIScreen i_Screen)
	{
		UIScreen vScreen;
		if (m_Screens.TryGetValue(i_Screen.m_ScreenId, out vScreen) && vScreen == i_Screen)
		{
			m_Screens.Remove(i_Screen.m_ScreenId);
		}
		if (m_ShownScreen == i_Screen)
		{
			m_ShownScreen = null;
		}
	}

	private void ChangeScreen(ApplicationConfig.SCREEN i_Screen)
	{
		Debug.Log("Screen: " + i_Screen);
		UIScreen vLeft = m_ShownScreen;
		m_CurrentScreen = i_Screen;
		UIScreen vScreen;
		if (m_Screens.TryGetValue(i_Screen, out vScreen) && vScreen != null)
		{
			StartCoroutine(SwitchScreenAsync(vLeft, vScreen));
			return;
		}
		m_ShownScreen = null;
		if (vLeft != null)
		{
			StartCoroutine(SwitchScreenAsync(vLeft, null));
		}
		if (Application.loadedLevelName != m_MenuSceneName)
		{
			Application.LoadLevel(m_MenuSceneName);
		}
	}

	/*! \brief Leaves a screen and shows another: the screen left is hidden at the next frame, once its transition
	 * out is over; then the new one is enabled and starts, then ShowScreen, then UnlockScreen at the frame after. */
	private IEnumerator SwitchScreenAsync(UIScreen i_Left, UIScreen i_Screen)
	{
		m_ShownScreen = i_Screen;
		yield return null;
		if (i_Left != null)
		{
			i_Left.HideScreen();
		}
		if (i_Screen == null || m_ShownScreen != i_Screen)
		{
			yield break;
		}
		i_Screen.gameObject.SetActiveRecursively(true);
		yield return null;
		if (m_ShownScreen != i_Screen)
		{
			yield break;
		}
		i_Screen.ShowScreen();
		yield return null;
		if (m_ShownScreen == i_Screen)
		{
			i_Screen.Unlock();
		}
	}
	#endregion
}
