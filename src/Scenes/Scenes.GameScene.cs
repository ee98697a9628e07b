/*
 * \file Scenes.GameScene.cs
 * \brief The game scene's registration, with the block prefab.
 */
using UnityEngine;

public static partial class Scenes
{
	// The game scene and the block prefab that LoadingManager builds the levels with.
	static partial void RegisterGameScene()
	{
		Player.RegisterScene(GameScene.Name, GameScene.Build);
		Resources.RegisterPrefab(LoadingManager.m_BlockPrefab, GameScene.BuildBlock);
	}
}
