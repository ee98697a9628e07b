/*
 * \file GameScene.cs
 * \brief The game scene: the puzzle, its camera, the background, the HUD and the pool of effects; the block prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*! \class GameScene
 *  \brief Creates the objects a level is played with (its blocks come built and scattered by LoadingManager).
 */
public static class GameScene
{
	public const string Name = "Game";

	/// <summary>
	/// Creates each root object of the scene. The pool's m_Prefabs and m_Buffers are filled here,
	/// in the same frame, and PowerUpPool reads them only in its Start. The three builders at the
	/// end all fill the one RefManager passed to them.
	/// </summary>
	public static void Build()
	{
		SceneBuilder.Create("UIManager", null).AddComponent<UIManager>();
		// The tuning starts from its values with each level.
		SceneBuilder.Create("Tweaker", null).AddComponent<Tweaker>();

		// First, so that HiddenRoot hides the templates before any of them wakes.
		GameObject vTemplates = SceneBuilder.Create("PoolTemplates", null);
		vTemplates.AddComponent<HiddenRoot>();
		// PowerUpPool's Awake has already run inside AddComponent, so PowerUpPool.Instance is set
		// before BuildPool fills the arrays.
		BuildPool(SceneBuilder.Create("PowerUpPool", null).AddComponent<PowerUpPool>(), vTemplates.transform);

		RefManager vRefs = SceneBuilder.Create("RefManager", null).AddComponent<RefManager>();
		vRefs.m_GoldMaterial = NewMaterial("Gold");
		vRefs.m_GoldLinked = NewMaterial("GoldLinked");
		vRefs.m_TrailMaterial = NewMaterial("Trail");
		// BuildPuzzle, BuildCameras and BuildHUD each set different RefManager fields, so their
		// order does not change what is stored.
		BuildPuzzle(vRefs);
		BuildCameras(vRefs);
		BuildHUD(vRefs);
	}

	/*! \brief The block: Block and MoverScript on a LinkableBlock collider, its meshes under a rotation. */
	public static GameObject BuildBlock()
	{
		GameObject vBlockGo = new GameObject("Bloxx");
		vBlockGo.layer = LayerMask.NameToLayer("LinkableBlock");
		Block vBlock = vBlockGo.AddComponent<Block>();
		vBlockGo.AddComponent<MoverScript>();
		vBlockGo.AddComponent<BoxCollider>();
		// The outlines and ControllerMesh hang under this Rotation child, which Block holds as
		// m_RotationTransform; the BoxCollider stays on the root.
		Transform vRotation = SceneBuilder.Create("Rotation", vBlockGo.transform).transform;
		vBlock.m_RotationTransform = vRotation;
		vBlock.m_MeshActions = SceneBuilder.Create("Meshes", vRotation).AddComponent<ControllerMesh>();
		vBlock.m_Outline = NewRenderer("Outline", vRotation);
		vBlock.m_OutlineSelected = NewRenderer("OutlineSelected", vRotation);
		vBlock.m_OutlineTrophy = NewRenderer("OutlineTrophy", vRotation);
		vBlock.m_MeshGameplay = NewMesh("MeshGameplay", null);
		vBlock.m_Mesh = NewMesh("MeshTrophy", null);
		vBlock.m_MeshGray = NewMesh("MeshGray", null);
		return vBlockGo;
	}

	// Effects and power-up meshes, named as the callers ask for them.
	private static void BuildPool(PowerUpPool i_Pool, Transform i_Templates)
	{
		List<GameObject> vTemplates = new List<GameObject>();
		vTemplates.Add(SceneBuilder.Create("FX_PlayerTrail", i_Templates));
		// Index 0 is the trail template added on the line before.
		vTemplates[0].AddComponent<SplineTrailRenderer>();
		GameObject vScore = SceneBuilder.Create("FX_ScoreChain", i_Templates);
		vScore.AddComponent<SpriteText>();
		vScore.AddComponent<PunchScript>();
		vScore.AddComponent<TextUP>();
		vTemplates.Add(vScore);
		// The sprite effects play their animation once (flare, reflect, selected: seconds) and switch off.
		string[] vSprites = { "FX_Flare", "FX_Reflect", "FX_Selected" };
		// The lengths pair with vSprites by index, so both arrays must stay the same length: the
		// loop runs over vSprites.Length and indexes vLengths with the same i.
		float[] vLengths = { 1f, 0.8f, 0.5f };
		for (int i = 0; i < vSprites.Length; ++i)
		{
			GameObject vSprite = SceneBuilder.Create(vSprites[i], i_Templates);
			PackedSprite vPacked = vSprite.AddComponent<PackedSprite>();
			vPacked.animLength = vLengths[i];
			vPacked.onAnimEnd = PackedSprite.AnimEndAction.Deactivate;
			vSprite.AddComponent<PackedSpritePoolHelper>();
			vTemplates.Add(vSprite);
		}
		GameObject vSpawn = SceneBuilder.Create("FX_PowerUpSpawn", i_Templates);
		vSpawn.AddComponent<ParticleEmitter>().emit = false;
		vTemplates.Add(vSpawn);
		GameObject vRing = SceneBuilder.Create("FX_FreezeRing", i_Templates);
		// The ring's Animation is created and handed to FreezeBlockRing.m_Anim in one statement.
		vRing.AddComponent<FreezeBlockRing>().m_Anim = vRing.AddComponent<Animation>();
		vTemplates.Add(vRing);
		GameObject vGold = NewMesh("Gold", i_Templates);
		vGold.AddComponent<MeshGoldPoolHelper>();
		vTemplates.Add(vGold);
		// Every BlockType except Base gets a power-up mesh named vType.ToString(). The pool keys
		// objects by name, so that string is the name callers must ask GetObjectForType for.
		foreach (Block.BlockType vType in Enum.GetValues(typeof(Block.BlockType)))
		{
			if (vType == Block.BlockType.Base)
			{
				continue;
			}
			GameObject vMesh = NewMesh(vType.ToString(), i_Templates);
			PowerUpController vController = vMesh.AddComponent<PowerUpController>();
			vController.m_Animation = vMesh.AddComponent<Animation>();
			// This Glow renderer is what PowerUpController.OnFront and OnBack switch on and off.
			vController.m_Glow = NewRenderer("Glow", vMesh.transform);
			if (vType == Block.BlockType.TimeFreeze)
			{
				// PowerUpController.Launch takes this name from the pool. It has to equal the ring
				// template's GameObject name, or GetObjectForType logs an error and returns null.
				vController.m_LaunchFX = "FX_FreezeRing";
			}
			vTemplates.Add(vMesh);
		}
		// m_Prefabs and m_Buffers are parallel arrays: Start makes m_Buffers[i] copies of
		// m_Prefabs[i], here one copy of each kind. A kind requested while its copy is in use gets
		// a new copy from GetObjectForType.
		i_Pool.m_Prefabs = vTemplates.ToArray();
		i_Pool.m_Buffers = new int[vTemplates.Count];
		for (int i = 0; i < vTemplates.Count; ++i)
		{
			i_Pool.m_Buffers[i] = 1;
		}
	}

	// The puzzle on BasePuzzleCol (BasePuzzle adds its collider), and the turn marks on its rotation reference.
	private static void BuildPuzzle(RefManager i_Refs)
	{
		GameObject vPuzzleGo = SceneBuilder.Create("Puzzle", null);
		vPuzzleGo.layer = LayerMask.NameToLayer("BasePuzzleCol");
		BasePuzzle vPuzzle = vPuzzleGo.AddComponent<BasePuzzle>();
		vPuzzle.m_OutlineSelected = NewMaterial("OutlineSelected");
		vPuzzle.m_GoldCube = NewMaterial("GoldCube");
		vPuzzleGo.AddComponent<LevelScore>();
		vPuzzleGo.AddComponent<ComboManager>();
		i_Refs.m_BasePuzzle = vPuzzle;

		Transform vRotationRef = SceneBuilder.Create("RotationRef", vPuzzleGo.transform).transform;
		i_Refs.m_RotationRefTransform = vRotationRef;
		// The rotation reference starts unrotated: the identity quaternion, with no turn.
		i_Refs.m_RotationRefQuaternion = Quaternion.identity;
		i_Refs.m_TurnCountText = SceneBuilder.Text("TurnCount", vRotationRef);
		i_Refs.m_RedLineTransform = SceneBuilder.Create("RedLine", vRotationRef).transform;
		// The red line shares the RotationRef parent with the turn count text, so both follow that
		// reference.
		i_Refs.m_RedLineTransform.gameObject.AddComponent<PackedSprite>();
	}

	private static void BuildCameras(RefManager i_Refs)
	{
		GameObject vCameraGo = SceneBuilder.Create("GameCamera", null);
		i_Refs.m_Camera = vCameraGo.AddComponent<Camera>();
		i_Refs.m_CameraTransform = vCameraGo.transform;
		vCameraGo.AddComponent<AudioListener>();
		Camera_Gameplay vGameplay = vCameraGo.AddComponent<Camera_Gameplay>();
		SceneBuilder.Create("Trophy Bloxx", vCameraGo.transform);
		SceneBuilder.Create("Trophy Glow", vCameraGo.transform);
		GameObject vFreeze = SceneBuilder.Create("FreezeScreen", vCameraGo.transform);
		vFreeze.AddComponent<PackedSprite>();
		vFreeze.AddComponent<MeshRenderer>().enabled = false;
		// The freeze overlay's MeshRenderer starts disabled, and FreezeScreenPish is handed to
		// Camera_Gameplay as m_FreezeScreen.
		vGameplay.m_FreezeScreen = vFreeze.AddComponent<FreezeScreenPish>();
		FrameRateToText vFrameRate = SceneBuilder.Create("FrameRate", vCameraGo.transform).AddComponent<FrameRateToText>();
		vFrameRate.m_Text = SceneBuilder.Text("Text", vFrameRate.transform);

		GameObject vBackgroundGo = SceneBuilder.Create("BackgroundCamera", null);
		// With depth -1 this camera draws before cameras of greater depth, so the background lies
		// behind the game view.
		vBackgroundGo.AddComponent<Camera>().depth = -1f;
		Camera_Background vBackground = vBackgroundGo.AddComponent<Camera_Background>();
		vBackground.m_Color = SceneBuilder.Create("Colour", vBackgroundGo.transform).AddComponent<PackedSprite>();
		vBackground.m_AlphaMesh = SceneBuilder.Create("VictoryBackground", vBackgroundGo.transform).AddComponent<MeshRenderer>();
		// The victory background renderer starts disabled, so the background shows only its colour
		// sprite.
		vBackground.m_AlphaMesh.enabled = false;
		i_Refs.m_CameraBackground = vBackground;
	}

	private static void BuildHUD(RefManager i_Refs)
	{
		GameObject vRoot = SceneBuilder.Create("HUD", null);
		vRoot.layer = LayerMask.NameToLayer("UILayer");
		vRoot.AddComponent<Camera>();
		HUDGameScreen vHud = SceneBuilder.Create("HUDGameScreen", vRoot.transform).AddComponent<HUDGameScreen>();
		vHud.m_ScreenId = ApplicationConfig.SCREEN.LevelScreen;
		i_Refs.m_HUDGameScreen = vHud;
		i_Refs.m_ScoreText = SceneBuilder.Text("Score", vHud.transform);
		// PunchScript records the score text's resting scale on its first DoPunchScale and returns
		// to it when each punch ends or the object is disabled.
		i_Refs.m_ScoreText.gameObject.AddComponent<PunchScript>();
		GameObject vParticle = SceneBuilder.Create("ScoreParticle", vHud.transform);
		i_Refs.m_ScoreParticle = vParticle.AddComponent<ParticleEmitter>();
		vParticle.AddComponent<ParticleAnimator>();
		SpriteText vTap = SceneBuilder.Text("TapToStart", vHud.transform);
		vTap.Text = "Tap to start";
		vHud.m_TapToStart = vTap.gameObject;
		SceneBuilder.Button("PauseButton", vHud.transform, vHud, "PauseButton_OnClick");
		vHud.m_PauseMenu = SceneBuilder.Create("PauseMenu", vRoot.transform);
		SceneBuilder.Button("ResumeButton", vHud.m_PauseMenu.transform, vHud, "ResumeButton_OnClick");
		// The pause menu is hidden only after its resume button has been built under it, so the
		// level starts with the menu hidden.
		vHud.m_PauseMenu.SetActiveRecursively(false);
	}

	private static Material NewMaterial(string i_Name)
	{
		// Each call makes a new Material, so no two renderers built here share one; the name only
		// identifies it.
		Material vMaterial = new Material(Shader.Find("Diffuse"));
		vMaterial.name = i_Name;
		return vMaterial;
	}

	private static MeshRenderer NewRenderer(string i_Name, Transform i_Parent)
	{
		MeshRenderer vRenderer = SceneBuilder.Create(i_Name, i_Parent).AddComponent<MeshRenderer>();
		// sharedMaterial receives the new material directly; nothing else references it.
		vRenderer.sharedMaterial = NewMaterial(i_Name);
		return vRenderer;
	}

	// A placeholder mesh: a MeshFilter and its renderer, listed by MeshInfos.
	private static GameObject NewMesh(string i_Name, Transform i_Parent)
	{
		MeshRenderer vRenderer = NewRenderer(i_Name, i_Parent);
		MeshFilter vFilter = vRenderer.gameObject.AddComponent<MeshFilter>();
		// MeshInfos lists the one MeshFilter; the filter is given no mesh here.
		vRenderer.gameObject.AddComponent<MeshInfos>().m_Meshs = new MeshFilter[] { vFilter };
		return vRenderer.gameObject;
	}
}
