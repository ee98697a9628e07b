/*
 * \file LauncherScene.GameplayManagers.cs
 * \brief The gameplay managers in the launcher scene: the puzzle sizes, tutorials and the assets loaded once.
 */
using UnityEngine;

public static partial class LauncherScene
{
	static partial void AddGameplayManagers()
	{
		Tweaker vTweaker = SceneBuilder.Create("Tweaker", null).AddComponent<Tweaker>();
		MyGameManager vGame = GameObject.Find("MyGameManager").GetComponent<MyGameManager>();
		vGame.m_PuzzleRadius = vTweaker.m_PuzzleRadius;
		vGame.m_PuzzleHeight = vTweaker.m_PuzzleHeight;
		vGame.m_PuzzleCameraDist = vTweaker.m_PuzzleCameraDist;

		SceneBuilder.Manager<TutorialManager>("TutorialManager").m_Texts = new string[]
		{
			"Trace a line over blocks of one colour to send them back to the picture.",
			"Link a power-up in a chain to set it off.",
			"Each chain of 8 blocks or more slows the camera down; a broken chain speeds it up.",
			"Pick the power-ups you take into the level.",
			"Each level you finish earns coins."
		};

		// The trail textures by BasePuzzle.TrailType: blank placeholders.
		string[] vTrails = System.Enum.GetNames(typeof(BasePuzzle.TrailType));
		LoaderManager vLoader = SceneBuilder.Manager<LoaderManager>("LoaderManager");
		vLoader.m_Prefabs = new Object[vTrails.Length];
		for (int i = 0; i < vTrails.Length; ++i)
		{
			vLoader.m_Prefabs[i] = new Texture2D(1, 1);
			vLoader.m_Prefabs[i].name = "FX_Trail" + vTrails[i];
		}
	}
}
