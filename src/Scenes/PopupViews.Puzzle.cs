/*
 * \file PopupViews.Puzzle.cs
 * \brief The views of the popups that the puzzle opens.
 */
using UnityEngine;

public static partial class PopupViews
{
	/// <summary>
	/// Builds one prefab for each of the five puzzle popups through Player.BuildPrefab and stores
	/// it in the manager under its ApplicationConfig.POPUP key.
	/// </summary>
	static partial void RegisterPuzzlePopups(PopupManager i_Manager)
	{
		Store(i_Manager, ApplicationConfig.POPUP.PowerUpsPopup, Player.BuildPrefab(BuildPowerUpsPopup));
		Store(i_Manager, ApplicationConfig.POPUP.ComboPopup, Player.BuildPrefab(BuildComboPopup));
		Store(i_Manager, ApplicationConfig.POPUP.VictoryOfficialPopup, Player.BuildPrefab(BuildVictoryOfficialPopup));
		// Both fail popups share one builder; the lambda fixes the component type and the root's
		// name, and the constraint makes VictoryOwnFailPopup a VictoryOfficialFailPopup.
		Store(i_Manager, ApplicationConfig.POPUP.VictoryOfficialFailPopup, Player.BuildPrefab(() => BuildFailPopup<VictoryOfficialFailPopup>("VictoryOfficialFailPopup")));
		Store(i_Manager, ApplicationConfig.POPUP.VictoryOwnFailPopup, Player.BuildPrefab(() => BuildFailPopup<VictoryOwnFailPopup>("VictoryOwnFailPopup")));
	}

	private static GameObject BuildPowerUpsPopup()
	{
		GameObject vRoot = NewObject("PowerUpsPopup", null);
		// The Play button calls ButtonPlayOnTap on the PowerUpsPopup added on the same line.
		NewButton("BtnPlay", vRoot, vRoot.AddComponent<PowerUpsPopup>(), "ButtonPlayOnTap", "Play");
		return vRoot;
	}

	private static GameObject BuildComboPopup()
	{
		GameObject vRoot = NewObject("ComboPopup", null);
		// The combo text starts empty.
		vRoot.AddComponent<ComboPopup>().m_Text = NewText("Text", vRoot, string.Empty);
		return vRoot;
	}

	private static GameObject BuildVictoryOfficialPopup()
	{
		GameObject vRoot = NewObject("VictoryOfficialPopup", null);
		VictoryOfficialPopup vPopup = vRoot.AddComponent<VictoryOfficialPopup>();
		vPopup.m_Animation = vRoot.AddComponent<Animation>();
		// Name and coins sit under their own PlayerInfos child, kept in m_PlayerInfos. Score,
		// longest chain and earnings hang from the root.
		vPopup.m_PlayerInfos = NewObject("PlayerInfos", vRoot);
		vPopup.m_PlayerName = NewText("Name", vPopup.m_PlayerInfos, string.Empty);
		vPopup.m_PlayerCoins = NewText("Coins", vPopup.m_PlayerInfos, string.Empty);
		vPopup.m_PlayerScore = NewText("Score", vRoot, string.Empty);
		vPopup.m_PlayerLongest = NewText("Longest", vRoot, string.Empty);
		vPopup.m_PlayerEarned = NewText("Earned", vRoot, string.Empty);
		// The skip button has no label.
		vPopup.m_DisableAnim = NewButton("BtnSkip", vRoot, vPopup, "DisableAnimationOnTap", string.Empty);
		vPopup.m_zoomButton = NewButton("BtnZoom", vRoot, vPopup, "ZoomDele", "Zoom").gameObject;
		vPopup.m_FacebookBtn = NewButton("BtnFacebook", vRoot, vPopup, "PostWinOnFacebook", "Share").gameObject;
		NewButton("BtnNext", vRoot, vPopup, "ButtonNextOnTap", "Next");
		NewButton("BtnMenu", vRoot, vPopup, "ButtonMenuOnTap", "Menu");
		return vRoot;
	}

	/// <summary>
	/// The constraint gives every T the m_Percent field set below. The root takes its name from
	/// i_Name, not from T.
	/// </summary>
	private static GameObject BuildFailPopup<T>(string i_Name) where T : VictoryOfficialFailPopup
	{
		GameObject vRoot = NewObject(i_Name, null);
		T vPopup = vRoot.AddComponent<T>();
		vPopup.m_Percent = NewText("Percent", vRoot, string.Empty);
		NewButton("BtnRetry", vRoot, vPopup, "ButtonRetryOnTap", "Retry");
		NewButton("BtnQuit", vRoot, vPopup, "ButtonQuitOnTap", "Quit");
		return vRoot;
	}
}
