/*
 * \file MenuScene.Editor.cs
 * \brief The level editor's screens in the menu scene: the editor (the part the colour screen uses) and the colour screen.
 */
using UnityEngine;

public static partial class MenuScene
{
	// Radio group of the material buttons (each in its own panel): a number no other radio button uses.
	private const int m_TextureRadioGroup = (int)ApplicationConfig.SCREEN.ColorBloxxScreenRevised;

	/*! \brief The colour screen with the children it finds: the five style buttons, the interface with the five
	 *  tint buttons, the material list, the OK button; the palette far from the UI, seen by its own orthographic
	 *  camera over the middle of the screen; the tap and drag recognizers of the palette. */
	static partial void BuildColorBloxxScreen(Transform i_Root)
	{
		LevelEditorScreen vEditor = SceneBuilder.Create("LevelEditorScreen", i_Root).AddComponent<LevelEditorScreen>();
		vEditor.m_ScreenId = ApplicationConfig.SCREEN.LevelEditorScreen;

		ColorBloxxScreen vScreen = SceneBuilder.Create("ColorBloxxScreen", i_Root).AddComponent<ColorBloxxScreen>();
		vScreen.m_ScreenId = ApplicationConfig.SCREEN.ColorBloxxScreenRevised;
		vScreen.m_LevelEditorScreen = vEditor;
		Transform vContent = SceneBuilder.Create("Content", vScreen.transform).transform;
		Transform vStyles = SceneBuilder.Create("Panel_Styles", vContent).transform;
		vScreen.m_IntefaceColor = SceneBuilder.Create("Interface", vContent);
		Transform vTints = SceneBuilder.Create("Panel_Tints", vScreen.m_IntefaceColor.transform).transform;
		for (int i = 0; i < 5; ++i)
		{
			BlockButton("Button_Style" + i, vStyles, vScreen, "StylesRadioGroup_OnClick", i, 3f);
			BlockButton("Button_Tint" + i, vTints, vScreen, "TintButtons_OnClick", i, -3f);
		}
		vScreen.m_ScrollTextures = SceneBuilder.Create("List_Textures", vContent).AddComponent<UIScrollList>();
		vScreen.m_ScrollTextures.viewableArea = new Vector2(800f, 100f);
		vScreen.m_TopLevelStyleSheets = new StyleSheet[] { vScreen.m_ScrollTextures.gameObject.AddComponent<StyleSheet>() };
		vScreen.m_TopLevelStyleSheets[0].CameraSheet = i_Root.GetComponent<Camera>();
		vScreen.m_BtnOk = SceneBuilder.Button("Button_Ok", vContent, vScreen, "OkButton_OnClick");

		vScreen.m_ColorPaletteOrigin = SceneBuilder.Create("Palette", vScreen.transform).transform;
		vScreen.m_ColorPaletteOrigin.position = new Vector3(1000f, 0f, 0f);
		vScreen.m_ColorPaletteCamera = SceneBuilder.Create("PaletteCamera", vScreen.transform).AddComponent<Camera>();
		vScreen.m_ColorPaletteCamera.orthographic = true;
		vScreen.m_ColorPaletteCamera.orthographicSize = 4f;
		vScreen.m_ColorPaletteCamera.rect = new Rect(0.1f, 0.35f, 0.8f, 0.5f);
		vScreen.m_ColorPaletteCamera.transform.position = vScreen.m_ColorPaletteOrigin.position + PaletteCentre() + new Vector3(0f, 0f, -20f);
		// The palette follows the finger: a drag of the view's pixel height pans its height (2 x size).
		vScreen.m_PanSpeed = 2f * vScreen.m_ColorPaletteCamera.orthographicSize / vScreen.m_ColorPaletteCamera.rect.height;
		GameObject vGestures = SceneBuilder.Create("Gestures", vScreen.transform);
		vScreen.m_TapRecognizer = vGestures.AddComponent<TapGestureRecognizer>();
		vScreen.m_OneFingerDragRecognizer = vGestures.AddComponent<DragGestureRecognizer>();

		vScreen.m_BlockColorBasePrefab = Player.BuildPrefab(() => EditorBlockView(true));
		vScreen.m_LockedSpritePrefab = Player.BuildPrefab(() => new GameObject("Lock").AddComponent<PackedSprite>().gameObject);
		vScreen.m_SelectedColorPrefab = Player.BuildPrefab(() => new GameObject("SelectedColor").AddComponent<PackedSprite>().gameObject);
		vScreen.m_RefPanelTexture = Player.BuildPrefab(TexturePanelView);
	}

	/*! \brief A radio button of a row that shows a block in front of it (its renderer gives the place). */
	private static void BlockButton(string i_Name, Transform i_Parent, ColorBloxxScreen i_Screen, string i_Method, int i_Index, float i_Y)
	{
		GameObject vButton = SceneBuilder.Create(i_Name, i_Parent);
		vButton.transform.localPosition = new Vector3(2f * i_Index - 4f, i_Y, 0f);
		vButton.AddComponent<MeshRenderer>();
		UIManager.AddAction<ColorBloxxScreen>(vButton.AddComponent<UIRadioBtn>(), i_Screen.gameObject, i_Method,
			ControllerBloxx.POINTER_INFO.INPUT_EVENT.TAP, i_Index.ToString());
	}

	/*! \brief Middle of the palette's blocks, at the block distances of ColorBloxxScreen's layouts. */
	private static Vector3 PaletteCentre()
	{
		Bounds vBounds = new Bounds();
		Vector3[] vPositions = BloxxColorSpace.GetBaseColorsPositions();
		vBounds.center = vPositions[0];
		foreach (Vector3 vPosition in vPositions)
		{
			vBounds.Encapsulate(vPosition);
		}
		return vBounds.center * (BloxxColorSpace.COLOR_SPACE_SHAPE == ColorSpaceShape.Orthogonal ? 2.8f : 3.2f);
	}

	/*! \brief A block of the editor; the palette's can be hit by the palette camera's taps. */
	private static GameObject EditorBlockView(bool i_Tappable)
	{
		GameObject vBlock = new GameObject("EditorBlock");
		vBlock.layer = LayerMask.NameToLayer(i_Tappable ? "TrophyBlock" : "UILayer");
		vBlock.AddComponent<EditorBlock>();
		vBlock.AddComponent<MeshRenderer>();
		if (i_Tappable)
		{
			vBlock.AddComponent<BoxCollider>();
		}
		return vBlock;
	}

	/*! \brief A row of the material list: its radio button and, under it, the block showing the material. */
	private static GameObject TexturePanelView()
	{
		GameObject vPanel = new GameObject("PanelTexture");
		vPanel.layer = LayerMask.NameToLayer("UILayer");
		ButtonTexturePanel vTexturePanel = vPanel.AddComponent<ButtonTexturePanel>();
		vTexturePanel.m_BtnTexture = SceneBuilder.Create("Button_TextureBloxx", vPanel.transform).AddComponent<UIRadioBtn>();
		vTexturePanel.m_BtnTexture.useParentForGrouping = false;
		vTexturePanel.m_BtnTexture.radioGroup = m_TextureRadioGroup;
		vTexturePanel.m_BtnTexture.gameObject.AddComponent<StyleSheet>();
		GameObject vBlock = EditorBlockView(false);
		vBlock.transform.parent = vTexturePanel.m_BtnTexture.transform;
		vTexturePanel.m_TextureBlock = vBlock.GetComponent<EditorBlock>();
		return vPanel;
	}
}
