/*
 * Lets the player edit the level editor's block styles. The player picks a style slot, then
 * recolours it from a palette of base colours, refines its lightness with five tint slots and
 * chooses a material from a scrolling list. ShowScreen builds the palette, materials, tints and
 * style copies in that order, then loads the unlock data and adds lock overlays. Assigning
 * CurrentBlockStyle pushes the chosen block's colour and material to every preview. Locked items
 * open purchase popups that turn off palette gestures until answered. Drags pan the palette camera
 * with momentum, and edited styles can be persisted across a premium shop visit.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using DravatroExtensionMethods;

/// <summary>
/// This is a screen used to display and change blocks color
/// </summary>
public class ColorBloxxScreen : UIScreen
{
    public UIButton m_BtnOk;
	public UIScrollList m_ScrollTextures;
	/// <summary>
	/// Root of the colour, tint and material controls; Awake hides it and the CurrentBlockStyle
	/// setter shows it only while a style is selected.
	/// </summary>
	public GameObject m_IntefaceColor;
    /// <summary>
    /// Panel prefab instantiated once per material into m_ScrollTextures by InitListTexture.
    /// </summary>
    public GameObject m_RefPanelTexture;
    /// <summary>
    /// Prefab used for every palette colour block and for every tint slot block.
    /// </summary>
    public GameObject m_BlockColorBasePrefab;

    /// <summary>
    /// Overlay prefab added as a child named "lock_sprite" to locked palette or material blocks.
    /// </summary>
    public GameObject m_LockedSpritePrefab;
    /// <summary>
    /// Highlight prefab placed behind the palette block whose colour is current.
    /// </summary>
    public GameObject m_SelectedColorPrefab;

    /// <summary>
    /// Parent of all palette blocks; its world position anchors the camera limits computed in
    /// InitListColor.
    /// </summary>
    public Transform m_ColorPaletteOrigin;
    /// <summary>
    /// Camera that renders the palette; its pixel rectangle is the gesture zone and its position is
    /// what panning moves.
    /// </summary>
    public Camera m_ColorPaletteCamera;

    /// <summary>
    /// Receives the edited styles on OK and is told to quit its scene before the premium shop
    /// opens.
    /// </summary>
    public LevelEditorScreen m_LevelEditorScreen;

    /// <summary>
    /// Style slot selected when the screen shows; set by Setup and replaced by RestoreWip when
    /// persisted work exists.
    /// </summary>
    private int m_SelectedIndex;

    /// <summary>
    /// Material name to material info, read on each ShowScreen; a material is usable only if it is
    /// a key here and its AllowedInEditor is set.
    /// </summary>
    private Dictionary<string, BlockMeshesManager.BlockMaterial> m_UnlockedMaterials;
    /// <summary>
    /// Base colours the player owns; other palette colours get a lock overlay and a tap on them
    /// offers a purchase.
    /// </summary>
    private HashSet<Color> m_UnlockedBaseColors;

    public StyleSheet[] m_TopLevelStyleSheets;

    /// <summary>
    /// Every palette block created by InitListColor, kept so HideScreen can destroy them.
    /// </summary>
    private List<GameObject> m_ColorBlocks;
    /// <summary>
    /// Palette block by base colour; Add throws if two base colours are equal, so the colour space
    /// must yield distinct colours.
    /// </summary>
    private Dictionary<Color, EditorBlock> m_ColorBlockComponents;
    /// <summary>
    /// Shared by palette, tint and style blocks so they are all shown at the same angle.
    /// </summary>
    private readonly Quaternion m_DefaultBlockRotation = Quaternion.Euler(-20.70483f, 49.10661f, -22.20764f);
    /// <summary>
    /// Radio buttons of the tint slots, in the same order as m_ShadesAndTintsBlocks.
    /// </summary>
    private List<UIRadioBtn> m_ShadesAndTintsRadioGroup = new List<UIRadioBtn>(5);

    /// <summary>
    /// One panel per material, in the same order as m_TexturesRadioGroup.
    /// </summary>
    private List<ButtonTexturePanel> m_TextureButtonPanels;
    /// <summary>
    /// Material radio buttons; their index is what CurrentTextureIndex and GetTextureIndex use.
    /// </summary>
    private List<UIRadioBtn> m_TexturesRadioGroup = new List<UIRadioBtn>();

    /// <summary>
    /// The caller's styles, used only as the source that InitStylesPalette copies.
    /// </summary>
    private ReadOnlyCollection<GameObject> m_CurrentStylesPalette;
    /// <summary>
    /// Working copies this screen edits; handed to the level editor on OK and destroyed on hide.
    /// </summary>
    private List<GameObject> m_NewStylesPalette;
    /// <summary>
    /// Styles restored in Awake; InitStylesPalette takes them once and sets this back to null.
    /// </summary>
    private List<GameObject> m_PersistedStylesPalette;

    /// <summary>
    /// Tint slot blocks, at most five; slot 2 holds the base colour unless it is pure black or
    /// white.
    /// </summary>
    private List<EditorBlock> m_ShadesAndTintsBlocks;

    /// <summary>
    /// Allowed x and y range of the palette camera position, enforced by PanXY and by the momentum
    /// coroutine.
    /// </summary>
    private Rect m_ColorCamLimits;
    /// <summary>
    /// Highlight instance, created on first use and kept as a child of the screen between shows.
    /// </summary>
    private GameObject m_SelectedColorBack;

    /// <summary>
    /// Backing field of CurrentBlockStyle; InitStylesPalette and HideScreen write it directly to
    /// skip the setter's side effects.
    /// </summary>
    private GameObject m_CurrentBlockStyle;

    /// <summary>
    /// Price of the pending purchase, deducted locally only when the shop reports success.
    /// </summary>
    private uint m_CoinsSpent;

    /// <summary>
    /// Items awaiting a purchase result, read by the Yes and result callbacks.
    /// </summary>
    private Color m_ColorToBeBought;
    private string m_MaterialToBeBought;

    // ----------------------------------------
    // new gesture system
    // ----------------------------------------
    public TapGestureRecognizer m_TapRecognizer;
    public DragGestureRecognizer m_OneFingerDragRecognizer;
    /// <summary>
    /// Bit mask holding only the "TrophyBlock" layer, so palette raycasts hit nothing else.
    /// </summary>
    private int m_LayerMask;

    /// <summary>
    /// Taken by ShowScreen and by the button and tap callbacks so their state changes run one at a
    /// time.
    /// </summary>
    private object m_UiLock = new object();

    /// <summary>
    /// Set this if touch began inside the color palette
    /// </summary>
    private bool m_GestureHadValidStart;
    /// <summary>
    /// Index of the last accepted material button, restored when a locked material is tapped; -1
    /// until one is accepted.
    /// </summary>
    private int m_LastValidMaterialButton = -1;

    /// <summary>
    /// Speed magnitude during momentum, driven toward zero each frame by CameraMomentumCoroutine.
    /// </summary>
    private float m_CurrentCamSpeed;
    private float m_InitialCamSpeed;

    /// <summary>
    /// a vector that defines the cam speed, used only to store
    /// values of cam speed between the drag and the momentum phase 
    /// </summary>
    private Vector3 m_CameraSpeed = Vector3.zero;
    /// <summary>
    /// Screen-to-world pan factor; with 1, a 100 pixel drag on an 800 pixel tall screen pans 0.125
    /// world units.
    /// </summary>
    public float m_PanSpeed = 1;

    /// <summary>
    /// Must run before ShowScreen: InitStylesPalette copies aCurrentStylesPalette and selects
    /// aSelectedIndex.
    /// </summary>
    public void Setup(
        ReadOnlyCollection<GameObject> aCurrentStylesPalette,
        int aSelectedIndex)
    {
        m_CurrentStylesPalette = aCurrentStylesPalette;
        m_SelectedIndex = aSelectedIndex;
    }

    /// <summary>
    /// Read on each ShowScreen after the palettes exist and before ApplyUnlockedLists, which needs
    /// both collections.
    /// </summary>
    private void InitUnlockedLists()
    {
        m_UnlockedMaterials = BlockMeshesManager.Instance.Materials;
        m_UnlockedBaseColors = ShopManager.Instance.EditorColors;
    }

    /// <summary>
    /// Runs once the style sheets finish layout, because the button renderer bounds used for
    /// placement are only reliable then. Each copy i is moved to the centre of Button_Style{i}'s
    /// bounds, one unit toward the camera.
    /// </summary>
    private void OnDisplayComplete()
    {
        for (int i = 0; i < m_NewStylesPalette.Count; i++)
        {
            var vStyleButton = transform.FindChild("Content/Panel_Styles/Button_Style" + i);
            m_NewStylesPalette[i].transform.localPosition =
                    vStyleButton.renderer.bounds.center + 1 * Vector3.back - vStyleButton.position;
        }

        var vPanelRect = new Rect();
        vPanelRect.height = m_ColorPaletteCamera.rect.height;
        vPanelRect.width = m_TopLevelStyleSheets[0]
            .gameObject.GetComponent<UIScrollList>().viewableArea.x / Screen.width;
        vPanelRect.x = (1.0f - vPanelRect.width) / 2.0f;
    }

    /// <summary>
    /// Polls every frame until every top-level style sheet reports DisplayComplete. With an empty
    /// array the first check passes, and OnDisplayComplete still runs only after one yield.
    /// </summary>
    private System.Collections.IEnumerator WaitForDisplayCompleteCoroutine()
    {
        var vDisplayComplete = false;
        while (!vDisplayComplete)
        {
            vDisplayComplete = true;
            foreach (var ss in m_TopLevelStyleSheets)
            {
                vDisplayComplete = vDisplayComplete && ss.DisplayComplete;
            }
            yield return null;
        }

        OnDisplayComplete();
    }

    /// <summary>
    /// Adds lock overlays. A palette colour is locked when it is not owned. A material is locked
    /// only when it is known and not AllowedInEditor; an unknown material gets no overlay here,
    /// though MaterialButton_OnClick still rejects it.
    /// </summary>
    private void ApplyUnlockedLists()
    {
        foreach (var vItem in m_ColorBlockComponents.Values)
        {
            if (!m_UnlockedBaseColors.Contains(vItem.BaseColor))
            {
                LockBlock(vItem.gameObject);
            }
        }

        foreach (var vItem in m_TextureButtonPanels)
        {
            if (m_UnlockedMaterials.ContainsKey(vItem.m_TextureBlock.BlockMaterial) &&
                !m_UnlockedMaterials[vItem.m_TextureBlock.BlockMaterial].AllowedInEditor)
            {
                LockBlock(vItem.m_TextureBlock.gameObject);
            }
        }
    }

    /// <summary>
    /// Adding a second overlay is prevented by the child-name check. The overlay takes the block's
    /// layer so the same camera renders it.
    /// </summary>
    private void LockBlock(GameObject vColorBlock)
    {
        if (vColorBlock.transform.FindChild("lock_sprite") == null)
        {
            var vLockSprite = Instantiate(m_LockedSpritePrefab) as GameObject;
            vLockSprite.name = "lock_sprite";
            vLockSprite.layer = vColorBlock.layer;

            var vBlockTransform = vColorBlock.transform;
            var vLockSpriteTransform = vLockSprite.transform;
            // set lock sprite in front of block (z = -3)
            vLockSpriteTransform.position = vBlockTransform.position + new Vector3(0, 0, -3);
            vLockSpriteTransform.parent = vColorBlock.transform;
        }
    }

    /// <summary>
    /// Only the overlay is removed; whether an item is owned lives in the managers' collections,
    /// not here.
    /// </summary>
    void UnlockBlock(GameObject vColorBlock)
    {
        Transform vLockSprite = null;
        if ((vLockSprite = vColorBlock.transform.FindChild("lock_sprite")) != null)
        {
            Destroy(vLockSprite.gameObject);
        }
    }

    /// <summary>
    /// Two paths. The fresh path copies each caller style, parents it to its button and checks only
    /// the selected radio button. The restored path reuses the objects RestoreWip already placed
    /// and only selects the slot.
    /// </summary>
    private void InitStylesPalette()
    {
        if (m_PersistedStylesPalette == null)
        {
            // Cleared directly so no earlier block is touched by the setter before the selected
            // copy becomes current.
            m_CurrentBlockStyle = null;
            if (m_NewStylesPalette == null)
            {
                m_NewStylesPalette = new List<GameObject>(m_CurrentStylesPalette.Count);
            }

            foreach (var vStyle in m_CurrentStylesPalette)
            {
                m_NewStylesPalette.Add(Instantiate(vStyle) as GameObject);
            }

            for (int i = 0, vCount = m_NewStylesPalette.Count; i < vCount; i++)
            {
                var vStyle = m_NewStylesPalette[i];

                var vButton = transform.FindChild("Content/Panel_Styles/Button_Style" + i);
                // A copy with no matching button stays in the list but is not placed.
                if (vButton != null)
                {
                    if (i != m_SelectedIndex)
                    {
                        vButton.gameObject.GetComponent<UIRadioBtn>().Value = false;
                    }
                    else
                    {
                        // The setter runs before the radio is checked; it refreshes tints, palette
                        // materials, material previews and the highlight from this copy.
                        CurrentBlockStyle = vStyle;
                        vButton.gameObject.GetComponent<UIRadioBtn>().Value = true;
                    }

                    var vStyleTransform = vStyle.transform;
                    vStyleTransform.parent = vButton;
                    vStyleTransform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
                    vStyleTransform.localRotation = m_DefaultBlockRotation;
                    vStyleTransform.localPosition = Vector3.zero;
                    // place button in front of block
                    vStyleTransform.localPosition = vButton.renderer.bounds.center + 1 * Vector3.back - vButton.position;
                }
            }
        }
        else
        {
            // Taking the persisted list and nulling the field means the next show copies from the
            // caller's palette again.
            m_NewStylesPalette = m_PersistedStylesPalette;
            m_PersistedStylesPalette = null;

            CurrentBlockStyle = m_NewStylesPalette[m_SelectedIndex];
            var vButton = transform.FindChild("Content/Panel_Styles/Button_Style" + m_SelectedIndex);
            vButton.gameObject.GetComponent<UIRadioBtn>().Value = true;
        }
    }

    /// <summary>
    /// Destroys any copies still owned; HideScreen normally empties the list first.
    /// </summary>
    protected override void OnDestroy()
    {
        m_BtnOk = null;
        if (m_NewStylesPalette != null)
        {
            foreach (var vStyle in m_NewStylesPalette)
            {
                Destroy(vStyle);
            }
            m_NewStylesPalette.Clear();
        }
        m_NewStylesPalette = null;

        m_ScrollTextures = null;
        m_RefPanelTexture = null;
        m_IntefaceColor = null;
        
        base.OnDestroy();
    }

    /// <summary>
    /// ContextMenu lets Awake be run from the inspector. The controls stay hidden until a style is
    /// selected, and persisted work is restored before ShowScreen needs it.
    /// </summary>
    [ContextMenu("Update")]
    protected override void Awake()
    {
        base.Awake();
        m_IntefaceColor.SetActiveRecursively(false);

        RestoreWip();
    }

    private void Start()
    {
        // InitUnlockedLists and InitListTexture read this manager's Materials.
        BlockMeshesManager.Instance.Initialize();
    }

    private void OnEnable()
    {
        // OnEnable and OnDisable are paired, so each handler is subscribed at most once while the
        // screen is active.
        EnableGestureRecognizers();
    }

    private void OnDisable()
    {
        DisableGestureRecognizers();
    }

    /// <summary>
    /// Tears down everything ShowScreen built. Objects are unparented before Destroy because
    /// Destroy only takes effect at the end of the frame, and unparenting detaches them at once.
    /// </summary>
    public override void HideScreen()
    {
        m_CurrentBlockStyle = null;

        if (m_TextureButtonPanels != null)
        {
            foreach (var vPanel in m_TextureButtonPanels)
            {
                // Removes the TAP and RELEASE actions added in InitListTexture.
                UIManager.CleanActions(vPanel.m_BtnTexture);

                var vTextureBlock = vPanel.transform.FindChild("Button_TextureBloxx/EditorBlock").gameObject;
                vTextureBlock.transform.parent = null;
                Destroy(vTextureBlock);
            }
            m_TextureButtonPanels.Clear();
            m_TextureButtonPanels = null;
        }

        m_ScrollTextures.ClearList(true);

        m_CurrentStylesPalette = null;

        if (m_NewStylesPalette != null)
        {
            foreach (var vStyle in m_NewStylesPalette)
            {
                vStyle.transform.parent = null;
                Destroy(vStyle);
            }
            m_NewStylesPalette.Clear();
            m_NewStylesPalette = null;
        }

        // The dictionary holds the same objects as m_ColorBlocks, which destroys them below.
        if (m_ColorBlockComponents != null)
        {
            m_ColorBlockComponents.Clear();
            m_ColorBlockComponents = null;
        }

        if (m_ColorBlocks != null)
        {
            foreach (var vBlock in m_ColorBlocks)
            {
                vBlock.transform.parent = null;
                Destroy(vBlock);
            }
            m_ColorBlocks.Clear();
            m_ColorBlocks = null;
        }

        if (m_ShadesAndTintsBlocks != null)
        {
            foreach (var vBlock in m_ShadesAndTintsBlocks)
            {
                vBlock.transform.parent = null;
                Destroy(vBlock.gameObject);
            }
            m_ShadesAndTintsBlocks.Clear();
            m_ShadesAndTintsBlocks = null;
        }

        // Both lists are appended to by InitListTexture and InitShadesAndTints, so they must be
        // emptied before the next show.
        m_TexturesRadioGroup.Clear();
        m_ShadesAndTintsRadioGroup.Clear();

        base.HideScreen();
    }

    public override void ShowScreen()
    {
        base.ShowScreen();

        // Order matters: colours, materials and tints must exist before InitStylesPalette. Setting
        // CurrentBlockStyle there writes into them, selects tint and material buttons by index and
        // places the highlight using m_ColorBlockComponents.
        lock (m_UiLock)
        {
            InitListColor();
            InitListTexture();
            InitShadesAndTints();
            InitStylesPalette();
            InitUnlockedLists();
            ApplyUnlockedLists();

            StartCoroutine(WaitForDisplayCompleteCoroutine());
        }
    }

    #region Color palette

    /// <summary>
    /// Creates one block per base colour under m_ColorPaletteOrigin, laid out according to
    /// COLOR_SPACE_SHAPE. It then sets m_ColorCamLimits so the camera view can reach one block
    /// spacing past the outermost blocks and no further.
    /// </summary>
    void InitListColor()
    {
        var vBaseColors = BloxxColorSpace.GetBaseColors();

        if (m_ColorBlockComponents == null)
        {
            m_ColorBlockComponents = new Dictionary<Color, EditorBlock>();
        }

        if (m_ColorBlocks == null)
        {
            m_ColorBlocks = new List<GameObject>();
        }

        float vBlockDistance = 1.0f;
        int vNumBlocksPerRow = 0;
        int vNumBlocksPerColumn = 0;

        // Viewport corners converted to world space give the visible width and height, used to
        // shrink the limits by half a view on each side.
        Vector3 vWorldBottomLeft = m_ColorPaletteCamera.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 vWorldTopRight = m_ColorPaletteCamera.ViewportToWorldPoint(new Vector3(1, 1, 0));
        float vWorldCameraWidth = vWorldTopRight.x - vWorldBottomLeft.x;
        float vWorldCameraHeight = vWorldTopRight.y - vWorldBottomLeft.y;

        switch (BloxxColorSpace.COLOR_SPACE_SHAPE)
        {
            case ColorSpaceShape.Orthogonal:
            {
                vBlockDistance = 2.8f;
                // Each row below the first holds NB_BASE_SATURATIONS * NB_BASE_LIGHTNESSES
                // colours, and the column count is the top row plus one row per hue.
                vNumBlocksPerRow = BloxxColorSpace.NB_BASE_SATURATIONS * BloxxColorSpace.NB_BASE_LIGHTNESSES;
                vNumBlocksPerColumn = BloxxColorSpace.NB_BASE_HUES + 1;
                
                // The first NB_BASE_LIGHTNESSES colours form the top row at y = 0.
                for (int i = 0; i < BloxxColorSpace.NB_BASE_LIGHTNESSES; i++)
                {
                    var vNewBlockGo = Instantiate(m_BlockColorBasePrefab) as GameObject;
                    m_ColorBlocks.Add(vNewBlockGo);
                    EditorBlock vEditorBlock = vNewBlockGo.GetComponent<EditorBlock>();
                    vEditorBlock.Usage = TBlockUsage.PlacedOnCanvas;
                    vEditorBlock.BlockDisplayColor = TBlockColor.BaseColor;
                    vEditorBlock.BaseColor = vBaseColors[i];
                    m_ColorBlockComponents.Add(vEditorBlock.BaseColor, vEditorBlock);
                    var vNewBlockTransform = vNewBlockGo.transform;
                    vNewBlockTransform.parent = m_ColorPaletteOrigin;
                    vNewBlockTransform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
                    vNewBlockTransform.localRotation = m_DefaultBlockRotation;
                    vNewBlockTransform.localPosition = new Vector3(i * vBlockDistance, 0, 0);
                }

                for (int i = BloxxColorSpace.NB_BASE_LIGHTNESSES; i < vBaseColors.Length; i++)
                {
                    var vNewBlockGo = Instantiate(m_BlockColorBasePrefab) as GameObject;
                    m_ColorBlocks.Add(vNewBlockGo);
                    var vEditorBlock = vNewBlockGo.GetComponent<EditorBlock>();
                    vEditorBlock.Usage = TBlockUsage.PlacedOnCanvas;
                    vEditorBlock.BlockDisplayColor = TBlockColor.BaseColor;
                    vEditorBlock.BaseColor = vBaseColors[i];
                    m_ColorBlockComponents.Add(vEditorBlock.BaseColor, vEditorBlock);
                    var vNewBlockTransform = vNewBlockGo.transform;
                    vNewBlockTransform.parent = m_ColorPaletteOrigin;
                    vNewBlockTransform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
                    vNewBlockTransform.localRotation = m_DefaultBlockRotation;
                    // With 4 lightnesses and 3 saturations, a row holds 12; colour 17 gives k =
                    // 13, column 1, row 2, so it lands at (2.8, -5.6).
                    int vCols = (i - BloxxColorSpace.NB_BASE_LIGHTNESSES) % vNumBlocksPerRow;
                    int vRows = (i - BloxxColorSpace.NB_BASE_LIGHTNESSES) / vNumBlocksPerRow + 1;
                    vNewBlockTransform.localPosition = new Vector3(vCols * vBlockDistance, -vRows * vBlockDistance, 0);
                }

                // With spacing 2.8, 12 per row and a view 10 wide: xMin = origin + 2.2 and width
                // 26.4, so xMax = origin + 28.6. The view then spans from one spacing left of
                // column 0 to one spacing right of the last column at 30.8.
                m_ColorCamLimits.x = m_ColorPaletteOrigin.position.x
                        + (vWorldCameraWidth / 2.0f) - vBlockDistance;
                m_ColorCamLimits.y = m_ColorPaletteOrigin.position.y
                        - (vNumBlocksPerColumn - 1) * vBlockDistance + (vWorldCameraHeight / 2.0f) - vBlockDistance;
                m_ColorCamLimits.width = (vNumBlocksPerRow - 1) * vBlockDistance
                        - vWorldCameraWidth + 2.0f * vBlockDistance;
                m_ColorCamLimits.height = (vNumBlocksPerColumn - 1) * vBlockDistance
                        - vWorldCameraHeight + 2.0f * vBlockDistance;
                break;
            }
            case ColorSpaceShape.DoubleHexagonalPyramid:
            {
                // Positions come from the colour space and are scaled by the spacing; vIndex walks
                // them in step with the colours, so there must be at least as many positions as
                // colours.
                vBlockDistance = 3.2f;
                var vWorldMin = new Vector2(float.MaxValue, float.MaxValue);
                var vWorldMax = new Vector2(float.MinValue, float.MinValue);

                var vIndex = 0;
                var vPositions = BloxxColorSpace.GetBaseColorsPositions();
                foreach (var vItem in vBaseColors)
                {
                    var vNewBlockGo = Instantiate(m_BlockColorBasePrefab) as GameObject;
                    m_ColorBlocks.Add(vNewBlockGo);
                    var vEditorBlock = vNewBlockGo.GetComponent<EditorBlock>();
                    vEditorBlock.Usage = TBlockUsage.PlacedOnCanvas;
                    vEditorBlock.BlockDisplayColor = TBlockColor.BaseColor;
                    vEditorBlock.BaseColor = vItem;
                    m_ColorBlockComponents.Add(vEditorBlock.BaseColor, vEditorBlock);
                    var vNewBlockTransform = vNewBlockGo.transform;
                    vNewBlockTransform.parent = m_ColorPaletteOrigin;
                    vNewBlockTransform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
                    vNewBlockTransform.localRotation = m_DefaultBlockRotation;
                    var vPosition = vPositions[vIndex] * vBlockDistance;
                    vNewBlockTransform.localPosition = vPosition;

                    // find palette block position boundaries
                    vWorldMin.x = vPosition.x < vWorldMin.x ? vPosition.x : vWorldMin.x;
                    vWorldMin.y = vPosition.y < vWorldMin.y ? vPosition.y : vWorldMin.y;
                    vWorldMax.x = vPosition.x > vWorldMax.x ? vPosition.x : vWorldMax.x;
                    vWorldMax.y = vPosition.y > vWorldMax.y ? vPosition.y : vWorldMax.y;
                    vIndex++;
                }

                // Same one-spacing margin as the orthogonal case, but measured from the tracked
                // minimum and maximum block positions.
                m_ColorCamLimits.x = m_ColorPaletteOrigin.position.x 
                        - vBlockDistance + vWorldMin.x + (vWorldCameraWidth / 2.0f);
                m_ColorCamLimits.y = m_ColorPaletteOrigin.position.y 
                        - vBlockDistance + vWorldMin.y + (vWorldCameraHeight / 2.0f);
                m_ColorCamLimits.width = vWorldMax.x - vWorldMin.x 
                        - vWorldCameraWidth + 2.0f * vBlockDistance;
                m_ColorCamLimits.height = vWorldMax.y - vWorldMin.y 
                        - vWorldCameraHeight + 2.0f * vBlockDistance;
                break;
            }
        }
    }

    private Color? CurrentBaseColor
    {
        get
        {
            return CurrentBlockStyle.GetComponent<EditorBlock>().BaseColor;
        }
        set
        {
            // Shows the highlight only when the colour is a palette key. A tint picked with the
            // tint buttons and then reselected has no palette block, so the highlight is hidden.
            if (value != null)
            {
                if (m_SelectedColorBack == null)
                {
                    // Takes the layer of the first palette block so the palette camera renders it;
                    // this needs at least one palette block.
                    m_SelectedColorBack = Instantiate(m_SelectedColorPrefab) as GameObject;
                    using (var vEnumerator = m_ColorBlockComponents.GetEnumerator())
                    {
                        vEnumerator.MoveNext();
                        m_SelectedColorBack.layer = vEnumerator.Current.Value.gameObject.layer;
                    }
                    m_SelectedColorBack.transform.parent = this.gameObject.transform;
                }
                EditorBlock vButton;
                m_SelectedColorBack.SetActiveRecursively(m_ColorBlockComponents.TryGetValue(value ?? Color.clear, out vButton));
                if (value != null)
                {
                    if (vButton != null)
                    {
                        // 2 units along +z puts it behind the block, the side opposite the lock
                        // overlay.
                        m_SelectedColorBack.transform.position = 
                                vButton.transform.position + new Vector3(0, 0, 2);
                    }
                }
            }
            else if (m_SelectedColorBack != null)
            {
                m_SelectedColorBack.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Walks Button_Tint0, Button_Tint1 and so on, stopping at the first missing button or after
    /// five. Each button gets a preview block; SetShadesAndTints gives them colours later.
    /// </summary>
    private void InitShadesAndTints()
    {
        if (m_ShadesAndTintsBlocks == null)
        {
            m_ShadesAndTintsBlocks = new List<EditorBlock>(5);
        }

        int i = 0;
        Transform vButton;
        while ((vButton = transform.FindChild("Content/Interface/Panel_Tints/Button_Tint" + i)) != null
                && i < 5)
        {
            var vShade = Instantiate(m_BlockColorBasePrefab) as GameObject;
            m_ShadesAndTintsBlocks.Add(vShade.GetComponent<EditorBlock>());
            m_ShadesAndTintsRadioGroup.Add(vButton.gameObject.GetComponent<UIRadioBtn>());

            var vShadeTransform = vShade.transform;
            vShadeTransform.parent = vButton;
            vShadeTransform.localPosition = vButton.renderer.bounds.center + 1 * Vector3.back - vButton.position;
            vShadeTransform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
            vShadeTransform.localRotation = m_DefaultBlockRotation;

            i++;
        }
    }

    private int GetShadeAndTintIndex(Color aBase, Color aTint)
    {
        // Rounds the lightness difference to whole steps and offsets it by 2 so the base sits in
        // the middle slot. Two steps lighter gives 4, three gives 5 and so -1. With equal colours,
        // as in the CurrentBlockStyle setter, the result is 2.
        int vIndex = Mathf.RoundToInt((aTint.getL() - aBase.getL()) / BloxxColorSpace.SubLightnessStep) + 2;
        if (vIndex < 0 || vIndex > 4)
        {
            return -1;
        }

        return vIndex;
    }

    private int CurrentShadeAndTintIndex
    {
        get
        {
            // -1 when no tint button is checked.
            return m_ShadesAndTintsRadioGroup.FindIndex(rb => rb.Value);
        }
        set
        {
            m_ShadesAndTintsRadioGroup[value].Value = true;
        }
    }

    /// <summary>
    /// Slot k gets the base lightness plus (k - selected) steps. With a step of 0.1 and lightness
    /// 0.5 the slots are 0.3 to 0.7. Pure black uses selected 0 and grayscale steps, so its slots
    /// only get lighter; pure white uses selected 4, so its slots only get darker. The tests use
    /// exact equality.
    /// </summary>
    private void SetShadesAndTints(Color aBaseColor)
    {
        int vSelectedIndex = 2;
        var vDirection = 1;
        var vLightnessStep = BloxxColorSpace.SubLightnessStep;

        float vBaseColorLightness = aBaseColor.getL();
        if (vBaseColorLightness == 0)
        {
            vSelectedIndex = 0;
            vLightnessStep = BloxxColorSpace.SubGrayscaleLightnessStep;
        }
        else if (vBaseColorLightness == 1)
        {
            vSelectedIndex = 4;
            vLightnessStep = BloxxColorSpace.SubGrayscaleLightnessStep;
        }

        int vShadeIndex = 0;
        foreach (var vItem in m_ShadesAndTintsBlocks)
        {
            Color vShade = aBaseColor;
            vShade.setL(vShade.getL() + vDirection * (vShadeIndex - vSelectedIndex) * vLightnessStep);
            vItem.BaseColor = vShade;

            ++vShadeIndex;
        }
    }

    /// <summary>
    /// Adds one scroll panel per known material, in the dictionary's enumeration order. Each button
    /// gets TAP and RELEASE actions with the material name as argument, and GetTextureIndex matches
    /// that name against the argument of the button's first action.
    /// </summary>
    private void InitListTexture()
    {
        if (m_TextureButtonPanels == null)
        {
            m_TextureButtonPanels = new List<ButtonTexturePanel>();
        }

        foreach (var vItem in BlockMeshesManager.Instance.Materials)
        {
            var vPanelGo = Instantiate(m_RefPanelTexture) as GameObject;
            m_ScrollTextures.AddItem(vPanelGo);

            var vPanel = vPanelGo.GetComponent<ButtonTexturePanel>();
            m_TextureButtonPanels.Add(vPanel);
            m_TexturesRadioGroup.Add(vPanel.m_BtnTexture);

            var vButtonSs = vPanel.m_BtnTexture.GetComponent<StyleSheet>();
            vButtonSs.SetCameraRecursively(mCamera);

            // -------------------------------------------------
            // PIXEL HUNT
            // -------------------------------------------------
            var vButtonTr = vPanel.m_BtnTexture;
            UIManager.AddAction<ColorBloxxScreen>(
                vButtonTr,
                base.gameObject,
                "MaterialButton_OnClick",
                POINTER_INFO.INPUT_EVENT.TAP,
                vItem.Key
            );

            UIManager.AddAction<ColorBloxxScreen>(
                vButtonTr,
                base.gameObject,
                "MaterialButton_OnClick",
                POINTER_INFO.INPUT_EVENT.RELEASE,
                vItem.Key
            );
            // -------------------------------------------------

            vPanel.SetInfos(new Color32(255, 255, 255, 255), vItem.Key);
        }

        // Starts the list at the first material.
        m_ScrollTextures.ScrollToItem(0, 0);
    }

    private int GetTextureIndex(string aTexName)
    {
        // Linear search; -1 when no button carries the name.
        return m_TexturesRadioGroup.FindIndex(
            rb => rb.GetActionInfo()[0].sArgument == aTexName);
    }

    private int CurrentTextureIndex
    {
        get
        {
            return m_TexturesRadioGroup.FindIndex(rb => rb.Value);
        }
        set
        {
            m_TexturesRadioGroup[value].Value = true;
            // Recording the index here lets a later rejected material tap return to this button.
            m_LastValidMaterialButton = value;
        }
    }

    private void SetColorForAllTextures(Color aColor)
    {
        // Previews every material in the current colour.
        foreach (var vItem in m_TextureButtonPanels)
        {
            vItem.SetInfos(aColor, null);
        }
    }

    private void SetMaterialForAllShadesAndTints(string aMaterial)
    {
        foreach (var vItem in m_ShadesAndTintsBlocks)
        {
            vItem.BlockMaterial = aMaterial;
        }
    }

    private void SetMaterialForAllColors(string aMaterial)
    {
        foreach (var vItem in m_ColorBlockComponents.Values)
        {
            vItem.BlockMaterial = aMaterial;
        }
    }

    // *********************************************
    // ******Les callbacks de composants  **********
    // *********************************************
    /// <summary>
    /// Quand on appuie sur le bouton OK
    /// </summary>
    public void OkButton_OnClick()
    {
        // ModifyStylesPalette gets a read-only wrapper around m_NewStylesPalette, made by
        // AsReadOnly without copying the list.
        lock (m_UiLock)
        {
            ApplicationManager.Instance.LoadPreviousScreen();
            m_LevelEditorScreen.ModifyStylesPalette(m_NewStylesPalette.AsReadOnly());
            FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.LvlEdOk);
        }
    }

    private GameObject CurrentBlockStyle
    {
        get
        {
            return m_CurrentBlockStyle;
        }
        // The old block loses Bigger and the new one gains it. Then every preview takes the new
        // block's material and colour, the controls are shown, and tint and material buttons are
        // checked only when a matching index exists. Null hides the controls.
        set
        {
            if (m_CurrentBlockStyle != null)
            {
                m_CurrentBlockStyle.GetComponent<EditorBlock>().Bigger = false;
            }
            m_CurrentBlockStyle = value;

            if (value != null)
            {
                var vEditorBlock = value.GetComponent<EditorBlock>();
                vEditorBlock.Bigger = true;
                SetMaterialForAllShadesAndTints(vEditorBlock.BlockMaterial);
                SetShadesAndTints(vEditorBlock.BaseColor);
                SetMaterialForAllColors(vEditorBlock.BlockMaterial);
                SetColorForAllTextures(vEditorBlock.BaseColor);
                if (!m_IntefaceColor.active)
                {
                    m_IntefaceColor.SetActiveRecursively(true);
                }

                int vShadeIndex = GetShadeAndTintIndex(vEditorBlock.BaseColor, vEditorBlock.BaseColor);
                int vTextureIndex = GetTextureIndex(vEditorBlock.BlockMaterial);
                if (vShadeIndex != -1)
                {
                    CurrentShadeAndTintIndex = vShadeIndex;
                }
                if (vTextureIndex != -1)
                {
                    CurrentTextureIndex = vTextureIndex;
                }
                CurrentBaseColor = vEditorBlock.BaseColor;
            }
            else if (m_IntefaceColor.active)
            {
                m_IntefaceColor.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// The argument is the style slot index, so "3" selects m_NewStylesPalette[3]. Text that is not
    /// a number is logged as a FormatException, and an index outside the list is logged as an
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void StylesRadioGroup_OnClick(string i_sArg)
    {
        lock (m_UiLock)
        {
            try
            {
                int vIndex = Convert.ToInt32(i_sArg);

                CurrentBlockStyle = m_NewStylesPalette[vIndex];
                FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.LvlEdClic);
            }
            catch (FormatException vException)
            {
                Debug.LogError("This radio button's SArgument can't be converted to an int.\n" 
                        + vException.Message);
            }
            catch (ArgumentOutOfRangeException vException)
            {
                Debug.LogError("All radio buttons in this group must have a unique SArgument "
                        + "that can be converted to an int that is part of a consecutive sequence starting from 0.\n"
                        + vException.Message);
            }
        }
    }

    /// <summary>
    /// Copies the chosen tint into the current style and recolours the material previews. The tint
    /// row is not rebuilt, so it stays centred on the palette colour, and the highlight does not
    /// move. With no style selected nothing happens.
    /// </summary>
    public void TintButtons_OnClick(string i_sArg)
    {
        lock (m_UiLock)
        {
            try
            {
                if (CurrentBlockStyle != null)
                {
                    int vIndex = Convert.ToInt32(i_sArg);
                    var vCurrentEditorBlock = CurrentBlockStyle.GetComponent<EditorBlock>();
                    var vNewEditorBlock = m_ShadesAndTintsBlocks[vIndex];
                    vCurrentEditorBlock.BaseColor = vNewEditorBlock.BaseColor;
                    SetColorForAllTextures(vNewEditorBlock.BaseColor);

                    FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.LvlEdClic);
                }
            }
            catch (FormatException exception)
            {
                Debug.LogError("This button's SArgument can't be converted to an int.\n" + exception.Message);
            }
            catch (ArgumentOutOfRangeException exception)
            {
                Debug.LogError("All buttons in this group must have a unique SArgument "
                        + "that can be converted to an int that is part of a consecutive sequence starting from 0.\n"
                        + exception.Message);
            }
        }
    }

    /// <summary>
    /// Callback sur le bouton de textures
    /// </summary>
    /// <param name="i_sArg">
    /// Le string correspondant à l'argument du bouton, dans le cas présent,
    /// le texture à appliquer au bloc
    /// </param>
    public void MaterialButton_OnClick(string i_sArg)
    {
        // Runs twice per press, once for TAP and once for RELEASE. An unlocked material is applied
        // to the style and all previews. A locked one puts back the last accepted button, or
        // unchecks the tapped one if none was ever accepted, and then offers a purchase.
        lock (m_UiLock)
        {
            if (m_UnlockedMaterials.ContainsKey(i_sArg)
                && m_UnlockedMaterials[i_sArg].AllowedInEditor)
            {
                if (CurrentBlockStyle != null)
                {
                    EditorBlock vCurrentEditorBlock = CurrentBlockStyle.GetComponent<EditorBlock>();
                    vCurrentEditorBlock.BlockMaterial = i_sArg;
                }

                SetMaterialForAllColors(i_sArg);
                SetMaterialForAllShadesAndTints(i_sArg);

                m_LastValidMaterialButton = GetTextureIndex(i_sArg);
                FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.LvlEdClic);
            }
            else
            {
                if (m_LastValidMaterialButton != -1)
                {
                    m_TexturesRadioGroup[m_LastValidMaterialButton].Value = true;
                }
                else
                {
                    m_TexturesRadioGroup[GetTextureIndex(i_sArg)].Value = false;
                }
                SuggestMaterialPurchase(i_sArg);
            }
        }
    }

    void SuggestColorPurchase(Color aColor)
    {
        // A fixed price for every colour: with enough coins the buy popup opens, otherwise the
        // premium shop popup.
        if (ShopManager.Instance.HasCoinsFor(ShopManager.EDITOR_COLOR_PRICE)) ShowBuyColorPopup(aColor, ShopManager.EDITOR_COLOR_PRICE);
        else ShowGoToPremiumShopPopup(ShopManager.EDITOR_COLOR_PRICE);
    }

    void SuggestMaterialPurchase(string aMaterialName)
    {
        // Tap and release both land here; the popup of the first disables the controls, so it is the only one.
        if (!m_TapRecognizer.enabled) return;
        // Each material has its own price, and its name serves as both material and display name
        // in the popup.
        uint vCost = ShopManager.EDITOR_MATERIAL_PRICES[aMaterialName];
        if (ShopManager.Instance.HasCoinsFor(vCost)) ShowBuyMaterialPopup(aMaterialName, aMaterialName, vCost);
        else ShowGoToPremiumShopPopup(vCost);
    }

    private void ShowBuyColorPopup(Color aColor, uint aCost)
    {
        var vMessageStruct = new PopupManager.MessageEditorBuy();
        vMessageStruct.s_Message = string.Format(Language.Get("510001"), aCost);
        vMessageStruct.s_Title = Language.Get("510005");
        vMessageStruct.m_Color = aColor;
        vMessageStruct.m_Material = "materials_plastic_t";
        vMessageStruct.s_CallBackYes = Callback_Yes_ShowBuyColorPopup;
        vMessageStruct.s_CallBackNo = Callback_No_ShowBuyColorPopup;

        // Stored before the popup opens because the Yes callback and the purchase result read
        // them.
        m_ColorToBeBought = aColor;
        m_CoinsSpent = aCost;

        DisableColorZoneControls();
        PopupManager.AskConfirmationEditorBuy(vMessageStruct);
    }

    private void Callback_Yes_ShowBuyColorPopup()
    {
        // Controls stay off until Callback_BuyColor reports the result.
        ShopManager.Instance.BuyEditorColor(m_ColorToBeBought, m_CoinsSpent, Callback_BuyColor);
    }

    private void Callback_No_ShowBuyColorPopup()
    {
        EnableColorZoneControls();
    }

    /// <summary>
    /// Callback appelé lorsque le paiement de la couleur a été traité par le backend
    /// </summary>
    private void Callback_BuyColor(int aReturnCode, object aData)
    {
        // Controls come back first. Code 1 deducts the coins locally and removes the lock overlay;
        // any other code opens an error popup, which turns the controls off again until it is
        // dismissed.
        EnableColorZoneControls();
		if (aReturnCode == 1)
        {
            CurrentUserManager.Instance.SpendCoins(m_CoinsSpent);
            UnlockBlock(m_ColorBlockComponents[m_ColorToBeBought].gameObject);
        }
        else
        {
            ShowErrorPopup(Language.Get("630004"));
        }
    }

    private void ShowErrorPopup(string aErrorMsg)
    {
        // A message with an empty confirm label; dismissing it turns the palette controls back on.
        var vMessageStruct = new PopupManager.MessageDisplay();
        vMessageStruct.m_Description = aErrorMsg;
        vMessageStruct.m_TextBtnConfirm = string.Empty;
        vMessageStruct.m_CallbackEnd = Callback_ShowErrorPopup;
        DisableColorZoneControls();
        PopupManager.ShowPopupMessage(vMessageStruct);
    }

    private void Callback_ShowErrorPopup()
    {
        EnableColorZoneControls();
    }

    private void ShowBuyMaterialPopup(string aMaterialName, string aItemName, uint aCost)
    {
        var vMessageStruct = new PopupManager.MessageEditorBuy();
        vMessageStruct.s_Message = string.Format(Language.Get("520001"), aItemName, aCost);
        vMessageStruct.s_Title = Language.Get("520004");
        vMessageStruct.m_Material = aMaterialName;
        // The material is previewed in a neutral grey.
        vMessageStruct.m_Color = new Color32(204, 204, 204, 255);
        vMessageStruct.s_CallBackYes = Callback_Yes_ShowBuyMaterialPopup;
        vMessageStruct.s_CallBackNo = Callback_No_ShowBuyMaterialPopup;

        m_MaterialToBeBought = aMaterialName;
        m_CoinsSpent = aCost;

        DisableColorZoneControls();
        PopupManager.AskConfirmationEditorBuy(vMessageStruct);
    }

    private void Callback_Yes_ShowBuyMaterialPopup()
    {
        ShopManager.Instance.BuyEditorMaterial(m_MaterialToBeBought, m_CoinsSpent, Callback_BuyMaterial);
    }

    private void Callback_No_ShowBuyMaterialPopup()
    {
        EnableColorZoneControls();
    }

    /// <summary>
    /// Callback appelé lorsque le paiement du matériel a été traité par le backend
    /// </summary>
    private void Callback_BuyMaterial(int aReturnCode, object aData)
    {
        // On code 1 the material is also registered with BlockMeshesManager. Its overlay is
        // removed from the panel whose preview block shows that material, if one is found.
        EnableColorZoneControls();
		if (aReturnCode == 1)
		{
            CurrentUserManager.Instance.SpendCoins(m_CoinsSpent);
            BlockMeshesManager.Instance.AddMaterial(m_MaterialToBeBought);

            var vPanel = m_TextureButtonPanels.Find(
                    btp => btp.m_TextureBlock.BlockMaterial == m_MaterialToBeBought);
            if (vPanel != null)
            {
                UnlockBlock(vPanel.m_TextureBlock.gameObject);
            }
		}
        else
        {
            ShowErrorPopup(Language.Get("630005"));
        }
    }

    private void ShowGoToPremiumShopPopup(uint aCost)
    {
        var vStructMessage = new PopupManager.MessageConfirm();
        vStructMessage.s_Message = Language.Get("200002");
        vStructMessage.s_Title = Language.Get("200001");
        vStructMessage.s_TextBtnNo = string.Empty;
        vStructMessage.s_TextBtnYes = string.Empty;
        // Listener names for the two answers; the cost is not shown in this popup.
        vStructMessage.s_MessageListenerConfirmNo = "No";
        vStructMessage.s_MessageListenerConfirmYes = "Yes";
        vStructMessage.s_CallBackYes = Callback_Yes_ShowGoToPremiumShopPopup;
        vStructMessage.s_CallBackNo = Callback_No_ShowGoToPremiumShopPopup;

        DisableColorZoneControls();
        PopupManager.AskConfirmation(vStructMessage);
    }

    private void Callback_Yes_ShowGoToPremiumShopPopup()
    {
        // Quits the editor scene and persists the edited styles, so the next Awake can restore
        // them through RestoreWip.
        m_LevelEditorScreen.DoQuittingTheScene();
        PersistWip();
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.PremiumShopScreen);
        EnableColorZoneControls();
    }

    private void Callback_No_ShowGoToPremiumShopPopup()
    {
        EnableColorZoneControls();
    }

    #region input processing

    void EnableGestureRecognizers()
    {
        // The mask is rebuilt on each enable from the layer name.
        m_LayerMask = 1 << LayerMask.NameToLayer("TrophyBlock");
        m_TapRecognizer.OnTap += OnTapColorPaletteZone; 
        m_OneFingerDragRecognizer.OnDragBegin += OnDragBeginColorPaletteZone;
        m_OneFingerDragRecognizer.OnDragMove += OnDragMoveColorPaletteZone;
        m_OneFingerDragRecognizer.OnDragEnd += OnDragEndColorPaletteZone;

        EnableColorZoneControls();
    }

    void DisableGestureRecognizers()
    {
        // Input is turned off before the handlers are removed.
        DisableColorZoneControls();
        m_TapRecognizer.OnTap -= OnTapColorPaletteZone;
        m_OneFingerDragRecognizer.OnDragBegin -= OnDragBeginColorPaletteZone;
        m_OneFingerDragRecognizer.OnDragMove -= OnDragMoveColorPaletteZone;
        m_OneFingerDragRecognizer.OnDragEnd -= OnDragEndColorPaletteZone;
    }

    private void EnableColorZoneControls()
    {
        // Both recognizers are switched together, keyed on the tap recognizer.
        // SuggestMaterialPurchase treats its disabled state as meaning a popup is open.
        if (!m_TapRecognizer.enabled)
        {
            m_TapRecognizer.enabled = true;
            m_OneFingerDragRecognizer.enabled = true;
        }
    }

    private void DisableColorZoneControls()
    {
        // The exception Unity throws for destroyed objects is ignored, so disabling still succeeds
        // while the recognizers are being torn down.
        try
        {
            if (m_TapRecognizer.enabled)
            {
                m_TapRecognizer.enabled = false;
                m_OneFingerDragRecognizer.enabled = false;
            }
        }
        catch (MissingReferenceException) {}
    }

    /// <summary>
    /// is called when a tap on the color palette zone occurs
    /// </summary>
    public void OnTapColorPaletteZone(TapGestureRecognizer i_Source)
    {
        // Only taps inside the palette camera's rectangle count. A ray from that camera must hit a
        // block with an EditorBlock while a style is selected. Owned colours are applied; others
        // lead to a purchase offer.
        lock (m_UiLock)
        {
        if (InColorPaletteZone(i_Source.Position))
        {
            var vScreenPoint = new Vector3(i_Source.Position.x, i_Source.Position.y, 0);
            Ray vRay = m_ColorPaletteCamera.ScreenPointToRay(vScreenPoint);
            RaycastHit vHit;
            if (Physics.Raycast(vRay, out vHit, float.PositiveInfinity, m_LayerMask))
            {
                var vEditorBlock = vHit.transform.gameObject.GetComponent<EditorBlock>();
                if (vEditorBlock != null && CurrentBlockStyle != null)
                {
                    Color vBaseColor = vEditorBlock.BaseColor;
                    if (m_UnlockedBaseColors.Contains(vBaseColor))
                    {
                        var vEditorBlockComponent = CurrentBlockStyle.GetComponent<EditorBlock>();
                        vEditorBlockComponent.BaseColor = vBaseColor;
                        // The highlight is moved to the tapped colour, and the tint slot that holds
                        // that exact colour is selected: the middle one, the first for pure black, the
                        // last for pure white (as SetShadesAndTints places them).
                        vEditorBlockComponent.BaseColor = vBaseColor;
                        SetShadesAndTints(vBaseColor);
                        SetColorForAllTextures(vBaseColor);
                        CurrentShadeAndTintIndex = vBaseColor.getL() == 0 ? 0 : (vBaseColor.getL() == 1 ? 4 : 2); //BUG FIX #2655
                        CurrentBaseColor = vBaseColor;
                        FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.LvlEdClic);
                    }
                    else
                    {
                        SuggestColorPurchase(vBaseColor);
                    }
                }
            }
		}
        }
    }

    /// <summary>
    /// is called once when a drag is begun
    /// </summary>
    public void OnDragBeginColorPaletteZone(DragGestureRecognizer i_Source)
    {
        // Only drags that begin inside the palette pan it, and such drags start from zero speed.
        m_GestureHadValidStart = InColorPaletteZone(i_Source.StartPosition);

        if (m_GestureHadValidStart)
        {
            m_CameraSpeed = Vector3.zero;
        }
    }

    /// <summary>
    /// is called once each frame while the drag is moving
    /// </summary>
    public void OnDragMoveColorPaletteZone(DragGestureRecognizer i_Source)
    {
        // The camera moves at once. The speed is smoothed: a 0.2 unit move in 0.02 s is 10
        // units/s, giving 5 after one frame from rest and 7.5 after the next. The clamped delta is
        // used, so hitting a limit lowers the speed.
        if (m_GestureHadValidStart)
        {
            Vector3 vDelta = PanXY(i_Source.MoveDelta);
            m_CameraSpeed = 0.5f * vDelta / Time.deltaTime + 0.5f * m_CameraSpeed;
        }
    }

    /// <summary>
    ///  is called once when a drag ends
    /// </summary>
    /// <param name="i_Source"></param>
    public void OnDragEndColorPaletteZone(DragGestureRecognizer i_Source)
    {
        // The speed's magnitude seeds the momentum, and the flag is reset so stray moves after the
        // drag do nothing.
        if (m_GestureHadValidStart)
        {
            m_InitialCamSpeed = m_CameraSpeed.magnitude;
            m_CurrentCamSpeed = m_InitialCamSpeed;
            StartCoroutine(CameraMomentumCoroutine(null));
        }
        m_GestureHadValidStart = false;
    }

    /// <summary>
    /// Mathf.SmoothDamp is used only for its ref velocity output. Each frame it updates
    /// m_CurrentCamSpeed as the velocity of a damped move from m_InitialCamSpeed toward 0, and the
    /// returned position is discarded. The loop ends once the speed is no longer positive.
    /// </summary>
    private System.Collections.IEnumerator CameraMomentumCoroutine(Callback aOnCamStop)
    {
        while (m_CurrentCamSpeed > 0)
        {
            Mathf.SmoothDamp(m_InitialCamSpeed, 0, ref m_CurrentCamSpeed, 2/*2 == Duration*/, float.PositiveInfinity, Time.deltaTime);

            // Keeps the drag's direction and swaps in the damped magnitude; a zero vector
            // normalizes to zero, so the camera then stays put.
            m_CameraSpeed = m_CameraSpeed.normalized * m_CurrentCamSpeed; //tried to use Vector3.SmoothDamp, but does not work
            var vCamTrn = m_ColorPaletteCamera.transform;
            var vPos = vCamTrn.position;
            vPos += m_CameraSpeed * Time.deltaTime;
            vPos.x = Mathf.Clamp(vPos.x, m_ColorCamLimits.xMin, m_ColorCamLimits.xMax);
            vPos.y = Mathf.Clamp(vPos.y, m_ColorCamLimits.yMin, m_ColorCamLimits.yMax);
            vCamTrn.position = vPos;

            yield return null;
        }

        // The callback is optional; the drag end passes null.
        if (aOnCamStop != null)
        {
            aOnCamStop();
        }
    }

    /// <summary>
    /// returns the pan delta as a function of the scroll speed, 
    /// screen resolution and delta distance (screen delta)
    /// </summary>
    Vector2 GetPanDeltaFromScreenDelta(Vector2 i_Delta)
    {
        // Both axes are divided by Screen.height, so a pixel pans the same distance horizontally
        // and vertically and the pan scales with resolution.
        Vector2 vPanDelta = Vector2.zero;
        vPanDelta.x = m_PanSpeed * i_Delta.x / Screen.height;
        vPanDelta.y = m_PanSpeed * i_Delta.y / Screen.height;
        return vPanDelta;
    }
    
    Vector3 PanXY(Vector2 i_DeltaDistance)
    {
        Vector2 vPanDelta = GetPanDeltaFromScreenDelta(i_DeltaDistance);
        var vCamTrn = m_ColorPaletteCamera.transform;
        // Subtracting the delta moves the camera against the finger, so the palette follows the
        // finger.
        var vPos = new Vector3(vCamTrn.position.x - vPanDelta.x, 
                vCamTrn.position.y - vPanDelta.y, 
                vCamTrn.position.z);
        vPos.x = Mathf.Clamp(vPos.x, m_ColorCamLimits.xMin, m_ColorCamLimits.xMax);
        vPos.y = Mathf.Clamp(vPos.y, m_ColorCamLimits.yMin, m_ColorCamLimits.yMax);

        // Returns the movement actually made after clamping, which OnDragMoveColorPaletteZone
        // turns into speed.
        var vDelta = vPos - vCamTrn.position;
        vCamTrn.position = vPos;
        return vDelta;
    }

    public bool InColorPaletteZone(Vector2 vPoint)
    {
        // Compares the gesture's screen position with the palette camera's pixel rectangle.
        return m_ColorPaletteCamera.pixelRect.Contains(vPoint);
    }

    #endregion
    #endregion
    #region Work in Progress
    #region helpers
    private bool WeHaveWip()
    {
        // The GotWip key marks that persisted styles are waiting.
        return PersistenceManager.Instance.ContainsKey((int)PersistenceIds.GotWip);
    }
    private void PersistWip()
    {
        // Requires at least five style copies, one per Style id. The stored index is -1 when no
        // copy is current.
        PersistenceManager.Instance.PersistObject((int)PersistenceIds.GotWip, PersistenceIds.GotWip);
        var vBlockIndex = m_NewStylesPalette.FindIndex(aGo => aGo == CurrentBlockStyle);
        PersistenceManager.Instance.PersistObject((int)PersistenceIds.CurrentBlockStyleIndex, vBlockIndex);
        // Going through the setter turns off Bigger on the current block and hides the controls
        // before the copies are handed over.
        CurrentBlockStyle = null;

        var vStylesIds = new int[]
        {
            (int)PersistenceIds.Style0, (int)PersistenceIds.Style1, (int)PersistenceIds.Style2, 
            (int)PersistenceIds.Style3, (int)PersistenceIds.Style4
        };

        for (int i = 0; i < vStylesIds.Count(); ++i)
        {
            PersistenceManager.Instance.PersistObject(vStylesIds[i], m_NewStylesPalette[i]);
            //set reference null to prevent destruction
            m_NewStylesPalette[i] = null;
        }

        m_NewStylesPalette.Clear();
    }
    private void RestoreWip()
    {
        // Runs from Awake. Each persisted style is retrieved with its Button_Style{i} transform
        // and activated, then the selected index is read. InitStylesPalette later uses these
        // objects instead of copying the caller's styles.
        if (!WeHaveWip()) return;

        if (m_PersistedStylesPalette == null)
        {
            m_PersistedStylesPalette = new List<GameObject>(5);
        }
        else
        {
            m_PersistedStylesPalette.Clear();
        }

        var vStylesIds = new int[]
        {
            (int)PersistenceIds.Style0, (int)PersistenceIds.Style1, (int)PersistenceIds.Style2, 
            (int)PersistenceIds.Style3, (int)PersistenceIds.Style4
        };

        for (int i = 0; i < vStylesIds.Count(); ++i)
        {
            var vMarkerTr = transform.FindChild("Content/Panel_Styles/Button_Style" + i);
            var vStyleGo = PersistenceManager.Instance.RetrieveObject(vStylesIds[i], vMarkerTr);
            m_PersistedStylesPalette.Add(vStyleGo);
            vStyleGo.SetActiveRecursively(true);
        }

        // Unboxes the int that PersistWip stored.
        m_SelectedIndex = (int)PersistenceManager.Instance.RetrieveObject((int)PersistenceIds.CurrentBlockStyleIndex);
        PersistenceManager.Instance.RetrieveObject((int)PersistenceIds.GotWip);
    }
    #endregion

    private enum PersistenceIds
    {
        /// <summary>
        /// The later members take consecutive values after GotWip, giving seven distinct keys.
        /// </summary>
        GotWip = 1399521280,
        CurrentBlockStyleIndex,
        Style0,
        Style1,
        Style2,
        Style3,
        Style4
    }
    #endregion
}
