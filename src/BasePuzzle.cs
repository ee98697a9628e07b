/*
 * Runs one level of the block-linking puzzle: it takes the blocks from the level's container,
 * moves each between normal, power-up, linked and trophy sets, and ends play when every block is
 * placed or the laps run out. Two state machines run from Update and LateUpdate, one for the level
 * phase and one for the player's chain. AddCube gathers block screen positions during a frame; in
 * LateUpdate an active chain traces the touch from the previous trail point and links the first
 * block it crosses. A chain ends in SuccessChain, which scores it, or FailChain, which returns its
 * blocks to play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BasePuzzle : MonoBehaviour {
    //HERE WE DECLARE ALL VARIABLE USED
    public GameObject mo_CubeRef;
    /// <summary>
    /// Material set green while a multiplier is pending and back to orange when a chain uses it up
    /// or fails; as a shared material, every renderer using it changes at once.
    /// </summary>
    public Material m_OutlineSelected;
    [HideInInspector]
    public sizeType levelSize;

    public GameObject[] m_TrophyPrefab;
    /// <summary>
    /// Flashed white and black by WaitGoldTimer in the last 1.5 seconds of a gold effect, and left
    /// black otherwise.
    /// </summary>
    public Material m_GoldCube;

    [HideInInspector]
    public int m_PowerUpUsed = 0;
    public int m_bombChain;

    /// <summary>
    /// InitFinal overwrites Radius, Height and CamZ from the level's container, so the inspector
    /// values only last until Start.
    /// </summary>
    public float Radius = 12;       //different parameters
    public float Height = 8;        //to set up the
    public float CamZ = 8;          //puzzle
    /// <summary>
    /// Seconds a chain may go without a new link; LinkBlock sets m_LinkTimer to now plus this, and
    /// TracePlayerMove closes the chain with SuccessChain once that time passes.
    /// </summary>
    public float LinkThem_LinkTimer = 2;

    /// <summary>
    /// Awake sets this to 3, so the inspector default of 2 never applies; NotifyRotation fails the
    /// level when the lap count reaches it.
    /// </summary>
    public int m_MaxLap = 2;

    public float m_AffinityUp = 1.75f;
    public float m_AffinityDown = 0.6f;


    private StateMachine m_PlayerState;
    private StateMachine m_GamePlayState;
    private RefManager m_refManager;
    private FabricManagerExt m_AudioManager;
    /// <summary>
    /// Rising link sounds, one per linked block; PlayLinkedSeq steps through them and stays on the
    /// last once a chain passes 25 blocks.
    /// </summary>
    private FabricManagerExt.SoundEvent[] m_LinkSeq = {
        FabricManagerExt.SoundEvent.BloxLink_1, FabricManagerExt.SoundEvent.BloxLink_2,
        FabricManagerExt.SoundEvent.BloxLink_3, FabricManagerExt.SoundEvent.BloxLink_4,
        FabricManagerExt.SoundEvent.BloxLink_5, FabricManagerExt.SoundEvent.BloxLink_6,
        FabricManagerExt.SoundEvent.BloxLink_7, FabricManagerExt.SoundEvent.BloxLink_8,
        FabricManagerExt.SoundEvent.BloxLink_9, FabricManagerExt.SoundEvent.BloxLink_10,
        FabricManagerExt.SoundEvent.BloxLink_11, FabricManagerExt.SoundEvent.BloxLink_12,
        FabricManagerExt.SoundEvent.BloxLink_13, FabricManagerExt.SoundEvent.BloxLink_14,
        FabricManagerExt.SoundEvent.BloxLink_15, FabricManagerExt.SoundEvent.BloxLink_16,
        FabricManagerExt.SoundEvent.BloxLink_17, FabricManagerExt.SoundEvent.BloxLink_18,
        FabricManagerExt.SoundEvent.BloxLink_19, FabricManagerExt.SoundEvent.BloxLink_20,
        FabricManagerExt.SoundEvent.BloxLink_21, FabricManagerExt.SoundEvent.BloxLink_22,
        FabricManagerExt.SoundEvent.BloxLink_23, FabricManagerExt.SoundEvent.BloxLink_24,
        FabricManagerExt.SoundEvent.BloxLink_25 };
    /// <summary>
    /// Power-up music now playing, or None; only one plays at a time, see AddMusicPowerUp.
    /// </summary>
    private FabricManagerExt.SoundEvent m_PowerUpMusicAtPlay = FabricManagerExt.SoundEvent.None;


    /// <summary>
    /// Position in m_LinkSeq, reset to 0 at each chain start in BeginLink; m_MaxLinkSeq holds its
    /// last valid index, 24.
    /// </summary>
    private int m_AtLinkSeq = 0;
    private int m_MaxLinkSeq;

    private List<Block> m_BloxxList;        //container for bloxx
    /// <summary>
    /// Blocks turned into power-ups; spawning moves a block here from m_BloxxList, and linking or
    /// BombGet takes it out.
    /// </summary>
    private List<Block> m_BloxxPowerUP = new List<Block>(5);
    
    /// <summary>
    /// Blocks that have reached the trophy, in arrival order, added by BlockRemaining and replayed
    /// by the win, fail and reset code.
    /// </summary>
    private List<Block> m_BloxxTrophyList; 
    /// <summary>
    /// The current chain in link order; only the first m_QtyBloxxLinked entries belong to it, the
    /// rest are left over from earlier chains. Its length is the block count, the longest chain
    /// possible.
    /// </summary>
    private Block[] m_BloxxLinked;

    private Color m_CurrentColor;
    /// <summary>
    /// False until a normal block fixes the chain colour; CubeTouch clears it again after a
    /// non-breaking power-up or gold block so the next block picks the colour.
    /// </summary>
    private bool m_CurrentColorChoosed;
    private bool m_CurrentColorResetOn;
    /// <summary>
    /// True while the rainbow effect runs, letting any colour join the chain without failing it.
    /// </summary>
    private bool m_CurrentColorRainbow;
    /// <summary>
    /// Length of the current chain and the next free slot in m_BloxxLinked.
    /// </summary>
    private int m_QtyBloxxLinked;   

    /// <summary>
    /// Bit for the BasePuzzleCol layer, so touch rays only hit colliders on that layer.
    /// </summary>
    private int m_PlayerActionMask;


    /// <summary>
    /// Blocks not yet reported by BlockRemaining; reaching 0 calls GameComplete.
    /// </summary>
    public int m_BlockRemaining;
    /// <summary>
    /// Counted down separately through the BlockInTrophy setter; reaching 0 plays the win
    /// animation.
    /// </summary>
    private int m_BlockInTrophy;
    /// <summary>
    /// Raised by each forced power-up spawn and lowered when CubeTouch links a power-up inside a
    /// chain.
    /// </summary>
    private int m_SpecialQTY;

    private int m_PowerUpOrderIndex = 0;
    private bool m_BloxxReplaceSFX = false;

    /// <summary>
    /// Whether the last touch ray hit the play surface; UpdatePlayer tests moves only while this is
    /// set.
    /// </summary>
    private bool m_PlayerOnCylinder;
    private Transform m_TapTrail;

    /// <summary>
    /// Per-frame list of block screen positions and reach, filled by AddCube and read in
    /// UpdatePlayer; m_ScreenCubeIndex is this frame's fill count and m_LastScreenCubeIndex the
    /// count from the last frame.
    /// </summary>
    private ScreenCube[] m_ScreenCube;
    private int m_ScreenCubeIndex;
    private int m_LastScreenCubeIndex;

    /// <summary>
    /// Trail point from before this frame's move, in world space.
    /// </summary>
    private Vector3 m_LastPlayerPos;


    private LevelScore Score;
    private ComboManager m_Combo;

    public enum TrailType {
        Basic = 0,
        TimeFreeze = 1,
        Multiplier = 2,
        Gold = 3,
        Rainbow = 4
    }

    /// <summary>
    /// Active trail effects kept sorted by enum value; the trail texture follows the last, highest
    /// one.
    /// </summary>
    private List<TrailType> m_TrailType = new List<TrailType>();



    private Transform m_BloxxContainer;

    /// <summary>
    /// Absolute Time.time after which an idle chain closes itself.
    /// </summary>
    private float m_LinkTimer;


    public string DateStart {
        get { return m_DateStart; }
    }

    /// <summary>
    /// Base link reach in screen units, taken from the container; each block scales it by its
    /// affinity.
    /// </summary>
    private float m_ScreenDist;

    private Camera_Gameplay CameraGame;
    /// <summary>
    /// Laps the camera has finished, counted by NotifyRotation.
    /// </summary>
    private int mn_RevolutionDone = 0;

    /// <summary>
    /// Level bounds, copied from the container in InitFinal.
    /// </summary>
    public float m_LevelTop;
    public float m_LevelBottom;
    public float m_LevelLeft;
    public float m_LevelRight;
    public float m_LevelBack;
    public float m_LevelFront;

    /// <summary>
    /// Hands out the same list object as m_PowerUpSelected, so changes through either are shared.
    /// </summary>
    public List<string> PowerUpList {
        get { return m_PowerUpSelected; }
        set { m_PowerUpSelected = value; }
    }
    public void AddPowerUp(string i_Name) {
        m_PowerUpSelected.Add(i_Name);
    }

    /// <summary>
    /// Number of blocks that reported through AddCube in the last full frame.
    /// </summary>
    public int BloxxInFront {
        get { return m_LastScreenCubeIndex; }
    }
    /// <summary>
    /// True only in the Cylinder phase, between the first tap and the win or fail.
    /// </summary>
    public bool IsPlaying {
        get { return (m_GamePlayState.GetCurrentState() == (int)PuzzleState.Cylinder); }
    }

    /// <summary>
    /// The setter ignores the value given: every assignment counts one more block arrived in the
    /// trophy. At 0 the win animation plays; otherwise an attach sound plays, at most once per 0.25
    /// seconds, because the flag stays set until BloxxReplaceSFX clears it.
    /// </summary>
    public int BlockInTrophy {
        get { return m_BlockInTrophy; }
        set {
            m_BlockInTrophy--;
            if (m_BlockInTrophy <= 0)
                PlayCompleteAnim();
            else {
                if (!m_BloxxReplaceSFX) {
                    m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BloxAttach);
                    m_BloxxReplaceSFX = true;
                    StartCoroutine("BloxxReplaceSFX");
                }
            }
        }
    }

    private Transform m_CurrentScore;
    private SpriteText m_CurrentScoreText;
    private PunchScript m_CurrentScorePunch;
    private bool m_GamePaused = false;

    [HideInInspector]
    public bool m_ButtonPressed = false;


    private float m_BeginTime;
    private float m_TimePlayed;

    private float m_Multiply;

    /// <summary>
    /// Pausing stops scaled time and banks the play time since m_BeginTime into m_TimePlayed;
    /// resuming starts a new measured stretch, so paused time is never counted.
    /// </summary>
    public bool GamePaused {
        get { return m_GamePaused; }
        set {
            m_GamePaused = value;
            if (m_GamePaused) {
                Time.timeScale = 0;
                m_TimePlayed += Time.timeSinceLevelLoad - m_BeginTime;
                m_refManager.m_HUDGameScreen.HideScreen();
            } else {
                m_BeginTime = Time.timeSinceLevelLoad;
                Time.timeScale = 1;
                m_refManager.m_HUDGameScreen.ShowScreen();
            }
        }
    }

    public int GetScore {
        get { return (int)Score.GetScore(); }
    }
    public float GetTimePlayed {
        get { return m_TimePlayed; }
    }

    [HideInInspector]
    public int m_CoinsMult = 1;
    /// <summary>
    /// Level price for the current level's difficulty, times m_CoinsMult.
    /// </summary>
    public int GetCoins {
        get {
            return ShopManager.Instance.GetLevelPrice(MyGameManager.Instance.CurrentLevel.m_Difficulty) * m_CoinsMult;
        }
    }
    public int GetLongest {
        get { return m_StatsLongestChain; }
    }


    public bool IsMultiplier {
        get { return m_Multiply > 0; }
    }
    public float MultiplierValue {
        get { return m_Multiply; }
    }

    public Color GetCurrentColor {
        get { return m_CurrentColor; }
    }
    public bool GetCurrentColorChoosed {
        get { return m_CurrentColorChoosed; }
    }

    private int m_StatsMaxBloxx;
    private int m_StatsLongestChain;
    private int m_StatsHighestCombo;
    private int m_StatsLongChainQuantity;
    private int m_StatsErrorQuantity;

    private int m_GoldCount;
    private float m_GoldTimer;
    private float m_RainbowTimer;
    public float GoldTimer {
        get { return m_GoldTimer; }
    }

    /// <summary>
    /// Share of blocks placed, in whole percent by integer division; with 200 blocks and 50
    /// remaining it gives (150*100)/200 = 75.
    /// </summary>
    public int GetPercent {
        get { return (((m_StatsMaxBloxx - this.m_BlockRemaining) * 100) / m_StatsMaxBloxx); }
    }

    private List<string> m_PowerUpSelected;

    public ComboManager comboMan {
        get { return m_Combo; }
    }


    /// <summary>
    /// Set when the blocks explode at the start of play; empty before that.
    /// </summary>
    private string m_DateStart = string.Empty;
    /// <summary>
    /// Score labels of finished chains still on screen, so ResetGame can remove them; RemoveTextUp
    /// drops one.
    /// </summary>
    private List<TextUP> m_TextUps = new List<TextUP>();
    
    //HERE WE DECLARE ALL FUNCTION USED
    void Awake() {
        // Overrides the inspector's lap count before Start runs.
        m_MaxLap = 3;
    }

    void OnDestroy() {
        // Tells the game manager the next scene is entered from a game, and a logged-in player's
        // progress is saved.
        MyGameManager.Instance.m_ComeFromGame = true;
        if (LoginManager.Instance != null && LoginManager.Instance.LoggedInMode && ProfileManager.Instance != null)
            ProfileManager.Instance.SaveGame();
        // The block container came from the game manager and is destroyed together with the
        // puzzle.
        if (m_BloxxContainer != null && m_BloxxContainer.gameObject != null)
            Destroy(m_BloxxContainer.gameObject);
        // Time.timeScale is global, so it is set back to 1 here; a level left while paused would
        // otherwise keep the next scene frozen.
        Time.timeScale = 1;
    }

    void Start () {
        m_refManager = RefManager.Instance;
        Score = gameObject.GetComponent<LevelScore>();
        m_Combo = gameObject.GetComponent<ComboManager>();

        CameraGame = (m_refManager.m_Camera.gameObject.GetComponent(typeof(Camera_Gameplay))) as Camera_Gameplay;

        // Order matters: CameraGame must exist before InitWithGameManager sets its revolver
        // values, and m_BloxxContainer must be set there before InitFinal reads the container.
        InitWithGameManager();
        InitFinal();
        InitStatesMachines();
        // Basic becomes the bottom trail, whose texture shows once every power-up trail is
        // released.
        SetTrail(TrailType.Basic);

        m_refManager.m_TurnCountText.transform.localPosition = new Vector3(0.5f, Height, 0);
        // Turns the surprise probabilities into running totals so one roll in 0..100 can be
        // matched by the first total above it. For example {20, 30, 50} becomes {20, 50, 100}.
        for (int a = 1; a < Tweaker.Instance.m_SurpriseProbability.Length; a++)
            Tweaker.Instance.m_SurpriseProbability[a] += Tweaker.Instance.m_SurpriseProbability[a - 1];

        m_AudioManager = FabricManagerExt.Instance;

        // Index of the last link sound, where PlayLinkedSeq stops advancing.
        m_MaxLinkSeq = m_LinkSeq.Length - 1;

        // The game camera's listener becomes the one the audio manager uses.
        m_AudioManager.SwitchAudioListener((AudioListener)m_refManager.m_Camera.gameObject.GetComponent("AudioListener"));

        // Last, since a guest whose tutorials are done leaves the introduction at once, and resolving the
        // surprise power-ups then needs the running totals above.
        PuzzleIntro();
	}

    void Update() {
        // Player callbacks run before the level phase's each frame; the rotation reference is then
        // turned to face the camera and its rotation cached in RefManager.
        m_PlayerState.OnUpdate();
        m_GamePlayState.OnUpdate();
        m_refManager.m_RotationRefTransform.LookAt(m_refManager.m_CameraTransform);
        m_refManager.m_RotationRefQuaternion = m_refManager.m_RotationRefTransform.rotation;
    }

    void LateUpdate() {
        // TracePlayerMove runs here, after AddCube has filled m_ScreenCube during the frame; the
        // count is then saved for BloxxInFront and reset so the next frame refills from slot 0.
        m_PlayerState.OnLateUpdate();
        m_LastScreenCubeIndex = m_ScreenCubeIndex;
        m_ScreenCubeIndex = 0;
    }

    

    private void InitStatesMachines() {
        // Inactive has no callbacks, so input is ignored in it; None polls for a touch, and Active
        // runs BeginLink on load, traces the finger every late update and runs EndLink on unload,
        // so every chain start and end passes through those two.
        m_PlayerState = new StateMachine();
        m_PlayerState.AddState((int)PlayerState.Inactive);

        m_PlayerState.AddState((int)PlayerState.None);
        m_PlayerState.AddCallback((int)PlayerState.None, StateMachine.callback_update, new Callback(WaitForPlayerInput));

        m_PlayerState.AddState((int)PlayerState.Active);
        m_PlayerState.AddCallback((int)PlayerState.Active, StateMachine.callback_state_load, new Callback(BeginLink));
        m_PlayerState.AddCallback((int)PlayerState.Active, StateMachine.callback_update_late, new Callback(TracePlayerMove));
        m_PlayerState.AddCallback((int)PlayerState.Active, StateMachine.callback_state_unload, new Callback(EndLink));


        m_PlayerState.SetState((int)PlayerState.Inactive);

        // Leaving Introduction resolves the surprise power-ups, leaving Blocked explodes the
        // blocks and places the starting power-ups, entering Fail shows the fail screen and
        // leaving Win the victory screen. Cylinder, the playing phase, has no callbacks, since
        // play runs through the player machine.
        m_GamePlayState = new StateMachine();

        m_GamePlayState.AddState((int)PuzzleState.Introduction);
        m_GamePlayState.AddCallback((int)PuzzleState.Introduction, StateMachine.callback_state_unload, new Callback(SelectSpecialPowerUps));

        m_GamePlayState.AddState((int)PuzzleState.Blocked);
        m_GamePlayState.AddCallback((int)PuzzleState.Blocked, StateMachine.callback_update, new Callback(PuzzleBlocked));
        m_GamePlayState.AddCallback((int)PuzzleState.Blocked, StateMachine.callback_state_unload, new Callback(ExplodeBlocks));
        m_GamePlayState.AddCallback((int)PuzzleState.Blocked, StateMachine.callback_state_load, new Callback(LaunchStartFX));

        m_GamePlayState.AddState((int)PuzzleState.Cylinder);

        m_GamePlayState.AddState((int)PuzzleState.Win);
        m_GamePlayState.AddCallback((int)PuzzleState.Win, StateMachine.callback_state_unload, new Callback(PuzzleExitWin));

        m_GamePlayState.AddState((int)PuzzleState.Fail);
        m_GamePlayState.AddCallback((int)PuzzleState.Fail, StateMachine.callback_state_load, new Callback(PuzzleEnterFail));

        m_GamePlayState.AddState((int)PuzzleState.Completed);

        // PuzzleIntro moves on to Blocked once the tutorials or the power-up popup are done.
        m_GamePlayState.SetState((int)PuzzleState.Introduction);
    }

    /// <summary>
    /// Takes the camera's end-of-level revolver distance and angle from the loaded level data, and
    /// the block container the game manager built.
    /// </summary>
    void InitWithGameManager() {
        LoadingManager.LevelDataSave levelData = MyGameManager.Instance.m_CurrentLevelData;
        CameraGame.mCamera_Revolver_EndDistance = levelData.mf_CameraRevolverEndDist;
        CameraGame.mCamera_Revolver_EndAngleOffset = levelData.mf_CameraRevolverEndAngle;

        m_BloxxContainer = MyGameManager.Instance.m_CurrentBloxxContainer;
    }

    void InitDefaultValues() {
        m_BloxxContainer = GameObject.Find("BloxxContainer").transform;
    }

    // calculate stats for consitency
    void InitFinal() {
        BloxxContainer container = m_BloxxContainer.GetComponent<BloxxContainer>();

        m_BloxxList = container.m_AllBloxx;

        // Every block starts in play, so the remaining count, the trophy countdown and the stats
        // maximum all start at the block total.
        m_BlockRemaining = m_BloxxList.Count;
        m_BlockInTrophy = m_BlockRemaining;
        m_StatsMaxBloxx = m_BlockRemaining;

        m_BloxxTrophyList = new List<Block>(m_BlockRemaining);
        m_BloxxLinked = new Block[m_BlockRemaining];

        // Screen-cube slots are 70 percent of the blocks, at least 1; 200 blocks give 140 slots,
        // the most AddCube can record in one frame.
        int screenCubeSize = (int)(m_BlockRemaining * 0.7);
        if (screenCubeSize < 1) screenCubeSize = 1;

        m_ScreenCube = new ScreenCube[screenCubeSize];
        for (int a = 0; a < screenCubeSize; a++) {
            m_ScreenCube[a] = new ScreenCube();
        }


        m_LevelBottom = container.m_BotLimit;
        m_LevelTop = container.m_TopLimit;

        m_LevelRight = container.m_RealRight;
        m_LevelLeft = container.m_RealLeft;
        m_LevelBack = container.m_RealBack;
        m_LevelFront = container.m_RealFront;
        Height = container.m_Height;
        Radius = container.m_Radius;
        CamZ = container.m_CamDist;

        m_ScreenDist = container.m_BaseLinkSize;

        m_refManager.m_CameraBackground.ChangeColor(container.m_BackgroundColor);

        // Camera z moves to the container's camera distance; the same value stays in CamZ for the
        // touch raycast.
        Vector3 camPos = m_refManager.m_CameraTransform.position;
        camPos.z = container.m_CamDist;
        m_refManager.m_CameraTransform.position = camPos;

        m_refManager.m_CameraTransform.GetComponent<Camera_Gameplay>().m_DistCam = container.m_CamDist;
        m_refManager.m_CameraTransform.GetComponent<Camera_Gameplay>().m_Radius = Radius;
        Transform bloxxTrophy = m_refManager.m_CameraTransform.FindChild("Trophy Bloxx").transform;
        Transform glowTrophy = m_refManager.m_CameraTransform.FindChild("Trophy Glow").transform;
        // LimitAbs is the larger magnitude of the container's left and right limits; trophy and
        // glow go to -LimitAbs/1.8 along the camera's local z, so limits of -9 and 7 place them at
        // -5.
        float LimitAbs = Mathf.Max(Mathf.Abs(container.m_MinLeft), Mathf.Abs(container.m_MinRight));
        bloxxTrophy.localPosition = new Vector3(0f, 0f, -LimitAbs / 1.8f);
        glowTrophy.localPosition = new Vector3(0f, 0f, -LimitAbs / 1.8f);
       

        // A tall capsule with the cylinder's radius is added on this object as the surface the
        // touch rays hit.
        CapsuleCollider PlayerActionFieldCap = this.gameObject.AddComponent("CapsuleCollider") as CapsuleCollider;
        PlayerActionFieldCap.radius = Radius;
        PlayerActionFieldCap.height = 100;

        // Shifts 1 by the layer's index to get its single mask bit.
        m_PlayerActionMask = 1 << LayerMask.NameToLayer("BasePuzzleCol");
    }

    void PuzzleIntro() {
        // Removes itself from the UnlockScreen message first, so when registered as that listener
        // it runs only once.
        Messenger.RemoveListener(ApplicationConfig.MESSAGE.UnlockScreen.ToString(), new Callback(PuzzleIntro));
        if (MyGameManager.Instance.m_GameplayMode != MyGameManager.GameplayMode.CreatedLevel) {
            // Tutorials are tried in order and the first one shown ends the chain, taking
            // PassTutorial as its callback. The Linking tutorial clears all starting power-ups and
            // the PowerUp tutorial fixes them to Explosive and Rainbow; with no tutorial due, a
            // logged-in player gets the power-up popup and a guest goes straight to Blocked.
            if (!TutorialManager.Instance.ShowTuto(TutorialManager.Steps.Linking, new Callback(PassTutorial))) {
            
                if (!TutorialManager.Instance.ShowTuto(TutorialManager.Steps.PowerUp, new Callback(PassTutorial))) {
                    if (!TutorialManager.Instance.ShowTuto(TutorialManager.Steps.RotationSpeed, new Callback(PassTutorial))) {
                        if (LoginManager.Instance.LoggedInMode) {
                            PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.PowerUpsPopup);
                            TutorialManager.Instance.ShowTuto(TutorialManager.Steps.PowerUpsPopup, null);
                        } else PassTutorial();
                    }
                } else {
                    Tweaker.Instance.m_PowerUpBase = new[] { Block.BlockType.Explosive, Block.BlockType.Rainbow };
                }
            } else {
                Tweaker.Instance.m_PowerUpBase = new Block.BlockType[] { };
            }
        } else {
            // Levels from the editor skip the tutorials and always open the power-up popup.
            PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.PowerUpsPopup);
        }
    }
    private void PassTutorial() {
        m_GamePlayState.SetState((int)PuzzleState.Blocked);
    }

    /// <summary>
    /// Public counterpart of PassTutorial that moves the level from the introduction to Blocked.
    /// </summary>
    public void PowerUpsDone() {
        m_GamePlayState.SetState((int)PuzzleState.Blocked);
    }

    private void LaunchStartFX() {

    }

    /// <summary>
    /// The first press starts play, unless m_ButtonPressed is set or the game is paused.
    /// </summary>
    private void PuzzleBlocked() {
        if (Input.GetMouseButtonDown(0) && !m_ButtonPressed && !m_GamePaused) {
            StartGame();
        }
    }

    /// <summary>
    /// Switching to Cylinder leaves Blocked, whose unload callback ExplodeBlocks scatters the
    /// blocks and places the starting power-ups; the player machine then goes to None to wait for a
    /// touch.
    /// </summary>
    private void StartGame() {
        m_GamePlayState.SetState((int)PuzzleState.Cylinder);
        m_PlayerState.SetState((int)PlayerState.None);
        // The camera receives the same lap count that NotifyRotation checks against.
        CameraGame.StartPuzzle(m_MaxLap);
        FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.StartExplosion);
        Invoke("PlayOutSfx", 0.5f);
        RefManager.Instance.m_HUDGameScreen.Tapped();

        m_AudioManager.PlayMusic(FabricManagerExt.SoundEvent.MusicGame, false);
    }

    // Invoked by StartGame once the blocks have flown out to the cylinder.
    private void PlayOutSfx() {
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BloxAttach);
    }

    /// <summary>
    /// Play time and the start date are measured from here, and the starting power-ups are drawn
    /// only after every block has been destructed.
    /// </summary>
    private void ExplodeBlocks() {
        int brickCount = m_BloxxList.Count;
        for (int i = 0; i < brickCount; i++) {
            m_BloxxList[i].Destruct();
        }
        FlurryEventPuzzleStart();

        m_BeginTime = Time.timeSinceLevelLoad;
        m_DateStart = System.DateTime.Now.ToString("MM/dd/yy HH:mm:ss");

        Blocks_SelectSpecial();
    }

    //============================ WIN PHASE ==============================================
    public void EndWinAnim() {
        // Ends the Win phase; leaving it runs PuzzleExitWin and its victory popup.
        m_GamePlayState.SetState((int)PuzzleState.Completed);
    }
    /// <summary>
    /// Plays the second part of the win animation on every block in the trophy.
    /// </summary>
    public void PlayWinStepTwo() {
        int trophyCount = m_BloxxTrophyList.Count;
        for (int i = 0; i < trophyCount; i++) {
            m_BloxxTrophyList[i].PlayWinAnimStepTwo();
        }
    }
    /// <summary>
    /// Runs as Win's unload callback. Each game mode gets its own victory popup and analytics tag;
    /// Own, Gallery and CreatedLevel levels send no completion event.
    /// </summary>
    public void PuzzleExitWin() {
        m_Combo.StopHotStreakTimer();

        // Victory screen

        switch (MyGameManager.Instance.m_GameplayMode) {

            case MyGameManager.GameplayMode.Daily:
                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryDailyPopup,true);

                PrepareFlurryEvent("Customer");

                break;
            case MyGameManager.GameplayMode.Compete:
            case MyGameManager.GameplayMode.QuickPlay:

                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryOfficialPopup,true);
                PrepareFlurryEvent("Developer");



                break;
            case MyGameManager.GameplayMode.Discovery:
                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryDiscoveryPopup, true);
                PrepareFlurryEvent("Customer");



                break;
            case MyGameManager.GameplayMode.Challenge:
                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryFriendPopup,true);

                PrepareFlurryEvent("Challenge");

                break;
            case MyGameManager.GameplayMode.Own:
            case MyGameManager.GameplayMode.Gallery:
                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryOwnPopup,true);

                break;

            case MyGameManager.GameplayMode.CreatedLevel:
                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryLevelEditorPopup, true);



                break;
        }

    }

    /// <summary>
    /// Sends the completion analytics event; play time is written as hours, minutes and seconds, so
    /// 3725 seconds becomes 01:02:05.
    /// </summary>
    public void PrepareFlurryEvent(string type) {
        Dictionary<string, string> param = new Dictionary<string, string>();

        param.Add("P1", System.DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));
        param.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString());
        param.Add("P3", MyGameManager.Instance.CurrentLevel.m_NameLevel);
        param.Add("P4", MyGameManager.Instance.m_GameplayMode.ToString());
        param.Add("P5", this.GetLongest + "");
        System.TimeSpan played = System.TimeSpan.FromSeconds(this.GetTimePlayed);
        param.Add("P6", string.Format("{0:00}:{1:00}:{2:00}", (int)played.TotalHours, played.Minutes, played.Seconds));
        param.Add("P7", m_PowerUpUsed.ToString() + " PowerUp used");
        param.Add("P8", this.GetCoins + " Blocks Earned");

        FlurryManager.Instance.SendEventWithParam("Puzzle Completed", param);
    }

    /// <summary>
    /// Sends the start event with the same first four parameters as the completion and fail events.
    /// </summary>
    public void FlurryEventPuzzleStart() {
        Dictionary<string, string> param = new Dictionary<string, string>();

        param.Add("P1", System.DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));
        param.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString());
        param.Add("P3", MyGameManager.Instance.CurrentLevel.m_NameLevel);
        param.Add("P4", MyGameManager.Instance.m_GameplayMode.ToString());
       

        FlurryManager.Instance.SendEventWithParam("Puzzle Started", param);
    }

    /// <summary>
    /// The fail event adds power-ups used, blocks left and GetPercent to the common four
    /// parameters.
    /// </summary>
    public void FlurryEventPuzzleFail() {
        Dictionary<string, string> param = new Dictionary<string, string>();

        param.Add("P1", System.DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));
        param.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString());
        param.Add("P3", MyGameManager.Instance.CurrentLevel.m_NameLevel);
        param.Add("P4", MyGameManager.Instance.m_GameplayMode.ToString());
        param.Add("P5", m_PowerUpUsed.ToString() + " PowerUp used");
        param.Add("P6", this.m_BlockRemaining + " Blocks Remaining");
        param.Add("P7", this.GetPercent + " % Complete");


        FlurryManager.Instance.SendEventWithParam("Puzzle Failed", param);
    }

    /// <summary>
    /// Runs as Fail's load callback: it stops the hot streak, hides the HUD, plays the fail
    /// animation on the trophy blocks and moves straight on to Completed before showing the mode's
    /// fail popup; editor levels use the Own fail popup.
    /// </summary>
    public void PuzzleEnterFail() {
        m_Combo.StopHotStreakTimer();

        m_refManager.m_HUDGameScreen.HideScreen();

        int trophyCount = m_BloxxTrophyList.Count;
        for (int i = 0; i < trophyCount; i++) {
            m_BloxxTrophyList[i].PlayFailAnim();
        }

        m_GamePlayState.SetState((int)PuzzleState.Completed);

        switch (MyGameManager.Instance.m_GameplayMode) {
            case MyGameManager.GameplayMode.Daily:

                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryDailyFailPopup,true);

                break;
            case MyGameManager.GameplayMode.Compete:
            case MyGameManager.GameplayMode.QuickPlay:

                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryOfficialFailPopup, true);


                break;
            case MyGameManager.GameplayMode.Discovery:

                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryDiscoveryFailPopup, true);


                break;
            case MyGameManager.GameplayMode.Challenge:
                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryFriendFailPopup,true);


                break;
            case MyGameManager.GameplayMode.Own:
            case MyGameManager.GameplayMode.Gallery:
                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryOwnFailPopup,true);


                break;

            case MyGameManager.GameplayMode.CreatedLevel:
                PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.VictoryOwnFailPopup,true);


                break;
        }
    }


    //============================ LINK PHASE ==============================================

    public void WaitForPlayerInput() {
        // Reacts only to a new touch, with no HUD button pressed and no pause. With a key held,
        // the touch runs a testing shortcut instead: A sends every block to the centre, Q leaves
        // one lap, S turns every power-up back into a normal block, and Z, X, C, V and N force a
        // power-up of one type. A plain touch starts a chain.
        if (!m_ButtonPressed && !m_GamePaused && Input.touchCount > 0) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                if (Input.GetKey(KeyCode.A)) {
                    //Cheat End level
                    CheatUsed("EndLevel");
                } else if (Input.GetKey(KeyCode.Q)) {
                    //Cheat Fail level
                    CheatUsed("FailLevel");
                } else if (Input.GetKey(KeyCode.S)) {
                    // Walks backwards so RemoveAt never shifts entries not yet visited.
                    for (int a = m_BloxxPowerUP.Count - 1; a >= 0; a--) {
                        m_BloxxPowerUP[a].GoToNormal();
                        m_BloxxList.Add(m_BloxxPowerUP[a]);
                        m_BloxxPowerUP.RemoveAt(a);
                    }
                } else if (Input.GetKey(KeyCode.Z)) {
                    Blocks_ForceSpawnPowerUP(Block.BlockType.Explosive);
                } else if (Input.GetKey(KeyCode.X)) {
                    Blocks_ForceSpawnPowerUP(Block.BlockType.GoldZap);
                } else if (Input.GetKey(KeyCode.C)) {
                    Blocks_ForceSpawnPowerUP(Block.BlockType.TimeFreeze);
                } else if (Input.GetKey(KeyCode.V)) {
                    Blocks_ForceSpawnPowerUP(Block.BlockType.Rainbow);
                } else if (Input.GetKey(KeyCode.N)) {
                    Blocks_ForceSpawnPowerUP(Block.BlockType.Multiplier);
                } else {
                    m_PlayerState.SetState((int)PlayerState.Active);

                }
                
            }
        }
    }

    /// <summary>
    /// Resets the chain, the colour choice and the link sound ladder, then takes a trail from the
    /// pool. m_PlayerOnCylinder starts false, so the first ray hit moves the trail to the touch
    /// without drawing from its old place.
    /// </summary>
    public void BeginLink() {
        m_CurrentColorChoosed = false;
        m_QtyBloxxLinked = 0;
        m_PlayerOnCylinder = false;

        m_TapTrail = PowerUpPool.Instance.GetObjectForType("FX_PlayerTrail", true).transform;
        m_AtLinkSeq = 0;
        UpdateTrail();
    }

    /// <summary>
    /// Moves the trail, tests the move for blocks, then closes the chain with SuccessChain when the
    /// finger lifts or the link timer runs out with at least one link. The state check is needed
    /// because UpdatePlayer may already have failed the chain and left Active.
    /// </summary>
    public void TracePlayerMove() {
        UpdateTrail();
        UpdatePlayer();
        if (m_PlayerState.GetCurrentState() == (int)PlayerState.Active)
            if (Input.touchCount == 0 || Input.GetTouch(0).phase == TouchPhase.Ended || (m_QtyBloxxLinked > 0 && Time.time > m_LinkTimer))
                SuccessChain();
    }

    /// <summary>
    /// The trail is cleared before pooling, so its next use starts empty; any power-up music stops
    /// with the chain.
    /// </summary>
    public void EndLink() {
        m_TapTrail.GetComponent<SplineTrailRenderer>().clear();
        PowerUpPool.Instance.PoolObject(m_TapTrail.gameObject);
        m_TapTrail = null;
        StopMusicPowerUp();
    }


    private void UpdateTrail() {
        if (Input.touchCount == 0)
            return;
        
        Ray ray = m_refManager.m_Camera.ScreenPointToRay(Input.GetTouch(0).position);
        RaycastHit hit_inf;

        // The ray runs from the camera through the touch, with length -CamZ, the negated camera z
        // set in InitFinal, and only hits colliders in m_PlayerActionMask.
        if (Physics.Raycast(ray, out hit_inf, -CamZ, m_PlayerActionMask)) {
            // When the finger re-enters the cylinder, the old trail is cleared and starts at the
            // touch, so no segment is drawn and no move is tested across the gap.
            if (!m_PlayerOnCylinder) {
				m_TapTrail.GetComponent<SplineTrailRenderer>().clear();
                m_TapTrail.position = hit_inf.point;
            }


            m_PlayerOnCylinder = true;
            // The trail's previous point is kept for UpdatePlayer, which tests the move from it to
            // the touch.
            m_LastPlayerPos = m_TapTrail.position;
            m_TapTrail.position = hit_inf.point;
        } else {
            // A miss marks the finger off the surface, so UpdatePlayer skips the frame and the
            // next hit restarts the trail.
            m_PlayerOnCylinder = false;
        }
    }

    /// <summary>
    /// Tests this frame's move, from the previous trail point to the touch in screen pixels,
    /// against each block recorded by AddCube that is on the cylinder. A block's reach is its
    /// affinity times m_ScreenDist. For a move shorter than the reach, a block within reach of the
    /// start point is hit; for a longer move, a block is hit when it lies ahead along the move, no
    /// farther than its length and less than the reach to either side. Only the first hit is linked
    /// each frame.
    /// </summary>
    private void UpdatePlayer() {
        if (!m_PlayerOnCylinder)
            return;

        if (Input.touchCount == 0)
            return;

        
        Vector2 touchPos = Input.GetTouch(0).position;
        Vector2 lastPlayerPos = m_refManager.m_Camera.WorldToScreenPoint(m_LastPlayerPos);

        // touchOldMagnitude is the squared move length, so distances are compared squared without
        // a square root.
        Vector2 neoDirection = touchPos - lastPlayerPos;
        float touchOldMagnitude = neoDirection.sqrMagnitude;
        neoDirection.Normalize();

        // downDirection is the move direction turned a quarter turn, so its dot product with a
        // block's offset gives the sideways distance.
        Vector2 downDirection;
        downDirection = new Vector2();
        downDirection.x = neoDirection.y;
        downDirection.y = -neoDirection.x;

        for (int a = 0; a < m_ScreenCubeIndex; a++) {
            ScreenCube cached = m_ScreenCube[a];
            if (cached.m_Cube != null && cached.m_Cube.GetState == Block.BlockState.Cylinder) {
                Vector2 distance = (cached.m_Pos - lastPlayerPos);

                float sensitivityLength = (cached.m_MultAffinity * m_ScreenDist);

                if (touchOldMagnitude <= sensitivityLength * sensitivityLength) {
                    if (distance.sqrMagnitude < sensitivityLength * sensitivityLength) {
                        CubeTouch(cached.m_Cube);
                        break;
                    }
                } else {
                    float sideOffset = Vector2.Dot(downDirection, distance);
                    float forwardOffset = Vector2.Dot(neoDirection, distance);

                    // With a reach of 30 and a move of 100 pixels along x from (0,0), a block at
                    // (60,10) has side offset -10 and forward offset 60; 10 < 30, 60 > 0 and 3600
                    // < 10000, so it is linked.
                    if (Mathf.Abs(sideOffset) < sensitivityLength && forwardOffset > 0 && forwardOffset * forwardOffset < touchOldMagnitude) {
                        CubeTouch(cached.m_Cube);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first block of a chain sets its colour and rescales every normal block's affinity to it,
    /// and the score label is taken from the pool once per chain. A power-up or gold block first in
    /// the chain does not fix the colour: a chain breaker ends the chain at once, any other leaves
    /// the next block to choose.
    /// </summary>
    private void CubeTouch(Block i_Cube) {
        if (!m_CurrentColorChoosed) {
            if (m_CurrentColorResetOn) {
                m_CurrentColorResetOn = false;
                ReleaseTrail(TrailType.Rainbow);
            }
            m_CurrentColor = i_Cube.mColorGameplay;

            int count = m_BloxxList.Count;

            for (int i = 0; i < count; i++) {
                m_BloxxList[i].UpdateAffinity(m_CurrentColor);
            }

            m_CurrentColorChoosed = true;
            if (m_CurrentScore == null) {
                m_CurrentScore = PowerUpPool.Instance.GetObjectForType("FX_ScoreChain", false).transform;
                m_CurrentScorePunch = (PunchScript)m_CurrentScore.GetComponent(typeof(PunchScript));
                m_CurrentScoreText = ((SpriteText)m_CurrentScore.GetComponent(typeof(SpriteText)));
                m_CurrentScoreText.color = new Color(1, 1, 1, 1);
            }

            LinkBlock(i_Cube);

            if (i_Cube.GetIsSpecial || i_Cube.IsGold) {
                if (i_Cube.GetChainBreaker)
                SuccessChain();
                else {
                    m_CurrentColorChoosed = false;
                }
            }
        } else {
            if (m_CurrentColorResetOn) {
                m_CurrentColorResetOn = false;
                m_CurrentColor = i_Cube.mColorGameplay;
                ReleaseTrail(TrailType.Rainbow);
                int count = m_BloxxList.Count;

                for (int i = 0; i < count; i++) {
                    m_BloxxList[i].UpdateAffinity(m_CurrentColor);
                }
            }

            LinkBlock(i_Cube);

            if (i_Cube.GetIsSpecial) {
                m_SpecialQTY--;
                m_BloxxPowerUP.Remove(i_Cube);
                if (i_Cube.GetChainBreaker)
                    SuccessChain();
            } else if (!m_CurrentColorRainbow && m_CurrentColor != i_Cube.mColorGameplay && !i_Cube.IsGold) {
                // A mismatched block is linked first and then failed, so FailChain returns it with
                // the rest of the chain. Rainbow mode and gold blocks let any colour through.
                FailChain();
            }
        }
    }


    /// <summary>
    /// Starts a 4 second rainbow effect and resets every normal block's affinity; if one is
    /// running, its coroutine restarts with a full 4 seconds rather than stacking. It is started by
    /// name because StopCoroutine with a name only stops coroutines started that way.
    /// </summary>
    public void RainbowPower() {
        if (!m_CurrentColorRainbow) {
            m_RainbowTimer = 4;
            StartCoroutine("WaitRainbowTimer");
            for (int i = 0; i < m_BloxxList.Count; i++) {
                m_BloxxList[i].ResetAffinity();
            }
        } else {
            StopCoroutine("WaitRainbowTimer");
            m_RainbowTimer = 4;
            StartCoroutine("WaitRainbowTimer");
        }
    }

    /// <summary>
    /// Gold blocks add 4 to the combo, others 1 plus the next link sound. The block fills slot
    /// m_QtyBloxxLinked, leaves its list, is given its chain index and the count moves on; each
    /// link pushes the idle deadline LinkThem_LinkTimer seconds ahead.
    /// </summary>
    void LinkBlock(Block i_Block) {
        if (i_Block.IsGold) {
            m_Combo.AddCube(true,4);
            m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BloxGoldLink);
        }
        else {
            m_Combo.AddCube(true, 1);
            PlayLinkedSeq();
        }

        m_BloxxLinked[m_QtyBloxxLinked] = i_Block;
        

        if (i_Block.GetIsSpecial) 
            m_BloxxPowerUP.Remove(i_Block);
        else 
            m_BloxxList.Remove(i_Block);

        i_Block.Link(m_QtyBloxxLinked++);
        m_LinkTimer = Time.time + LinkThem_LinkTimer;
        UpdateScorePos(i_Block.m_Transform.position);
    }

    /// <summary>
    /// Shows the chain length beside the last block: in viewport space the label moves 0.1 right
    /// for left-handed play or left otherwise, 0.02 up and 2 units nearer the camera, then x and y
    /// are clamped to 0..1 to keep it on screen.
    /// </summary>
    void UpdateScorePos(Vector3 i_Cubepos) {
        if (m_CurrentScore == null)
            return;

        if (!IsPlaying)
            return;

        m_CurrentScoreText.Text = string.Empty + m_QtyBloxxLinked;
        if (QualityManager.Instance.CurrentQuality == QualityManager.QualitySet.highQuality)
            m_CurrentScorePunch.DoPunchScale(new Vector3(1, 1.25f, 1), 0.8f);

        Vector3 tScreenPos = m_refManager.m_Camera.WorldToViewportPoint(i_Cubepos);

        if (OptionsManager.Instance.m_LeftHanded)
            tScreenPos.x += 0.1f;
        else
            tScreenPos.x -= 0.1f;

        tScreenPos.y += 0.02f
            ;
        tScreenPos.z -= 2;
        tScreenPos.x = Mathf.Clamp01(tScreenPos.x);
        tScreenPos.y = Mathf.Clamp01(tScreenPos.y);

        m_CurrentScore.position = m_refManager.m_Camera.ViewportToWorldPoint(tScreenPos);

    }

    /// <summary>
    /// Gives input back after a long-chain pause, but only while still playing.
    /// </summary>
    public void PacingEnd() {
        if (IsPlaying) {
            m_PlayerState.SetState((int)PlayerState.None);
        }
    }

    /// <summary>
    /// Slows the camera for i_Time and shows the combo popup for the chain's tier: 1.5 for 40 or
    /// more links, 1.2 for 30, otherwise the lowest tier, after waits of 0.25 seconds, 0.1 seconds
    /// or one frame.
    /// </summary>
    public IEnumerator Pacing(float i_Time) {
        CameraGame.Pacing(i_Time);
        if (i_Time >= 1.5) {
            yield return new WaitForSeconds(0.25f);
            ComboPopup comboPopup = PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ComboPopup).
            GetComponent<ComboPopup>();
     
            comboPopup.SetInfos(Language.Get("600003"), 21.5f, 3, 1);
        } else if (i_Time >= 1.2) {
            yield return new WaitForSeconds(0.1f);
            ComboPopup comboPopup = PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ComboPopup).
            GetComponent<ComboPopup>();
            comboPopup.SetInfos(Language.Get("600002"), 18f, 2, 0.8f);
        } else {
            yield return 0;
            ComboPopup comboPopup = PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ComboPopup).
            GetComponent<ComboPopup>();
            comboPopup.SetInfos(Language.Get("600001"), 15, 1, 0.6f);
        }

    }

    /// <summary>
    /// Leaving Active first runs EndLink. Chains of 20, 30 or 40 and more lock input in Inactive
    /// while Pacing plays, and PacingEnd brings it back. A chain reaching the first power-up
    /// threshold spawns one power-up, and each linked block is rebuilt with the chain's last index.
    /// </summary>
    public void SuccessChain() {

        m_PlayerState.SetState((int)PlayerState.None);
        if (m_QtyBloxxLinked >= 40) {
            m_PlayerState.SetState((int)PlayerState.Inactive);
            StartCoroutine("Pacing", 1.5f);
        } else if (m_QtyBloxxLinked >= 30) {
            m_PlayerState.SetState((int)PlayerState.Inactive);
            StartCoroutine("Pacing", 1.2f);
        } else if (m_QtyBloxxLinked >= 20){
            m_PlayerState.SetState((int)PlayerState.Inactive);
            StartCoroutine("Pacing", 1f);
        }
        if (m_QtyBloxxLinked >= Tweaker.Instance.mn_ChainToSlow)
            CameraGame.SlowLevel();
        if (m_QtyBloxxLinked >= Tweaker.Instance.m_ChainToAddPowerUp[0]) {
            Blocks_SelectSpecialOnLink(m_QtyBloxxLinked);
        }
        for (int i = 0; i < m_QtyBloxxLinked; i++) {
            m_BloxxLinked[i].Rebuild(m_QtyBloxxLinked - 1);
        }
        if (m_QtyBloxxLinked > 0) {
            m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.ChainSuccess);
        }

        for (int i = 0; i < m_BloxxList.Count; i++) {
            m_BloxxList[i].ResetAffinity();
        }
        int tCombo = m_Combo.GetCombo;
        if (tCombo > m_StatsHighestCombo) {
            m_StatsHighestCombo = tCombo;
        }
        if (m_QtyBloxxLinked > m_StatsLongestChain) {
            m_StatsLongestChain = m_QtyBloxxLinked;
        }
        if (m_QtyBloxxLinked > 5) {
            m_StatsLongChainQuantity++;
        }
        // Link score times any pending multiplier; a link score of 1200 with a multiplier of 2
        // gives 2400.
        uint totalComboScore = (uint)(m_Combo.GetLinkScore() * (m_Multiply>0?m_Multiply:1));

        if (m_CurrentColorRainbow) {
            m_CurrentColorRainbow = false;
            m_RainbowTimer = 0f;
            ReleaseTrail(TrailType.Rainbow);
            StopMusicPowerUp();
            StopCoroutine("WaitRainbowTimer");
        }
        Score.AddPuzzleScore(totalComboScore);
        // The score label exists only once a block was touched, so a chain with no blocks keeps
        // its multiplier for the next one.
        if (m_CurrentScore != null) {
            m_CurrentScore.GetComponent<TextUP>().StartMove(totalComboScore, m_CurrentColor);
            // 2400 shows as 2,400, with the group separator of the current culture.
            m_CurrentScoreText.Text = (totalComboScore).ToString("###,###,###,##0");
            m_TextUps.Add(m_CurrentScore.GetComponent<TextUP>());
            m_CurrentScore = null;
            if (m_Multiply > 0) {
                m_Multiply = 0;
                m_OutlineSelected.SetColor("_Color", new Color(1, 0.5f, 0, 1));
                ReleaseTrail(TrailType.Multiplier);
            }
                

            m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.ScoreIn);
        }
    }


    /// <summary>
    /// Unlinks every block of the chain and puts them back in m_BloxxList; copying the whole array
    /// and keeping the first m_QtyBloxxLinked entries drops slots left from earlier chains. It also
    /// resets affinities, ends rainbow mode and any multiplier, breaks the combo, returns the score
    /// label to the pool, speeds the camera up and waits for the next touch.
    /// </summary>
    public void FailChain() {

        m_StatsErrorQuantity++;
        for (int i = 0; i < m_QtyBloxxLinked; i++) {
            m_BloxxLinked[i].Unlink();
        }
        if (m_QtyBloxxLinked > 0) {
            m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.ChainBroke);
        }
        m_BloxxList.AddRange(new List<Block>(m_BloxxLinked).GetRange(0, m_QtyBloxxLinked));

        for (int i = 0; i < m_BloxxList.Count; i++) {
            m_BloxxList[i].ResetAffinity();
        }

        if (m_CurrentColorRainbow) {
            m_CurrentColorRainbow = false;
            m_RainbowTimer = 0;
            ReleaseTrail(TrailType.Rainbow);
            StopCoroutine("WaitRainbowTimer");
        }
        
        m_Combo.FailLink();
        if (m_Multiply > 0) {
            m_Multiply = 0;
            m_OutlineSelected.SetColor("_Color", new Color(1, 0.5f, 0, 1));
            ReleaseTrail(TrailType.Multiplier);
        }

        if (m_CurrentScore != null) {
            PowerUpPool.Instance.PoolObject(m_CurrentScore.gameObject);
            m_CurrentScore = null;
        }
        CameraGame.FastLevel();
        m_PlayerState.SetState((int)PlayerState.None);
    }


    /// <summary>
    /// Each call takes the next slot; entries are written only while a chain is active, but the
    /// count always grows, so BloxxInFront counts reporting blocks either way.
    /// </summary>
    public void AddCube(Vector2 screenPos, float i_Affinity, Block script) {
        if (m_PlayerState.GetCurrentState() == (int)PlayerState.Active) {
            m_ScreenCube[m_ScreenCubeIndex].m_Pos = screenPos;
            m_ScreenCube[m_ScreenCubeIndex].m_Cube = script;
            m_ScreenCube[m_ScreenCubeIndex].m_MultAffinity = i_Affinity;
            m_ScreenCubeIndex++;
        } else {
            m_ScreenCubeIndex++;
        }
    }

    /// <summary>
    /// Records a block reaching the trophy; the last one ends play through GameComplete, while the
    /// win animation waits for the separate BlockInTrophy countdown.
    /// </summary>
    public void BlockRemaining(Block i_Block) {
        m_BloxxTrophyList.Add(i_Block);
        m_BlockRemaining--;
        if (m_BlockRemaining <= 0) {
            GameComplete();

        }
    }

    /// <summary>
    /// Takes a block out of play from whichever list holds it, without counting it for the trophy.
    /// </summary>
    public void BombGet(Block i_Block) {
        if (i_Block.GetIsSpecial)
            m_BloxxPowerUP.Remove(i_Block);
        else
            m_BloxxList.Remove(i_Block);
    }



    /// <summary>
    /// One block's screen position, reach multiplier and block, as recorded by AddCube for one
    /// frame.
    /// </summary>
    public struct ScreenCube {
        public Vector2 m_Pos;
        public float m_MultAffinity;
        public Block m_Cube;
    }

    
    /// <summary>
    /// Replaces each SurprisePower in the shared starting list with a real type: a roll in 0..100
    /// picks the first running total above it, and total j gives type j+1. With totals {20, 50,
    /// 100} a roll of 35 picks j = 1. If no total is above the roll, the entry stays SurprisePower.
    /// The choice is written into Tweaker's array itself.
    /// </summary>
    private void SelectSpecialPowerUps() {
        int count = Tweaker.Instance.m_PowerUpBase.Length;
        for (int i = 0; i < count; i++) {
            if (Tweaker.Instance.m_PowerUpBase[i] == Block.BlockType.SurprisePower) {
                float roll = UnityEngine.Random.value * 100;
                for (int j = 0; j < Tweaker.Instance.m_SurpriseProbability.Length; j++) {
                    if (Tweaker.Instance.m_SurpriseProbability[j] > roll) {
                        Tweaker.Instance.m_PowerUpBase[i] = (Block.BlockType)(j + 1);
                        if (Tweaker.Instance.m_PowerUpBase[i] == Block.BlockType.Rainbow)
                            AchievementsManager.Instance.ReportAchievement(AchievementsManager.RampageId, 100);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns one random normal block into each starting power-up. The range shrinks by one each
    /// pass, matching the list as the chosen block is removed, so no block is picked twice.
    /// </summary>
    private void Blocks_SelectSpecial() {
        int maxRdm = Tweaker.Instance.m_PowerUpBase.Length;
        int blocksQTY = m_BloxxList.Count;
        int index;
        for (int i = 0; i < maxRdm; i++) {
            index = UnityEngine.Random.Range(0, blocksQTY - i);
            m_BloxxList[index].GoSpecial(Tweaker.Instance.m_PowerUpBase[i]);
            m_BloxxPowerUP.Add(m_BloxxList[index]);
            m_BloxxList.RemoveAt(index);
        }
    }
    /// <summary>
    /// Searches the thresholds from the last, so with ascending thresholds such as {8, 12, 16} a
    /// chain of 13 spawns m_PowerUpOrder[1]; only one power-up is spawned per chain.
    /// </summary>
    private void Blocks_SelectSpecialOnLink(int chainLength) {
        int maxPowerUp = Tweaker.Instance.m_ChainToAddPowerUp.Length;
        for (int i = maxPowerUp - 1; i >= 0; i--) {
            if (chainLength >= Tweaker.Instance.m_ChainToAddPowerUp[i]) {
                Blocks_SpawnPowerUP(Tweaker.Instance.m_PowerUpOrder[i], false);
                break;
            }
        }
    }
   
    /// <summary>
    /// Only during Cylinder and with normal blocks left; unless forced, nothing spawns while 10
    /// power-ups are on the board. Returns whether a block was converted.
    /// </summary>
    public bool Blocks_SpawnPowerUP(Block.BlockType i_PowerUP, bool force) {
        int blocksQTY = m_BloxxList.Count;
        if (m_GamePlayState.GetCurrentState() != (int)PuzzleState.Cylinder ||
            blocksQTY <= 0 || (!force && m_BloxxPowerUP.Count == 10))
            return false;

        int index = UnityEngine.Random.Range(0, blocksQTY);

        Block block = m_BloxxList[index];
        block.GoSpecial(i_PowerUP);
        m_BloxxPowerUP.Add(block);
        m_BloxxList.RemoveAt(index);

        m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.PwrSpawn, block.gameObject);

        return true;
    }
    /// <summary>
    /// Skips the phase and cap checks and counts the power-up in m_SpecialQTY.
    /// </summary>
    public bool Blocks_ForceSpawnPowerUP(Block.BlockType i_PowerUP) {
        if (m_BloxxList.Count <= 0)
            return false;

        int index = UnityEngine.Random.Range(0, m_BloxxList.Count);

        m_BloxxList[index].GoSpecial(i_PowerUP);
        m_BloxxPowerUP.Add(m_BloxxList[index]);
        m_BloxxList.RemoveAt(index);
        m_SpecialQTY++;

        return true;
    }

    public void FreezeLevel(float freezeDuration) {
        CameraGame.FreezeLevel(freezeDuration);
    }
    
    /// <summary>
    /// Multipliers add up until a scored or failed chain uses them; the outline turns green and the
    /// multiplier trail is shown.
    /// </summary>
    public void MultiplierOn(float i_Multiply) {
        m_Multiply = m_Multiply + i_Multiply;
        m_OutlineSelected.SetColor("_Color", Color.green);
        SetTrail(TrailType.Multiplier);
    }

    /// <summary>
    /// Holds the gold effect for m_GoldTimer seconds; in the last 1.5 seconds the gold material
    /// flashes white for 0.15 seconds, each flash with a warning sound. Each gap is a third of the
    /// time left, so flashes come at about 0, 0.5, 0.83 and 1.06 seconds.
    /// </summary>
    IEnumerator WaitGoldTimer() {
        m_GoldCube.SetColor("_Color", Color.black);
        SetTrail(TrailType.Gold);
        yield return new WaitForSeconds(m_GoldTimer - 1.5f);
        float time = 0;
        float nextColoration = 0;
        float lastColoration = 0;
        while (time < 1.5f) {
            yield return 0;
            time += Time.deltaTime;
            if (time > nextColoration) {
                m_GoldCube.SetColor("_Color", Color.white);
                lastColoration = nextColoration + 0.15f;
                nextColoration += (1.5f - time) / 3;
                Debug.Log("AUDIO WARNING GOLD ?");
                m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.PwrGoldRampWarn);
            }
            if (time > lastColoration) {
                m_GoldCube.SetColor("_Color", Color.black);
            }
        }
        m_GoldCube.SetColor("_Color", Color.black);
        m_GoldTimer = 0;
        ReleaseTrail(TrailType.Gold);
    }
    /// <summary>
    /// Same timing as WaitGoldTimer, but the rainbow trail blinks instead. When it ends, rainbow
    /// mode and its music stop and SuccessChain closes whatever chain is open.
    /// </summary>
    IEnumerator WaitRainbowTimer() {
        SetTrail(TrailType.Rainbow);
        m_CurrentColorRainbow = true; 
        yield return new WaitForSeconds(m_RainbowTimer - 1.5f);
        float time = 0;
        float nextColoration = 0;
        float lastColoration = 0;
        while (time < 1.5f) {
            yield return 0;
            time += Time.deltaTime;
            if (time > nextColoration) {
                ReleaseTrail(TrailType.Rainbow);
                lastColoration = nextColoration + 0.15f;
                nextColoration += (1.5f - time) / 3;
            }
            if (time > lastColoration) {
                SetTrail(TrailType.Rainbow);     

            }
        }
        m_RainbowTimer = 0;
        m_CurrentColorRainbow = false;
        StopMusicPowerUp();
        ReleaseTrail(TrailType.Rainbow);
        SuccessChain();
    }


    /// <summary>
    /// m_GoldTimer keeps the running effect's full length, not the time left. A new gold effect
    /// restarts the countdown with the longer of the two, so a 6 second effect hit by a 4 second
    /// one restarts at 6. Every normal block whose mesh is gold restarts its own GoldTimer too.
    /// </summary>
    public void ResetAllGoldTimer(float i_Timer) {
        if (m_GoldTimer > 0) {
            StopCoroutine("WaitGoldTimer");
            m_GoldTimer = Mathf.Max(m_GoldTimer, i_Timer);
        }else{
            m_GoldTimer = i_Timer;
        }
        StartCoroutine("WaitGoldTimer");
        int total = m_BloxxList.Count;
        for(int i=0; i<total; i++){
            Block block = m_BloxxList[i];
            if (block.GetIsGoldMeshChanged) {
                block.StopCoroutine("GoldTimer");
                block.StartCoroutine("GoldTimer");         
            }   
        }
    }


    /// <summary>
    /// Counts gold blocks; when the last one goes, the gold effect ends at once without waiting for
    /// its timer.
    /// </summary>
    public void GoldCount(bool addOne){
        if (addOne) {
            m_GoldCount++;
        }else if (--m_GoldCount == 0) {
            StopCoroutine("WaitGoldTimer");
            m_AudioManager.StopSFX_2D(FabricManagerExt.SoundEvent.PwrGoldRampWarn);
            m_GoldCube.SetColor("_Color", Color.black);
            m_GoldTimer = 0;
            ReleaseTrail(TrailType.Gold);
        }
    }

    /// <summary>
    /// Runs when the trophy countdown hits 0: plays the win sounds and the win animation on every
    /// trophy block, then enters Win.
    /// </summary>
    private void PlayCompleteAnim() {
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.SuccessPuzzle);
        m_AudioManager.PlayStinger(FabricManagerExt.SoundEvent.LevelSuccess, FabricManagerExt.SoundEvent.MusicWin);
        
        int count = m_BloxxTrophyList.Count;
        for (int i = 0; i < count; i++) {
            m_BloxxTrophyList[i].PlayWinAnim();
        }

        m_GamePlayState.SetState((int)PuzzleState.Win);
    }

    /// <summary>
    /// Locks input and banks the last stretch of play time; the win screen follows from the trophy
    /// countdown.
    /// </summary>
    private void GameComplete() {
        m_PlayerState.SetState((int)PlayerState.Inactive);
        m_TimePlayed += Time.timeSinceLevelLoad - m_BeginTime;
        CameraGame.EndPuzzleSuccess();
        Score.LevelEnd();
        m_AudioManager.ResetAllRunningChange();
        m_AudioManager.StopSFX_2D(FabricManagerExt.SoundEvent.MusicGoldDigger);
    }

    /// <summary>
    /// Entering Fail runs PuzzleEnterFail, which already moves on to Completed. An open chain is
    /// then failed so its blocks rejoin m_BloxxList before the remaining normal and power-up blocks
    /// are hidden.
    /// </summary>
    private void GameFail() {
        m_GamePlayState.SetState((int)PuzzleState.Fail);
        if (m_PlayerState.GetCurrentState() == (int)PlayerState.Active)
            FailChain();
        m_PlayerState.SetState((int)PlayerState.Inactive);
        m_TimePlayed += Time.timeSinceLevelLoad - m_BeginTime;
        CameraGame.EndPuzzle();
        Score.LevelEnd();
        int totalBlockCount = m_BloxxList.Count;
        for (int i = 0; i < totalBlockCount; i++) {
            m_BloxxList[i].BecomeInvisible();
        }
        totalBlockCount = m_BloxxPowerUP.Count;
        for (int i = 0; i < totalBlockCount; i++) {
            m_BloxxPowerUP[i].BecomeInvisible();
        }

        FlurryEventPuzzleFail();


        m_AudioManager.ResetAllRunningChange();
        m_AudioManager.PlayStinger(FabricManagerExt.SoundEvent.LevelFail, FabricManagerExt.SoundEvent.MusicWin);
        m_AudioManager.StopSFX_2D(FabricManagerExt.SoundEvent.MusicGoldDigger);
     }

    public void GameNextLevel() {
        MyGameManager.Instance.NextRandomLevel();
    }

    /// <summary>
    /// Counts a finished lap. With m_MaxLap 3, the first call plays the turn warning, the second
    /// the last-turn music and red markers, and the third fails the level and returns false.
    /// </summary>
    public bool NotifyRotation() {
        mn_RevolutionDone++;
        if (mn_RevolutionDone >= m_MaxLap) {
            GameFail();
            return false;
        } else if (m_MaxLap - mn_RevolutionDone == 1) {
            m_AudioManager.PlayStinger(FabricManagerExt.SoundEvent.LastTurn, FabricManagerExt.SoundEvent.MusicLast);
            m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.LastTurnWarning);
            m_refManager.m_RedLineTransform.GetComponent<PackedSprite>().Color = Color.red;
            m_refManager.m_TurnCountText.Color = Color.red;
        }else{
            m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.TurnWarning);
        }
        return true;
    }

    /// <summary>
    /// Puts power-up and trophy blocks back into m_BloxxList, removes the score labels and recounts
    /// the blocks, then returns both machines to their starting states. Going back to Introduction
    /// means the next move to Blocked runs SelectSpecialPowerUps again. ResetGameEffect finishes
    /// the reset.
    /// </summary>
    public void ResetGame() {
        for (int i = 0; i < m_BloxxPowerUP.Count; i++) {
            m_BloxxPowerUP[i].GoToNormal();
            m_BloxxList.Add(m_BloxxPowerUP[i]);
        }
        for (int i = 0; i < m_BloxxTrophyList.Count; i++) {
            m_BloxxList.Add(m_BloxxTrophyList[i]); 
        }

        foreach (TextUP textUp in m_TextUps) {
            textUp.DestroyThat();
        }
        m_TextUps = new List<TextUP>();

        m_BlockRemaining = m_BloxxList.Count;
        m_BlockInTrophy = m_BlockRemaining;
        m_StatsMaxBloxx = m_BlockRemaining;

        m_BloxxTrophyList = new List<Block>(m_BlockRemaining);
        m_BloxxLinked = new Block[m_BlockRemaining];
        m_BloxxPowerUP = new List<Block>();
        m_PlayerState.SetState((int)PlayerState.Inactive);
        m_GamePlayState.SetState((int)PuzzleState.Introduction);
        Score.Reset();
        CameraGame.Reset();
        m_Combo.FailLink();
        SetTrail(TrailType.Basic);
        mn_RevolutionDone = 0;
        m_AudioManager.PlayMusic(FabricManagerExt.SoundEvent.MusicGame, false);
        StartCoroutine("ResetGameEffect");
    }

    /// <summary>
    /// Shakes the blocks, then moves each into a grid of side ceil(cbrt(blocks / 2)), stepping z
    /// first, then x, then y from the corner at -baseSize/2. For 200 blocks the side is 5, so
    /// positions start at -2.5 and z runs to 1.5 before x steps. After another 0.8 seconds the
    /// level is back in Blocked, waiting for a tap.
    /// </summary>
    IEnumerator ResetGameEffect() {
        float baseSize = Mathf.CeilToInt(Mathf.Pow(m_StatsMaxBloxx / 2f, 1 / 3f));
        float posX = -baseSize / 2f, posY = -baseSize / 2f, posZ = -baseSize / 2f;
        int count = m_BloxxList.Count;
        for (int i = 0; i < count; i++){
            ((MoverScript)m_BloxxList[i].GetComponent(typeof(MoverScript))).DoShake(new Vector3(1.2f, 1.2f, 1.2f), 1.0f);
        }
        yield return new WaitForSeconds(0.8f);
        for (int i = 0; i < count; i++) {
            m_BloxxList[i].Reset();
            ((MoverScript)m_BloxxList[i].GetComponent(typeof(MoverScript))).DoElasticMove(new Vector3(posX, posY, posZ++), 0.8f);
            if (posX >= baseSize / 2f) {
                posX = posZ = -baseSize / 2f;
                ++posY;
            }
            if (posZ >= baseSize / 2f) {
                ++posX;
                posZ = -baseSize / 2f;
            }
        }
        yield return new WaitForSeconds(0.8f);
        RefManager.Instance.m_HUDGameScreen.UnTapped();
        m_GamePlayState.SetState((int)PuzzleState.Blocked);
    }


    public void RemoveTextUp(TextUP i_text) {
        m_TextUps.Remove(i_text);
    }

    /// <summary>
    /// Adds a trail type once; the texture only changes when the new type is the highest active
    /// one. With Basic and Multiplier active, Gold switches to its texture while TimeFreeze does
    /// not. Textures are looked up as FX_Trail plus the type name.
    /// </summary>
    public void SetTrail(TrailType i_Trail) {
        if (!m_TrailType.Contains(i_Trail)) {
            m_TrailType.Add(i_Trail);
            m_TrailType.Sort(CompareTrail);
            if (m_TrailType.IndexOf(i_Trail) == m_TrailType.Count - 1) {
                RefManager.Instance.m_TrailMaterial.SetTexture("_MainTex", LoaderManager.Instance.GetPrefab("FX_Trail" + i_Trail.ToString()) as Texture2D);
            }
        } 
    }
    /// <summary>
    /// Releasing the highest active type switches to the next highest's texture; releasing a lower
    /// type, or the only one, leaves the texture alone.
    /// </summary>
    public void ReleaseTrail(TrailType i_Trail) {
        if (m_TrailType.Contains(i_Trail)) {
            int size = m_TrailType.Count;
            if (size > 1 && m_TrailType.IndexOf(i_Trail) == size - 1) {
                RefManager.Instance.m_TrailMaterial.SetTexture("_MainTex", LoaderManager.Instance.GetPrefab("FX_Trail" + m_TrailType[size-2].ToString()) as Texture2D);
            }
            m_TrailType.Remove(i_Trail);
        }
    }
    /// <summary>
    /// Orders by enum value, Basic lowest and Rainbow highest.
    /// </summary>
    private int CompareTrail(TrailType a, TrailType b) {
        if (a < b)
            return -1;
        if (a > b)
            return 1;
        return 0;
    }
    /// <summary>
    /// EndLevel sends every block to the centre; FailLevel sets both lap counts one short, so the
    /// next NotifyRotation fails the level.
    /// </summary>
    public void CheatUsed(string i_Cheat) {
        switch (i_Cheat) {
            case "EndLevel":
                for (int i = 0; i < m_BloxxList.Count; i++) {
                    m_BloxxList[i].GoToCenter();
                }
                for (int i = 0; i < m_BloxxPowerUP.Count; i++) {
                    m_BloxxPowerUP[i].GoToCenter();
                }
                break;
            case "FailLevel":
                mn_RevolutionDone = m_MaxLap - 1;
                CameraGame.m_Turn = m_MaxLap - 1;
                break;
        }
    }

    /// <summary>
    /// Clears the attach-sound flag after 0.25 seconds, spacing out the BlockInTrophy sounds.
    /// </summary>
    private IEnumerator BloxxReplaceSFX() {
        yield return new WaitForSeconds(0.25f);
        m_BloxxReplaceSFX = false;
    }

    void PlayLinkedSeq() {
        m_AudioManager.PlaySFX_2D(m_LinkSeq[m_AtLinkSeq]);
        if (m_AtLinkSeq < m_MaxLinkSeq) {
            m_AtLinkSeq++;
        }
    }

    /// <summary>
    /// Only the first power-up music plays; later requests are ignored until StopMusicPowerUp goes
    /// back to the game music.
    /// </summary>
    public void AddMusicPowerUp(FabricManagerExt.SoundEvent i_SoundEvent) {
        if (m_PowerUpMusicAtPlay == FabricManagerExt.SoundEvent.None) {
            m_PowerUpMusicAtPlay = i_SoundEvent;
            m_AudioManager.PlayMusic(i_SoundEvent, false);
        }
    }
    public void StopMusicPowerUp() {
        if (m_PowerUpMusicAtPlay != FabricManagerExt.SoundEvent.None) {
            m_AudioManager.PlayMusic(FabricManagerExt.SoundEvent.MusicGame, false);
            m_PowerUpMusicAtPlay = FabricManagerExt.SoundEvent.None;
        }
    }

    /// <summary>
    /// None waits for a touch, Active is a chain in progress and Inactive ignores input.
    /// </summary>
    private enum PlayerState {
        None,
        Active,
        Inactive
    }

    public enum PuzzleState {
        /// <summary>
        /// Tutorials or the power-up popup; ends in Blocked.
        /// </summary>
        Introduction,
        Blocked,                //countdown & blocked for some reason
        Cylinder,               //wait for player action to draw a link and goes on
        Completed,              //puzzle complete, can return to mainmenu
        Win,                    //wait for victory screen and goes on    
        Fail                    //wait for victory screen and goes on
    }



    static Dictionary<string, int> ii;


    public enum sizeType {
        Microscopic_50_to_100_blocks,
        Tiny_100_to_150_blocks,
        NotSoTiny_150_to_200_blocks,
        Medium_200_to_250_blocks,
        Large_250_to_300_blocks,
        BigOne_300_to_350_blocks,
        Huge_350_to_400_blocks
    }

}
