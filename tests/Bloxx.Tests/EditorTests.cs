/*
 * Tests the colour screen that the level editor opens, through its real UI objects.
 * OpenAsPlayerWith creates an account with a given coin balance, logs it in and calls
 * OpenFromEditor. OpenFromEditor activates the level editor, builds five style blocks, hands them
 * to the screen's Setup with style 0 selected, then loads the colour screen. The helpers find the
 * style, tint, palette and material blocks under fixed child paths. They tap them through their
 * buttons or by projecting a palette block into the palette camera's screen space. The tests check
 * colours, lightness, materials, lock sprites, coin balances on both client and server, and how
 * the palette camera glides after a drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravatroExtensionMethods;
using GameServer;
using UnityEngine;
using Xunit;

public class EditorTests : IDisposable
{
	private readonly Server m_Server = Server.Start();
	/// <summary>
	/// Set by OpenFromEditor; every helper below reads through it, so it must be called first.
	/// </summary>
	private ColorBloxxScreen m_Screen;

	/// <summary>
	/// The palette order the tests compare against; indices 0 to 2 are the three greys used below.
	/// </summary>
	private static readonly Color[] s_Colors = BloxxColorSpace.GetBaseColors();
	private static readonly Color Black = s_Colors[0], Grey = s_Colors[1], White = s_Colors[2];
	private static readonly Color Red = new Color(1f, 0f, 0f), Green = new Color(0f, 1f, 0f), Blue = new Color(0f, 0f, 1f);
	// Locked colours of the middle hexagon (in view): full purple, and greyish red (saturation 0.5, lightness 0.5).
	private static readonly Color Purple = s_Colors[3 + 5 * 6 + 1], GreyishRed = s_Colors[3 + 3 + 1];

	public void Dispose()
	{
		// The shape is static and one test switches it, so it is put back here or it would leak
		// into the next test.
		BloxxColorSpace.COLOR_SPACE_SHAPE = ColorSpaceShape.DoubleHexagonalPyramid;
		m_Server.Stop();
	}

	#region Helpers
	/// <summary>A logged-in player with these coins (and these materials bought) at the level editor, which opens the colour screen.</summary>
	private void OpenAsPlayerWith(long i_Coins, params string[] i_Materials)
	{
		// Coins are set on the server account before the run starts, so the login picks up this
		// balance.
		m_Server.State.CreateAccount("ann", "ann@example.com", "pw").Coins = i_Coins;
		Game.NewRun(m_Server.HostName);
		Game.RunUntil(() => LoginManager.Instance.LoginFsmState == LoginManager.TLoginState.AtNoAccountScreen);
		LogIn("ann@example.com");
		foreach (string vMaterial in i_Materials)
			BlockMeshesManager.Instance.AddMaterial(vMaterial);
		OpenFromEditor(Red, Green, Blue, Red, Green);
	}

	/// <summary>From the login screen to the main menu, logged in with password "pw".</summary>
	private static void LogIn(string i_Email)
	{
		Game.LogIn(i_Email, "pw");
		Game.RunToMainMenu();
	}

	/// <summary>What the level editor does: the colour screen set up with the level's five styles, style 0 selected.</summary>
	private void OpenFromEditor(params Color[] i_Styles)
	{
		// Searches inactive objects too, because the colour screen is hidden until it is loaded.
		m_Screen = GameObject.Find("UI").GetComponentsInChildren<ColorBloxxScreen>(true)[0];
		// The editor screen has to be active first; the colour screen reports back to it, and
		// OkHandsTheEditedPaletteBackToTheEditor reads its palette.
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.LevelEditorScreen);
		Game.RunUntil(() => m_Screen.m_LevelEditorScreen.gameObject.activeSelf);
		// One prefab-built block per style colour; the colour is set after building so that Setup
		// sees the given BaseColor.
		List<GameObject> vStyles = i_Styles.Select(c => Player.BuildPrefab(() => new GameObject("Style").AddComponent<EditorBlock>().gameObject)).ToList();
		for (int i = 0; i < i_Styles.Length; ++i)
			vStyles[i].GetComponent<EditorBlock>().BaseColor = i_Styles[i];
		m_Screen.Setup(vStyles.AsReadOnly(), 0);
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.ColorBloxxScreenRevised);
		Game.RunUntil(() => m_Screen.m_IntefaceColor.activeInHierarchy);
		// Two more frames let the palette, tints and material list lay themselves out before any
		// assertion.
		Player.Run(2);
	}

	private UIRadioBtn Button(string i_Path)
	{
		// Paths are relative to the screen's "Content" child, such as
		// "Panel_Styles/Button_Style1".
		return m_Screen.transform.Find("Content/" + i_Path).GetComponent<UIRadioBtn>();
	}

	private EditorBlock Style(int i_Index)
	{
		// Takes the first EditorBlock under the style button, the block that shows that style.
		return Button("Panel_Styles/Button_Style" + i_Index).GetComponentsInChildren<EditorBlock>()[0];
	}

	private IEnumerable<Color> StyleColors()
	{
		return Enumerable.Range(0, 5).Select(i => Style(i).BaseColor);
	}

	private static uint Coins()
	{
		// The user field holds the balance as a uint, which is how the tests compare it.
		return (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin];
	}

	private EditorBlock Tint(int i_Index)
	{
		return Button("Interface/Panel_Tints/Button_Tint" + i_Index).GetComponentInChildren<EditorBlock>();
	}

	private EditorBlock[] Palette()
	{
		return m_Screen.m_ColorPaletteOrigin.GetComponentsInChildren<EditorBlock>();
	}

	private ButtonTexturePanel Material(string i_Name)
	{
		return m_Screen.m_ScrollTextures.GetComponentsInChildren<ButtonTexturePanel>().First(p => p.m_TextureBlock.BlockMaterial == i_Name);
	}

	private static bool Locked(Component i_Block)
	{
		// A block counts as locked when it has a child named "lock_sprite"; buying removes it.
		return i_Block.transform.Find("lock_sprite") != null;
	}

	private void TapPalette(Color i_Color)
	{
		// Projects the first palette block of that exact colour into screen pixels through the
		// palette camera and feeds that point to the tap recognizer, as a finger would.
		Vector3 vPoint = m_Screen.m_ColorPaletteCamera.WorldToScreenPoint(Palette().First(b => b.BaseColor == i_Color).transform.position);
		Assert.True(m_Screen.m_TapRecognizer.RecognizeTap(new Vector2(vPoint.x, vPoint.y)));
		Player.Run(2);
	}

	private void Tap(AutoSpriteControlBase i_Control)
	{
		Assert.True(i_Control.Tap());
		Player.Run(2);
	}

	private void AnswerBuy(string i_Method)
	{
		// Exactly one buy popup must be open before it is answered.
		Assert.Single(PopupManager.Instance.GetComponentsInChildren<EditorBuyPopup>());
		Game.TapPopupButton(Game.Popup<EditorBuyPopup>(), i_Method);
	}
	#endregion

	[Fact]
	public void TheScreenShowsThePaletteTheStylesTheirTintsAndTheMaterialsWithLocksOnWhatIsNotOwned()
	{
		OpenAsPlayerWith(500);

		Assert.Equal(s_Colors, Palette().Select(b => b.BaseColor));
		// In this layout each palette block sits at its colour-space position scaled by 3.2; the
		// grid layout further down uses 2.8.
		Assert.Equal(BloxxColorSpace.GetBaseColorsPositions().Select(p => p * 3.2f), Palette().Select(b => b.transform.localPosition));
		// Only the free base colours are unlocked, compared as sets so that order does not matter.
		Assert.True(new HashSet<Color>(InventoryManager.Instance.m_FreeBaseColors).SetEquals(Palette().Where(b => !Locked(b)).Select(b => b.BaseColor)));
		Assert.Equal(new[] { Red, Green, Blue, Red, Green }, StyleColors());
		Assert.True(Style(0).Bigger && Button("Panel_Styles/Button_Style0").Value && !Button("Panel_Styles/Button_Style1").Value);
		// Of the five tints, index 2 is the middle one and equals the selected style's own colour.
		Assert.Equal(Red, Tint(2).BaseColor);
		Assert.True(Button("Interface/Panel_Tints/Button_Tint2").Value);
		Assert.Equal(BlockMeshesManager.Instance.Materials.Keys, m_Screen.m_ScrollTextures.GetComponentsInChildren<ButtonTexturePanel>().Select(p => p.m_TextureBlock.BlockMaterial));
		// With no material bought, plastic is the only unlocked material, and it is the selected
		// one.
		Assert.Equal(new[] { "plastic" }, BlockMeshesManager.Instance.Materials.Keys.Where(m => !Locked(Material(m).m_TextureBlock)));
		Assert.True(Material("plastic").m_BtnTexture.Value);

		// The other layout: a grid, greys on the first row, then a row per hue.
		BloxxColorSpace.COLOR_SPACE_SHAPE = ColorSpaceShape.Orthogonal;
		// Reopening rebuilds the palette in the new shape.
		OpenFromEditor(Red, Green, Blue, Red, Green);
		Assert.Equal(BloxxColorSpace.GetBaseColorsPositions().Select(p => p * 2.8f), Palette().Select(b => b.transform.localPosition));
	}

	[Fact]
	public void PickingAStyleAColourATintAndAMaterialChangesTheStyleAndDraggingPansWithMomentumInsideTheLimits()
	{
		OpenAsPlayerWith(500, "metal");

		Tap(Button("Panel_Styles/Button_Style1"));
		Assert.True(Style(1).Bigger);
		Assert.False(Style(0).Bigger);
		// The tints follow the selected style, so the middle tint is now style 1's green.
		Assert.Equal(Green, Tint(2).BaseColor);

		TapPalette(Blue);
		Assert.Equal(Blue, Style(1).BaseColor);
		Assert.Equal(Blue, Tint(2).BaseColor);
		// A palette tap changes only the selected style, so style 0 keeps its red.
		Assert.Equal(Red, Style(0).BaseColor);

		Tap(Button("Interface/Panel_Tints/Button_Tint4"));
		Assert.Equal(Tint(4).BaseColor, Style(1).BaseColor);
		// Blue has lightness 0.5 and the tints step by 0.05, so tint 4 is 0.5 + 2 × 0.05 = 0.6.
		Assert.Equal(0.6f, Style(1).BaseColor.getL(), 4);

		Tap(Material("metal").m_BtnTexture);
		Assert.Equal("metal", Style(1).BlockMaterial);
		// The tinted style again, after another: picked with its sound; the palette highlight shows palette colours only.
		Tap(Button("Panel_Styles/Button_Style0"));
		GameObject vHighlight = m_Screen.transform.Find("SelectedColor(Clone)").gameObject;
		Assert.True(vHighlight.activeSelf);
		// Counts the logged sound effects before the tap, so that exactly one more is expected
		// after it.
		int vSounds = Debug.Logged.Count(l => l.StartsWith("Sfx: "));
		Tap(Button("Panel_Styles/Button_Style1"));
		// Style 0's red is a palette colour and shows the highlight; style 1's tinted blue is not
		// in the palette, so the highlight is hidden.
		Assert.True(Style(1).Bigger && !Style(0).Bigger && !vHighlight.activeSelf);
		Assert.Equal(vSounds + 1, Debug.Logged.Count(l => l.StartsWith("Sfx: ")));
		// Palette and tints are drawn in the selected style's material, here the metal that style
		// 1 was given.
		Assert.All(Palette().Concat(Enumerable.Range(0, 5).Select(Tint)), b => Assert.Equal("metal", b.BlockMaterial));
		Assert.Equal("plastic", Style(0).BlockMaterial);

		// A fling to the left: the palette follows the finger, then glides on to its right edge, no further, and stops.
		Camera vCamera = m_Screen.m_ColorPaletteCamera;
		float vStart = vCamera.transform.position.x;
		Vector2 vFinger = vCamera.pixelRect.center;
		Assert.True(m_Screen.m_OneFingerDragRecognizer.RecognizeDragBegin(vFinger));
		for (int i = 0; i < 4; ++i)
		{
			Player.Frame();
			vFinger.x -= 48f;
			m_Screen.m_OneFingerDragRecognizer.RecognizeDragMove(vFinger);
		}
		// Four moves of 48 pixels to the left carry the camera 4 units to the right, so with this
		// camera 48 pixels make one unit.
		Assert.Equal(vStart + 4f, vCamera.transform.position.x, 3);
		m_Screen.m_OneFingerDragRecognizer.RecognizeDragEnd(vFinger);
		// The highest camera x: the rightmost block plus a 3.2 margin, minus half the view's width
		// (orthographicSize × aspect).
		float vEdge = Palette().Max(b => b.transform.position.x) + 3.2f - vCamera.orthographicSize * vCamera.aspect;
		List<float> vGlide = new List<float>();
		for (int i = 0; i < 60; ++i)
		{
			Player.Frame();
			vGlide.Add(vCamera.transform.position.x);
		}
		// Momentum moves the camera further on the first frame after the release.
		Assert.True(vGlide[0] > vStart + 4f);
		Assert.All(vGlide, x => Assert.True(x <= vEdge + 1e-3f));
		Assert.Equal(vEdge, vGlide.Max(), 3);
		// The last two of the 60 frames are equal, so the glide has stopped.
		Assert.Equal(vGlide[58], vGlide[59]);
	}

	[Fact]
	public void OkHandsTheEditedPaletteBackToTheEditor()
	{
		OpenAsPlayerWith(500);
		TapPalette(Blue);

		Tap(m_Screen.m_BtnOk);

		Assert.Equal(ApplicationConfig.SCREEN.LevelEditorScreen, ApplicationManager.Instance.CurrentScreen);
		// Only style 0, the one selected, turned blue; the other four are as the editor passed
		// them in.
		Assert.Equal(new[] { Blue, Green, Blue, Red, Green }, m_Screen.m_LevelEditorScreen.StylesPalette.Select(s => s.GetComponent<EditorBlock>().BaseColor));
	}

	[Fact]
	public void ALockedColourAndMaterialAreBoughtFromTheServerAndARefusalShowsAnError()
	{
		OpenAsPlayerWith(500);
		Account vAnn = m_Server.State.FindByEmail("ann@example.com");
		EditorBlock vPurple = Palette().First(b => b.BaseColor == Purple);

		// Tapping a locked colour opens the buy popup instead of picking it; after the purchase it
		// has to be tapped again.
		TapPalette(Purple);
		AnswerBuy("ButtonYesOnTap");
		Game.RunUntil(() => !Locked(vPurple));
		// The colour cost 100 coins (500 to 400), on the device and in the server account alike.
		Assert.Equal(400u, Coins());
		Assert.Equal(400, vAnn.Coins);
		TapPalette(Purple);
		Assert.Equal(Purple, Style(0).BaseColor);

		Tap(Material("metal").m_BtnTexture);
		// A locked material is not selected by the tap, so plastic stays selected until the
		// purchase.
		Assert.True(Material("plastic").m_BtnTexture.Value);
		AnswerBuy("ButtonYesOnTap");
		Game.RunUntil(() => !Locked(Material("metal").m_TextureBlock));
		// The material cost 250 coins, taking 400 down to 150.
		Assert.Equal(150u, Coins());
		Assert.Equal(150, vAnn.Coins);
		Tap(Material("metal").m_BtnTexture);
		Assert.Equal("metal", Style(0).BlockMaterial);
		// The server keeps one item string per purchase for the buyer.
		Assert.Equal(new[] { "color/8000FF", "material/metal" }, m_Server.State.EditorItemsOf(vAnn).OrderBy(s => s));

		// No: nothing bought. The server refusing (coins spent elsewhere): an error, the lock stays.
		TapPalette(GreyishRed);
		AnswerBuy("ButtonNoOnTap");
		// The server balance drops below the price while the device still shows 150, so the device
		// lets the purchase go ahead and the server refuses it.
		vAnn.Coins = 50;
		TapPalette(GreyishRed);
		AnswerBuy("ButtonYesOnTap");
		Game.RunUntil(() => Game.Popup<MessagePopup>() != null);
		Assert.Equal(Language.Get("630004"), Game.Popup<MessagePopup>().m_Desc.Text);
		Game.TapPopupButton(Game.Popup<MessagePopup>(), "ButtonConfirmOnTap");
		Assert.True(Locked(Palette().First(b => b.BaseColor == GreyishRed)));
		Assert.Equal(150u, Coins());
		Assert.Equal(Purple, Style(0).BaseColor);

		// Bought for good and for the buyer only: locked for another player on the device, unlocked at her next login.
		m_Server.State.CreateAccount("bob", "bob@example.com", "pw");
		LoginManager.Instance.DoLogout();
		LogIn("bob@example.com");
		OpenFromEditor(Red, Green, Blue, Red, Green);
		Assert.True(Locked(Palette().First(b => b.BaseColor == Purple)) && Locked(Material("metal").m_TextureBlock));
		LoginManager.Instance.DoLogout();
		LogIn("ann@example.com");
		// Waits until the shop has Ann's bought colours again before the screen is opened, since
		// the locks are read from that list.
		Game.RunUntil(() => ShopManager.Instance.EditorColors.Contains(Purple));
		OpenFromEditor(Red, Green, Blue, Red, Green);
		Assert.False(Locked(Palette().First(b => b.BaseColor == Purple)) || Locked(Material("metal").m_TextureBlock));
	}

	[Fact]
	public void TooFewCoinsLeadToThePremiumShopAndTheWorkInProgressComesBack()
	{
		OpenAsPlayerWith(50);
		Tap(Button("Panel_Styles/Button_Style2"));
		TapPalette(Green);

		// With 50 coins, below purple's price of 100, a confirm popup pointing to the premium shop
		// is shown instead of the buy popup.
		TapPalette(Purple);
		Assert.Null(Game.Popup<EditorBuyPopup>());
		Game.TapPopupButton(Game.Popup<ConfirmPopup>(), "ButtonYesOnTap");
		Assert.Equal(ApplicationConfig.SCREEN.PremiumShopScreen, ApplicationManager.Instance.CurrentScreen);

		// Back in the editor, which opens the colour screen with its level's styles: the work in progress shows.
		OpenFromEditor(Red, Green, Blue, Red, Green);
		// Style 2 keeps the green chosen before the detour, although the editor passed blue again;
		// the selection still goes back to style 0.
		Assert.Equal(new[] { Red, Green, Green, Red, Green }, StyleColors());
		Assert.Equal(new[] { true, false, false, false, false }, Enumerable.Range(0, 5).Select(i => Style(i).Bigger));
		// Reloading the menu scene drops the work in progress, so the editor's blue is shown
		// again.
		Player.LoadLevelNow(MenuScene.Name);
		OpenFromEditor(Red, Green, Blue, Red, Green);
		Assert.Equal(Blue, Style(2).BaseColor);
	}

	[Fact]
	public void TintsAreLightnessStepsAroundTheColourAndGreyscaleStepsFromBlackAndWhite()
	{
		OpenAsPlayerWith(500);
		OpenFromEditor(Red, Black, White, Grey, Green);

		// Lightness of the five tints: steps of 0.05 around 0.5 for a colour or a mid grey, and
		// steps of 0.1 from 0 for black and down to 1 for white.
		float[] vAround = { 0.4f, 0.45f, 0.5f, 0.55f, 0.6f };
		float[][] vExpected = { vAround, new[] { 0f, 0.1f, 0.2f, 0.3f, 0.4f }, new[] { 0.6f, 0.7f, 0.8f, 0.9f, 1f }, vAround };
		for (int i = 0; i < 4; ++i)
		{
			Tap(Button("Panel_Styles/Button_Style" + i));
			// Rounding to four places lets float lightness be compared exactly.
			Assert.Equal(vExpected[i], Enumerable.Range(0, 5).Select(t => (float)Math.Round(Tint(t).BaseColor.getL(), 4)));
			Assert.True(Button("Interface/Panel_Tints/Button_Tint2").Value);
			if (i == 0)
				Assert.All(Enumerable.Range(0, 5).Select(Tint), t => Assert.True(t.BaseColor.r > t.BaseColor.g && t.BaseColor.g == t.BaseColor.b));
		}
	}
}
