using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Quick play from the main menu's button to the end of a level, the finger moved over the blocks' screen positions.
/// </summary>
public class PlayTests : IDisposable
{
	public void Dispose()
	{
		Assert.DoesNotContain(Debug.Logged, l => l.StartsWith("Error") || l.Contains("Exception"));
	}

	#region Helpers
	private const Block.BlockState Cylinder = Block.BlockState.Cylinder;

	private static BasePuzzle Puzzle { get { return RefManager.Instance.m_BasePuzzle; } }

	private static Camera_Gameplay Cam { get { return RefManager.Instance.m_Camera.GetComponent<Camera_Gameplay>(); } }

	/// <summary>An offline guest plays official level i_Level: tutorials done unless asked, no starting power-up unless given.</summary>
	private static void QuickPlay(int i_Level = 0, bool i_Tutorials = false, params Block.BlockType[] i_PowerUps)
	{
		Game.NewRun(Game.NoServer);
		MainMenuScreen vMenu = Game.RunToMainMenu();
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		foreach (string vStep in Enum.GetNames(typeof(TutorialManager.Steps)))
		{
			PlayerPrefs.SetInt("Tutorial" + vStep, i_Tutorials ? 0 : 1);
		}
		MyGameManager.Instance.m_CurrentQuickPlayQty = i_Level;
		Assert.True(Game.MenuButton(vMenu, "ButtonGameOnClick").Tap());
		Game.RunUntil(() => Application.loadedLevelName == GameScene.Name);
		Tweaker.Instance.m_PowerUpBase = i_PowerUps;
		Player.Run(3);
	}

	private static void Touch(Vector2 i_Position, TouchPhase i_Phase)
	{
		Input.SetTouches(new Touch(i_Position, i_Phase));
		Player.Frame();
	}

	/// <summary>A tap (with a debug key held, if given).</summary>
	internal static void Tap(KeyCode i_Key = KeyCode.None)
	{
		if (i_Key != KeyCode.None)
		{
			Input.HoldKey(i_Key, true);
		}
		Touch(new Vector2(512f, 384f), TouchPhase.Began);
		Input.HoldKey(i_Key, false);
		Touch(new Vector2(512f, 384f), TouchPhase.Ended);
	}

	internal static void TapToStart()
	{
		Tap();
		Game.RunUntil(() => Blocks().All(b => b.GetState == Cylinder), 60);
		Player.Run(2);
	}

	private static Block[] Blocks()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Block)).Cast<Block>().ToArray();
	}

	private static Block[] InState(Block.BlockState i_State)
	{
		return Blocks().Where(b => b.GetState == i_State).ToArray();
	}

	private static Vector2 Screen(Block i_Block)
	{
		return RefManager.Instance.m_Camera.WorldToScreenPoint(i_Block.transform.position);
	}

	/// <summary>Blocks on the cylinder past half its radius toward the camera (the ones the puzzle can link), and i_Margin more.</summary>
	private static Block[] Facing(float i_Margin = 0f)
	{
		Vector3 vCamera = RefManager.Instance.m_CameraTransform.position;
		vCamera.y = 0f;
		return InState(Cylinder).Where(b => Vector3.Dot(b.transform.position, vCamera.normalized) > Puzzle.Radius / 2f + i_Margin).ToArray();
	}

	/// <summary>Pixels to the nearest other facing block (of another colour, if told).</summary>
	private static float Room(Block i_Block, bool i_AnyColour)
	{
		return Facing().Where(o => o != i_Block && (i_AnyColour || o.mColorGameplay != i_Block.mColorGameplay)).Select(o => (Screen(o) - Screen(i_Block)).magnitude).DefaultIfEmpty(1000f).Min();
	}

	/// <summary>Blocks in the band facing the camera, with room around them: 50 pixels for a chain's first block.</summary>
	private static Block[] Linkable(Func<Block, bool> i_Which = null, float i_Room = 50f, bool i_AnyColour = true)
	{
		return Facing(0.5f).Where(b => Room(b, i_AnyColour) > i_Room && (i_Which == null || i_Which(b))).ToArray();
	}

	/// <summary>No block of that colour within 90 pixels (the reach of the chain's colour).</summary>
	private static bool Far(Block i_Block, Color i_Colour)
	{
		return Facing().All(o => o == i_Block || o.mColorGameplay != i_Colour || (Screen(o) - Screen(i_Block)).magnitude > 90f);
	}

	/// <summary>Waits until i_Count blocks of one colour can be linked, and gives them.</summary>
	private static Block[] WaitChain(int i_Count, Func<Block, bool> i_Which = null)
	{
		Block[] vChain = null;
		Game.RunUntil(() => (vChain = Linkable(i_Which, 50f, false).GroupBy(b => b.mColorGameplay).Select(g => g.ToArray()).FirstOrDefault(g => g.Length >= i_Count)) != null, 400);
		return vChain.Take(i_Count).ToArray();
	}

	/// <summary>The finger goes down off the cylinder, onto each block and off again (sweeping none between), and is lifted off the cylinder (if told).</summary>
	private static void Trace(Block[] i_Path, bool i_Lift = true)
	{
		Touch(Vector2.zero, TouchPhase.Began);
		foreach (Block vBlock in i_Path)
		{
			Touch(Screen(vBlock), TouchPhase.Moved);
			Touch(Vector2.zero, TouchPhase.Moved);
		}
		if (i_Lift)
		{
			Touch(Vector2.zero, TouchPhase.Ended);
		}
	}

	/// <summary>Chains what comes into view, colour after colour, until every block is placed.</summary>
	internal static void PlayToTheEnd()
	{
		while (Puzzle.m_BlockRemaining > 0)
		{
			Block[] vFirst = WaitChain(1);
			Trace(Linkable(b => b.mColorGameplay == vFirst[0].mColorGameplay, 50f, false));
			Player.Run(10);
		}
	}

	private static GameObject Front(Block i_Block)
	{
		return i_Block.m_MeshActions.m_BlockFront;
	}

	#endregion

	[Fact]
	public void QuickPlayLoadsTheNextLevelAndATapStartsIt()
	{
		QuickPlay(0, true);

		Assert.Equal(MyGameManager.GameplayMode.QuickPlay, MyGameManager.Instance.m_GameplayMode);
		Assert.Equal("Level 1", MyGameManager.Instance.CurrentLevel.m_NameLevel);
		Assert.Equal(ApplicationConfig.SCREEN.LevelScreen, ApplicationManager.Instance.CurrentScreen);
		Block[] vBlocks = Blocks();
		Assert.Equal(60, vBlocks.Length);
		Assert.All(vBlocks, b => Assert.Equal(b.m_FinalPosition, b.transform.position));
		Assert.True(RefManager.Instance.m_HUDGameScreen.m_TapToStart.activeInHierarchy);

		// The linking tutorial comes first: no power-up in this level, and the tap waits for it.
		TutorialPopupAnimated vTutorial = Game.Popup<TutorialPopupAnimated>();
		Tap();
		Assert.All(Blocks(), b => Assert.Equal(Block.BlockState.Cubed, b.GetState));
		Game.TapPopupButton(vTutorial, "ButtonConfirmOnTap");
		Assert.Empty(Tweaker.Instance.m_PowerUpBase);

		Vector3 vCamera = RefManager.Instance.m_CameraTransform.position;
		TapToStart();
		Assert.All(Blocks(), b => Assert.Equal(6f, new Vector2(b.transform.position.x, b.transform.position.z).magnitude, 2));
		Assert.All(Blocks(), b => Assert.False(b.GetIsSpecial));
		Assert.NotEqual(vCamera, RefManager.Instance.m_CameraTransform.position);
		Assert.False(RefManager.Instance.m_HUDGameScreen.m_TapToStart.activeInHierarchy);
		Assert.Equal("1/3", RefManager.Instance.m_TurnCountText.Text);
		Assert.True(Debug.Logged.Contains("Sfx: StartExplosion") && Debug.Logged.Contains("Sfx: BloxAttach"));
	}

	[Fact]
	public void ALoggedInPlayerGetsThePowerUpsPopupBeforeTheTap()
	{
		string vData = Game.NewRun(Game.NoServer);
		Game.RunToMainMenu();
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username] = "ann";
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password] = "secret";
		ProfileManager.Instance.SaveGame();
		Game.Restart(vData, Game.NoServer);
		MainMenuScreen vMenu = Game.RunToMainMenu();
		foreach (string vStep in new[] { "Linking", "PowerUp", "RotationSpeed" })
		{
			PlayerPrefs.SetInt("Tutorial" + vStep, 1);
		}
		Game.MenuButton(vMenu, "ButtonGameOnClick").Tap();
		Game.RunUntil(() => Game.Popup<PowerUpsPopup>() != null);

		Game.TapPopupButton(Game.Popup<TutorialPopupAnimated>(), "ButtonConfirmOnTap");
		Game.TapPopupButton(Game.Popup<PowerUpsPopup>(), "ButtonPlayOnTap");
		TapToStart();
		// Both starting power-ups were surprises: each turned into a power-up of its own.
		Assert.Equal(2, Blocks().Count(b => b.GetIsSpecial));
		Assert.DoesNotContain(Blocks(), b => Front(b).name == "SurprisePower");
	}

	[Fact]
	public void AGuestsStartingSurprisesBecomePowerUps()
	{
		// The tutorials are done, so the introduction ends at once: the surprises are resolved all the same.
		QuickPlay(0, false, Block.BlockType.SurprisePower, Block.BlockType.SurprisePower);
		TapToStart();

		Assert.Equal(2, Blocks().Count(b => b.GetIsSpecial));
		Assert.DoesNotContain(Tweaker.Instance.m_PowerUpBase, t => t == Block.BlockType.SurprisePower);
	}

	[Fact]
	public void EachLevelDrawsItsSurprisesFromTheTunedChances()
	{
		QuickPlay(0, false, Block.BlockType.SurprisePower, Block.BlockType.SurprisePower);
		TapToStart();
		Tap(KeyCode.A);
		Game.RunUntil(() => Game.Popup<VictoryOfficialPopup>() != null, 200);
		Game.TapPopupButton(Game.Popup<VictoryOfficialPopup>(), "ButtonNextOnTap");
		Game.RunUntil(() => Application.loadedLevelName == GameScene.Name && Blocks().Length == 60);
		TapToStart();

		Assert.Equal(new[] { 30f, 55f, 75f, 85f, 100f }, Tweaker.Instance.m_SurpriseProbability);
		Assert.Equal(2, Blocks().Count(b => b.GetIsSpecial));
		Assert.DoesNotContain(Tweaker.Instance.m_PowerUpBase, t => t == Block.BlockType.SurprisePower);
	}

	[Fact]
	public void AChainOfOneColourLinksAndScores()
	{
		QuickPlay();
		TapToStart();

		Block[] vChain = WaitChain(2);
		Trace(vChain, false);
		Assert.Equal(2, InState(Block.BlockState.Linked).Count(b => b.mColorGameplay == vChain[0].mColorGameplay));
		Assert.Equal("2", UnityEngine.Object.FindObjectsOfType(typeof(TextUP)).Cast<TextUP>().Single(t => t.gameObject.activeSelf).GetComponent<SpriteText>().Text);

		// The system cancels the touch (no Ended phase): the chain is scored all the same.
		Input.SetTouches();
		Player.Frame();
		Assert.Equal(58, Puzzle.m_BlockRemaining);
		Assert.Equal(30, Puzzle.GetScore);
		Assert.Equal(2, Puzzle.GetLongest);
		Player.RunSeconds(1f);
		Assert.Equal("30", RefManager.Instance.m_ScoreText.Text);
		Assert.Equal(2, InState(Block.BlockState.Placed).Length);
		Assert.All(InState(Block.BlockState.Placed), b => Assert.Equal(b.m_FinalPosition, b.transform.position));

		// A swipe that crosses a block between two frames links it, though the finger is out of its reach in both.
		Block vCrossed = null;
		Game.RunUntil(() => (vCrossed = Linkable(b => Mathf.Abs(Screen(b).x - 512f) < 150f && Facing().All(o => o == b || Mathf.Abs(Screen(o).y - Screen(b).y) > 55f || Mathf.Abs(Screen(o).x - Screen(b).x) > 115f), 0f).FirstOrDefault()) != null, 400);
		Touch(Vector2.zero, TouchPhase.Began);
		Touch(Screen(vCrossed) - new Vector2(60f, 0f), TouchPhase.Moved);
		Touch(Screen(vCrossed) - new Vector2(-60f, 0f), TouchPhase.Moved);
		Assert.Equal(Block.BlockState.Linked, vCrossed.GetState);
	}

	[Fact]
	public void ABlockOfAnotherColourBreaksTheChain()
	{
		QuickPlay();
		TapToStart();
		Block[] vPair = null;
		Game.RunUntil(() => (vPair = Linkable().SelectMany(a => Linkable(b => b.mColorGameplay != a.mColorGameplay, 90f).Select(b => new[] { a, b })).FirstOrDefault()) != null, 400);

		Trace(vPair);

		Assert.Equal(60, InState(Cylinder).Length);
		Assert.Equal(0, Puzzle.GetScore);
		Assert.Equal(0, Puzzle.comboMan.GetCombo);
		Assert.Equal(1.2f, Cam.m_Speed, 3);
		Assert.True(Debug.Logged.Contains("Sfx: ChainBroke"));
	}

	[Fact]
	public void LapsAreCountedAndTheLevelFailsAfterTheLastTurnThenRetries()
	{
		QuickPlay();
		TapToStart();

		Game.RunUntil(() => Cam.m_Turn == 1, 400);
		Assert.Equal("2/3", RefManager.Instance.m_TurnCountText.Text);
		Assert.True(Debug.Logged.Contains("Sfx: TurnWarning"));
		Game.RunUntil(() => Cam.m_Turn == 2, 400);
		Assert.Equal("3/3", RefManager.Instance.m_TurnCountText.Text);
		Assert.Equal(Color.red, RefManager.Instance.m_TurnCountText.Color);
		Assert.Equal(Color.red, RefManager.Instance.m_RedLineTransform.GetComponent<PackedSprite>().Color);
		Game.RunUntil(() => Game.Popup<VictoryOfficialFailPopup>() != null, 400);
		Assert.Equal("0%", Game.Popup<VictoryOfficialFailPopup>().m_Percent.Text);
		Assert.All(Blocks(), b => Assert.Equal(Block.BlockState.Placed, b.GetState));
		Assert.False(RefManager.Instance.m_HUDGameScreen.gameObject.activeSelf);

		// Retry: the blocks gather, the turn marks reset, and the level waits for the tap again.
		Game.TapPopupButton(Game.Popup<VictoryOfficialFailPopup>(), "ButtonRetryOnTap");
		Game.RunUntil(() => RefManager.Instance.m_HUDGameScreen.m_TapToStart.activeInHierarchy, 100);
		Assert.Equal("1/3", RefManager.Instance.m_TurnCountText.Text);
		Assert.Equal(Color.white, RefManager.Instance.m_TurnCountText.Color);
		Assert.All(Blocks(), b => Assert.Equal(Block.BlockState.Cubed, b.GetState));
		TapToStart();
	}

	[Fact]
	public void PlacingTheLastBlockWinsThenTheNextLevelFollows()
	{
		QuickPlay();
		TapToStart();
		PlayToTheEnd();

		Game.RunUntil(() => Game.Popup<VictoryOfficialPopup>() != null, 200);
		VictoryOfficialPopup vWin = Game.Popup<VictoryOfficialPopup>();
		Assert.Equal(Puzzle.GetScore.ToString("###,###,##0"), vWin.m_PlayerScore.Text);
		Assert.Equal(Puzzle.GetLongest + " BLOCKS", vWin.m_PlayerLongest.Text);
		Assert.Equal("10", vWin.m_PlayerEarned.Text);
		Player.Run(2);
		Assert.Equal(10u, (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin]);
		Assert.All(Blocks(), b => Assert.Equal(b.m_FinalPosition, b.transform.position));
		Assert.True(RefManager.Instance.m_CameraBackground.m_AlphaMesh.enabled);

		Game.TapPopupButton(vWin, "ButtonNextOnTap");
		Game.RunUntil(() => Application.loadedLevelName == GameScene.Name && Blocks().Length == 60);
		Assert.Equal("Level 2", MyGameManager.Instance.CurrentLevel.m_NameLevel);
		Assert.Null(Game.Popup<VictoryOfficialPopup>());
	}

	[Fact]
	public void AChainOf20OpensTheComboPopupSlowsTheCameraAndSpawnsAPowerUp()
	{
		QuickPlay(2);
		TapToStart();

		// The finger waits off the cylinder for the next green block to come into view.
		Puzzle.LinkThem_LinkTimer = 60f;
		Touch(Vector2.zero, TouchPhase.Began);
		for (int i = 0; i < 600 && InState(Block.BlockState.Linked).Length < 20; ++i)
		{
			Block vNext = Linkable(b => b.mColorGameplay == Color.green, 50f, false).FirstOrDefault();
			Touch(vNext != null ? Screen(vNext) : Vector2.zero, TouchPhase.Moved);
		}
		Touch(Vector2.zero, TouchPhase.Ended);
		Player.Run(2);
		Assert.Equal(Language.Get("600001"), Game.Popup<ComboPopup>().m_Text.Text);
		Assert.Equal(0.8f, Cam.m_Speed, 3);
		Assert.Single(Blocks(), b => Front(b).name == "Rainbow");
	}

	[Fact]
	public void AnExplosiveTakesItsNeighboursAndATimeFreezeStopsTheCamera()
	{
		QuickPlay(2);
		TapToStart();
		Tap(KeyCode.Z);
		Block vBomb = Blocks().Single(b => Front(b).name == "Explosive");
		Game.RunUntil(() => Linkable().Contains(vBomb), 400);
		Block[] vNear = InState(Cylinder).Where(b => b != vBomb && Vector3.Distance(b.transform.position, vBomb.transform.position) < 4f).ToArray();
		Trace(new[] { vBomb });
		Assert.NotEmpty(vNear);
		Assert.All(vNear, b => Assert.NotEqual(Cylinder, b.GetState));

		// The freeze overlay fades in, the camera stops, the freeze ring goes back to the pool after 2.5 s, then the
		// overlay fades out.
		Tap(KeyCode.C);
		Block vFreeze = Blocks().Single(b => Front(b).name == "TimeFreeze");
		Game.RunUntil(() => Linkable().Contains(vFreeze), 400);
		Trace(new[] { vFreeze });
		Vector3 vCamera = RefManager.Instance.m_CameraTransform.position;
		GameObject vRing = UnityEngine.Object.FindObjectOfType<FreezeBlockRing>().gameObject;
		Player.RunSeconds(0.5f);
		FreezeScreenPish vOverlay = Cam.m_FreezeScreen;
		Assert.True(vOverlay.renderer.enabled);
		Assert.True(vOverlay.GetComponent<PackedSprite>().Color.a > 0.8f);
		Assert.Equal(vCamera, RefManager.Instance.m_CameraTransform.position);
		Player.RunSeconds(2.1f);
		Assert.False(vRing.activeSelf);
		Player.RunSeconds(1.6f);
		Assert.False(vOverlay.renderer.enabled);
		Assert.NotEqual(vCamera, RefManager.Instance.m_CameraTransform.position);
	}

	[Fact]
	public void PauseAndResumeTheDebugKeysAndQuitAfterAFail()
	{
		QuickPlay();
		TapToStart();
		HUDGameScreen vHud = RefManager.Instance.m_HUDGameScreen;
		Assert.True(vHud.GetComponentsInChildren<UIButton>(true).First(b => b.methodToInvoke == "PauseButton_OnClick").Tap());
		Vector3 vCamera = RefManager.Instance.m_CameraTransform.position;
		Player.Run(10);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(vCamera, RefManager.Instance.m_CameraTransform.position);
		Assert.False(vHud.gameObject.activeSelf);
		Assert.True(vHud.m_PauseMenu.GetComponentsInChildren<UIButton>(true)[0].Tap());
		Player.Run(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(vHud.gameObject.activeSelf && !vHud.m_TapToStart.activeSelf && !vHud.m_PauseMenu.activeSelf);
		Assert.NotEqual(vCamera, RefManager.Instance.m_CameraTransform.position);

		// Z X C V N: a power-up each; S: back to plain blocks.
		foreach (KeyCode vKey in new[] { KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.N })
		{
			Tap(vKey);
		}
		Assert.Equal(new[] { "Explosive", "GoldZap", "Multiplier", "Rainbow", "TimeFreeze" }, Blocks().Where(b => b.GetIsSpecial).Select(b => Front(b).name).OrderBy(n => n));
		Tap(KeyCode.S);
		Assert.DoesNotContain(Blocks(), b => b.GetIsSpecial);

		// Q: the lap under way is the last one; then quit from the fail popup.
		Tap(KeyCode.Q);
		Assert.Equal(2, Cam.m_Turn);
		Game.RunUntil(() => Game.Popup<VictoryOfficialFailPopup>() != null, 400);
		Game.TapPopupButton(Game.Popup<VictoryOfficialFailPopup>(), "ButtonQuitOnTap");
		Game.RunToMainMenu();
		Assert.Empty(Blocks());
	}

	[Fact]
	public void TheDebugKeyAWinsAndTheVictoryPopupLeadsBackToTheMenu()
	{
		QuickPlay();
		TapToStart();
		Tap(KeyCode.A);
		Game.RunUntil(() => Game.Popup<VictoryOfficialPopup>() != null, 200);
		Game.TapPopupButton(Game.Popup<VictoryOfficialPopup>(), "ButtonMenuOnTap");
		Game.RunToMainMenu();
		Assert.Null(Game.Popup<VictoryOfficialPopup>());
		Assert.Empty(Blocks());
		Assert.Equal(10u, (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin]);
	}

	[Fact]
	public void ZoomedOutTheVictoryViewTurnsAndPinchesTheCameraUntilATapZoomsBackIn()
	{
		QuickPlay();
		TapToStart();
		Tap(KeyCode.A);
		Game.RunUntil(() => Game.Popup<VictoryOfficialPopup>() != null, 200);
		Player.RunSeconds(4.5f);
		Game.TapPopupButton(Game.Popup<VictoryOfficialPopup>(), "ZoomDele");
		Player.RunSeconds(1.5f);
		Transform vCamera = RefManager.Instance.m_CameraTransform;
		Vector3 vOut = vCamera.position;

		FingerGestures.RecognizeDragBegin(new Vector2(300f, 384f));
		FingerGestures.RecognizeDragMove(new Vector2(400f, 384f));
		FingerGestures.RecognizeDragEnd(new Vector2(400f, 384f));
		Assert.NotEqual(vOut, vCamera.position);
		Assert.Equal(vOut.magnitude, vCamera.position.magnitude, 3);
		FingerGestures.RecognizePinchMove(new Vector2(400f, 300f), new Vector2(400f, 500f), 20f);
		Assert.True(vCamera.position.magnitude < vOut.magnitude - 0.1f);

		vOut = vCamera.position;
		FingerGestures.RecognizeTap(new Vector2(512f, 384f));
		Player.RunSeconds(1.5f);
		Vector3 vClose = vCamera.position;
		Assert.NotEqual(vOut, vClose);
		FingerGestures.RecognizeDragBegin(new Vector2(300f, 384f));
		FingerGestures.RecognizeDragMove(new Vector2(400f, 384f));
		FingerGestures.RecognizePinchMove(new Vector2(400f, 300f), new Vector2(400f, 500f), 20f);
		Assert.Equal(vClose, vCamera.position);

		// Left for the menu while zoomed out, the popup takes its gesture handlers with it.
		Game.TapPopupButton(Game.Popup<VictoryOfficialPopup>(), "ZoomDele");
		Player.RunSeconds(1.5f);
		Game.TapPopupButton(Game.Popup<VictoryOfficialPopup>(), "ButtonMenuOnTap");
		Game.RunToMainMenu();
		FingerGestures.RecognizeTap(new Vector2(512f, 384f));
		FingerGestures.RecognizeDragBegin(new Vector2(300f, 384f));
		FingerGestures.RecognizeDragMove(new Vector2(400f, 384f));
		FingerGestures.RecognizePinchMove(new Vector2(400f, 300f), new Vector2(400f, 500f), 20f);
		Player.Run(2);
	}

	[Fact]
	public void BackgroundFrameRateTextHiddenTemplatesAndPooledSprites()
	{
		QuickPlay();
		Assert.Equal(new Color(0x20 / 255f, 0x30 / 255f, 0x40 / 255f, 1f), RefManager.Instance.m_CameraBackground.m_Color.Color);
		Assert.False(RefManager.Instance.m_CameraBackground.m_AlphaMesh.enabled);
		Assert.False(UnityEngine.Object.FindObjectOfType<FrameRateToText>().m_Text.gameObject.activeSelf);
		PowerUpPool vPool = PowerUpPool.Instance;
		Assert.All(vPool.m_Prefabs, t => Assert.False(t.activeInHierarchy));

		// A sprite effect plays once, goes off and returns to the pool at its normal size.
		GameObject vFlare = vPool.GetObjectForType("FX_Flare");
		vFlare.transform.localScale = Vector3.one * 3f;
		Player.Run(2);
		Assert.True(vFlare.activeSelf);
		Player.RunSeconds(1f);
		Assert.False(vFlare.activeSelf);
		Assert.Equal(Vector3.one, vFlare.transform.localScale);
		Assert.Same(vFlare, vPool.GetObjectForType("FX_Flare", true));
		Assert.Null(vPool.GetObjectForType("FX_Flare", true));
	}

	[Fact]
	public void RainbowAndMultiplierBlocksJoinAChainOfAnyColour()
	{
		QuickPlay(1);
		TapToStart();
		Block[] vPath = null;

		// A rainbow lets blocks of two colours join one chain (S and V again if it stays out of reach).
		Block vRainbow = null;
		for (int i = 0; i < 2 && vPath == null; ++i)
		{
			Tap(KeyCode.S);
			Tap(KeyCode.V);
			vRainbow = Blocks().Single(b => Front(b).name == "Rainbow");
			Player.RunUntil(() => Linkable().Contains(vRainbow) && (vPath = Linkable(a => a != vRainbow, 0f).SelectMany(a => Linkable(b => b.mColorGameplay != a.mColorGameplay && b != vRainbow && Far(b, a.mColorGameplay), 0f).Select(b => new[] { vRainbow, a, b })).FirstOrDefault()) != null, 300);
		}
		int vRemaining = Puzzle.m_BlockRemaining;
		Trace(vPath);
		Assert.Equal(vRemaining - 3, Puzzle.m_BlockRemaining);
		Assert.Equal(2, vPath.Skip(1).Select(b => b.mColorGameplay).Distinct().Count());

		// A multiplier first in a chain of two: 10 x (1+2) x 2 x the combo.
		Tap(KeyCode.N);
		Block vMultiplier = Blocks().Single(b => Front(b).name == "Multiplier");
		Game.RunUntil(() => Linkable().Contains(vMultiplier) && (vPath = Linkable(b => b != vMultiplier, 0f).Select(b => new[] { vMultiplier, b }).FirstOrDefault()) != null, 400);
		int vScore = Puzzle.GetScore;
		Trace(vPath);
		Assert.Equal(60 * Puzzle.comboMan.GetCombo, Puzzle.GetScore - vScore);
	}

	[Fact]
	public void GoldBlocksWeighFourThenWearOff()
	{
		QuickPlay(1);
		TapToStart();

		// A gold zap turns its neighbours gold for a while; a gold block weighs 4 in a chain: 10 x (1+2+3+4) x the combo.
		// (S and X again until the zap has a neighbour; the gold lasts 9 s.)
		Tweaker.Instance.m_goldTimer = 9f;
		Block vZap = null;
		for (int i = 0; i < 9 && (vZap == null || !InState(Cylinder).Any(b => b != vZap && Vector3.Distance(b.transform.position, vZap.transform.position) < 4f)); ++i)
		{
			Tap(KeyCode.S);
			Tap(KeyCode.X);
			vZap = Blocks().Single(b => Front(b).name == "GoldZap");
		}
		// The zap's chain takes a neighbour that it turned gold before the gold mesh came: it leaves the gold count too.
		Block vNear = null;
		Game.RunUntil(() => Linkable().Contains(vZap) && (vNear = Linkable(b => b != vZap && Vector3.Distance(b.transform.position, vZap.transform.position) is > 2f and < 5f).FirstOrDefault()) != null, 400);
		Trace(new[] { vZap, vNear });
		Assert.Equal(Block.BlockState.Construction, vNear.GetState);
		Player.RunSeconds(0.5f);
		Block[] vGold = Blocks().Where(b => b.IsGold).ToArray();
		Assert.NotEmpty(vGold);
		Assert.All(vGold, b => Assert.Equal("Gold", Front(b).name));
		Block vLinkedGold = null;
		Game.RunUntil(() => (vLinkedGold = Linkable(b => b.IsGold && InState(Cylinder).All(o => o.IsGold || (Screen(o) - Screen(b)).magnitude > 50f), 0f).FirstOrDefault()) != null, 250);
		int vScore = Puzzle.GetScore;
		Trace(new[] { vLinkedGold });
		Assert.Equal(100 * Puzzle.comboMan.GetCombo, Puzzle.GetScore - vScore);
		Player.RunSeconds(9f);
		Assert.DoesNotContain(Blocks(), b => b.IsGold || Front(b).name == "Gold");
		// The last gold block to wear off brought the gold count to zero.
		Assert.Contains("Sfx stop: PwrGoldRampWarn", Debug.Logged);
		Assert.All(UnityEngine.Object.FindObjectsOfType(typeof(MeshGoldPoolHelper)).Cast<MeshGoldPoolHelper>(), g => Assert.Same(RefManager.Instance.m_GoldMaterial, g.renderer.sharedMaterial));
	}

	[Fact]
	public void ChainLengthsSpawnPowerUpsAndTheFailCountsThePlacedBlocks()
	{
		QuickPlay(2);
		TapToStart();
		Func<Block, bool> vGreen = b => b.mColorGameplay == Color.green;

		Trace(WaitChain(4, vGreen));
		Assert.DoesNotContain(Blocks(), b => b.GetIsSpecial);
		Trace(WaitChain(5, vGreen));
		Assert.Equal("Explosive", Front(Blocks().Single(b => b.GetIsSpecial)).name);
		Assert.Equal(45, Puzzle.m_BlockRemaining);

		Tap(KeyCode.Q);
		Game.RunUntil(() => Game.Popup<VictoryOfficialFailPopup>() != null, 500);
		Assert.Equal("16%", Game.Popup<VictoryOfficialFailPopup>().m_Percent.Text);
	}
}
