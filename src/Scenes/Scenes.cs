/*
 * \file Scenes.cs
 * \brief The scenes the game loads by name.
 */
using UnityEngine;

/*! \class Scenes
 *  \brief Registers each scene with the engine, so that Application.LoadLevel builds it.
 */
public static partial class Scenes
{
	public static void RegisterAll()
	{
		Player.RegisterScene(LauncherScene.Name, LauncherScene.Build);
		Player.RegisterScene(MenuScene.Name, MenuScene.Build);
		RegisterGameScene();
	}

	// The game scene, registered in its own file.
	static partial void RegisterGameScene();
}
