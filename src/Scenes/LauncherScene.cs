/*
 * \file LauncherScene.cs
 * \brief The launcher scene: the managers kept for the whole run, and the splash.
 */
using UnityEngine;

/*! \class LauncherScene
 *  \brief Creates every manager the scripts reach through Instance, then the splash that runs GameStart.
 */
public static partial class LauncherScene
{
	public const string Name = "ApplicationLauncher";

	public static void Build()
	{
		SceneBuilder.Manager<ApplicationManager>("ApplicationManager");
		SceneBuilder.Manager<FabricManagerExt>("FabricManagerExt");
		SceneBuilder.Manager<QualityManager>("QualityManager");
		SceneBuilder.Manager<OptionsManager>("OptionsManager");
		SceneBuilder.Manager<ServerRequestManager>("ServerRequestManager");
		SceneBuilder.Manager<CurrentUserManager>("CurrentUserManager");
		SceneBuilder.Manager<ProfileManager>("ProfileManager");
		SceneBuilder.Manager<PersistenceManager>("PersistenceManager");
		BlockMeshesManager vMeshes = SceneBuilder.Manager<BlockMeshesManager>("BlockMeshesManager");
		vMeshes.m_MaterialNames = new string[] { "plastic", "glossy", "transparent", "metal", "neon", "diamond" };
		vMeshes.m_FreeMaterials = new string[] { "plastic" };
		SceneBuilder.Manager<ShopManager>("ShopManager");
		SceneBuilder.Manager<InventoryManager>("InventoryManager");
		SceneBuilder.Manager<LeaderboardManager>("LeaderboardManager");
		SceneBuilder.Manager<AchievementsManager>("AchievementsManager");
		SceneBuilder.Manager<MyGameManager>("MyGameManager");
		SceneBuilder.Manager<FriendManager>("FriendManager");
		SceneBuilder.Manager<FacebookAPI>("FacebookAPI");
		SceneBuilder.Manager<FlurryManager>("FlurryManager");
		SceneBuilder.Manager<FlurryAppCircle>("FlurryAppCircle");
		SceneBuilder.Manager<PushNotifManager>("PushNotifManager");
		SceneBuilder.Manager<HelpManager>("HelpManager");
		SceneBuilder.Manager<LoginManager>("LoginManager");
		AddGameplayManagers();

		PopupManager vPopups = SceneBuilder.Manager<PopupManager>("PopupManager");
		vPopups.gameObject.layer = LayerMask.NameToLayer("Popup");
		vPopups.m_Camera = SceneBuilder.Create("PopupCamera", vPopups.transform).AddComponent<Camera>();
		PopupViews.Register(vPopups);

		SplashScreen vSplash = SceneBuilder.Create("Splash", null).AddComponent<SplashScreen>();
		vSplash.m_NextAction = new GameStart();
	}

	// The gameplay managers (tuning, tutorials, loading), added in their own file.
	static partial void AddGameplayManagers();
}
