// Temporary: the game's own types that later issues write for real. Every body throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

public class AbstractManager : MonoBehaviour
{
	public virtual void OnDestroy() { throw new NotImplementedException(); }
}

public class AbstractPopup : MonoBehaviour
{
	protected StateMachine m_PopupState;
	protected Camera mCamera;
	protected virtual void Awake() { throw new NotImplementedException(); }
	protected virtual void ChangeEnterStateIntro() { throw new NotImplementedException(); }
	protected virtual void ChangeEnterStateOut() { throw new NotImplementedException(); }
	protected virtual void OnDestroy() { throw new NotImplementedException(); }
	protected void PlayButtonSfx() { throw new NotImplementedException(); }
	protected virtual void ProcessIntro() { throw new NotImplementedException(); }
	protected virtual void ProcessOut() { throw new NotImplementedException(); }
	protected virtual void Start() { throw new NotImplementedException(); }
	protected void WaitAnswer(string messageName, Callback callback) { throw new NotImplementedException(); }
}

public class AchievementsManager : MonoBehaviour
{
	public static string BombAwayId;
	public static string ChallengeAcceptedId;
	public static string HeedMyChallengeId;
	public static string KingOfTheHillId;
	public static string RampageId;
	public static AchievementsManager Instance { get { throw new NotImplementedException(); } }
	public float AchievementPercentage(string achievementId) { throw new NotImplementedException(); }
	public void LoadAchievements(Hashtable loginResults) { throw new NotImplementedException(); }
	public void ReportAchievement(string achievementId, float percent) { throw new NotImplementedException(); }
}

public class ApplicationManager : MonoBehaviour
{
	public bool m_AdsFree;
	public bool m_buildClient;
	public string m_BundleName;
	public bool m_InitSceneEnd;
	public Color m_MenuColor;
	public List<string> ms_screenPath;
	public float timerACT;
	public ApplicationConfig.SCREEN CurrentScreen { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public static ApplicationManager Instance { get { throw new NotImplementedException(); } }
	public bool IsAmazonBuild { get { throw new NotImplementedException(); } }
	public bool IsTabletDevice { get { throw new NotImplementedException(); } }
	public void LoadPreviousScreen() { throw new NotImplementedException(); }
	public void LoadScreen(ApplicationConfig.SCREEN screen) { throw new NotImplementedException(); }
}

public class BackgroundAnimateScreen : MonoBehaviour
{
	public static BackgroundAnimateScreen Instance { get { throw new NotImplementedException(); } }
	public void ChangeBackgroundColor(Color color) { throw new NotImplementedException(); }
	public void HideAnimationBackground() { throw new NotImplementedException(); }
	public void PlayAnimBackground(BackgroundAnimateScreen.AnimationName anim, BackgroundAnimateScreen.Background background) { throw new NotImplementedException(); }
	public enum AnimationName
	{
		BlockIntro
	}
	public enum Background
	{
		Intro
	}
}

public class BlockMeshesManager : MonoBehaviour
{
	public static BlockMeshesManager Instance { get { throw new NotImplementedException(); } }
	public Dictionary<string, BlockMeshesManager.BlockMaterial> Materials { get { throw new NotImplementedException(); } }
	public void AddMaterial(string materialName) { throw new NotImplementedException(); }
	public void Initialize() { throw new NotImplementedException(); }
	public void Reset() { throw new NotImplementedException(); }
	public class BlockMaterial
	{
		public bool AllowedInEditor { get { throw new NotImplementedException(); } }
	}
}

public static class BloxxColorSpace
{
	public const int NB_BASE_HUES = 0;
	public const int NB_BASE_LIGHTNESSES = 0;
	public const int NB_BASE_SATURATIONS = 0;
	public static ColorSpaceShape COLOR_SPACE_SHAPE { get { throw new NotImplementedException(); } }
	public static float SubGrayscaleLightnessStep { get { throw new NotImplementedException(); } }
	public static float SubLightnessStep { get { throw new NotImplementedException(); } }
	public static Color[] GetBaseColors() { throw new NotImplementedException(); }
	public static Vector3[] GetBaseColorsPositions() { throw new NotImplementedException(); }
}

public class ButtonTexturePanel : MonoBehaviour
{
	public UIRadioBtn m_BtnTexture;
	public EditorBlock m_TextureBlock;
	public void SetInfos(Color color, string material) { throw new NotImplementedException(); }
}

public class Camera_Gameplay : MonoBehaviour
{
	public float m_DistCam;
	public float m_Radius;
	public int m_Turn;
	public float mCamera_Revolver_EndAngleOffset;
	public float mCamera_Revolver_EndDistance;
	public void EndPuzzle() { throw new NotImplementedException(); }
	public void EndPuzzleSuccess() { throw new NotImplementedException(); }
	public void FastLevel() { throw new NotImplementedException(); }
	public void FingerGestures_OnDragBegin(Vector2 fingerPos, Vector2 startPos) { throw new NotImplementedException(); }
	public void FingerGestures_OnDragEnd(Vector2 fingerPos) { throw new NotImplementedException(); }
	public void FingerGestures_OnDragMove(Vector2 fingerPos, Vector2 delta) { throw new NotImplementedException(); }
	public void FreezeLevel(float duration) { throw new NotImplementedException(); }
	public void InstantStraff(float distance) { throw new NotImplementedException(); }
	public void Pacing(float time) { throw new NotImplementedException(); }
	public void Reset() { throw new NotImplementedException(); }
	public void setZoom(bool zoom) { throw new NotImplementedException(); }
	public void SlowLevel() { throw new NotImplementedException(); }
	public void StartPuzzle(int maxLap) { throw new NotImplementedException(); }
	public void StraffMove(float distance, Callback onDone = null) { throw new NotImplementedException(); }
	public void UpdateDistance(Vector2 fingerPos1, Vector2 fingerPos2, float delta) { throw new NotImplementedException(); }
}

public class ChallengePanel : MonoBehaviour
{
	public UIButton m_BtnChallengeAction;
	public string m_facebookID;
	public string m_IdFreinds;
	public GameObject m_LineBot;
	public StyleSheet m_SSBackground;
	public void ChallengeSend(bool complete) { throw new NotImplementedException(); }
	public void SetInfos(string nickname, string bestScore, string timeLeft, string friendId) { throw new NotImplementedException(); }
	public void SetInfosFacebook(string nickname, string facebookId) { throw new NotImplementedException(); }
}

public class CoinShopPanel : MonoBehaviour
{
	public UIButton m_BtnGoAction;
	public int m_Price;
	public SpriteText m_Tilte;
	public void BuyOut() { throw new NotImplementedException(); }
	public void SetInfos(string iconName, string title, string description, int price, float discount, string extra, int type) { throw new NotImplementedException(); }
}

public enum ColorSpaceShape
{
	Orthogonal, DoubleHexagonalPyramid
}

public class ComboManager : MonoBehaviour
{
	public int GetCombo { get { throw new NotImplementedException(); } }
	public static ComboManager Instance { get { throw new NotImplementedException(); } }
	public void AddCube(bool linked, int count) { throw new NotImplementedException(); }
	public void FailLink() { throw new NotImplementedException(); }
	public float GetLinkScore() { throw new NotImplementedException(); }
	public void StopHotStreakTimer() { throw new NotImplementedException(); }
}

public class ComboPopup : MonoBehaviour
{
	public void SetInfos(string text, float size, int level, float duration) { throw new NotImplementedException(); }
}

public class Connexion
{
	public enum ResultCode
	{
		SUCCESS
	}
}

public class ControllerBloxx : MonoBehaviour
{
	public struct POINTER_INFO
	{
		public enum INPUT_EVENT
		{
			NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF
		}
	}
}

public class ControllerMesh : MonoBehaviour
{
	public GameObject m_BlockFront;
	public GameObject m_BlockTrophy;
	public MeshFilter[] m_MeshQuality;
	public MeshFilter[] m_MeshQualityTrophy;
	public void ChangeColor(Color color) { throw new NotImplementedException(); }
	public void ChangeColorTrophy(Color color) { throw new NotImplementedException(); }
	public void EnableGameplayMesh(bool enable) { throw new NotImplementedException(); }
	public void EnableTrophyMesh(bool enable) { throw new NotImplementedException(); }
	public void InitMeshs() { throw new NotImplementedException(); }
	public void SetLayer(int layer) { throw new NotImplementedException(); }
}

public class CurrentUserManager : MonoBehaviour
{
	public bool HasPriorSession { get { throw new NotImplementedException(); } }
	public static CurrentUserManager Instance { get { throw new NotImplementedException(); } }
	public object this[CurrentUserManager.TFieldName field] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public bool UserPresent { get { throw new NotImplementedException(); } }
	public void AddCoins(uint amount) { throw new NotImplementedException(); }
	public void Clear() { throw new NotImplementedException(); }
	public void ResetData() { throw new NotImplementedException(); }
	public void SpendCoins(uint amount) { throw new NotImplementedException(); }
	public void SyncUserLogin() { throw new NotImplementedException(); }
	public enum TFieldName
	{
		UserId, Username, Email, Password, SessionId, Coin, CoinSpent, UniqueLevel, IdChallengeOffline, TotalTimePlayed, TotalTimePlayedDiff, TotalFailOffline
	}
}

public class DebugScreen
{
	public static void Log(string message) { throw new NotImplementedException(); }
}

public class EditorBlock : MonoBehaviour
{
	public Color BaseColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public bool Bigger { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public TBlockColor BlockDisplayColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public string BlockMaterial { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public TBlockUsage Usage { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
}

public class FabricManagerExt : MonoBehaviour
{
	public static FabricManagerExt Instance { get { throw new NotImplementedException(); } }
	public void ChangePitchMusic(float pitch, float duration) { throw new NotImplementedException(); }
	public void PlayMusic(FabricManagerExt.SoundEvent ev, bool flag = false) { throw new NotImplementedException(); }
	public void PlaySFX_2D(FabricManagerExt.SoundEvent ev) { throw new NotImplementedException(); }
	public void PlaySFX_3D(FabricManagerExt.SoundEvent ev, GameObject source) { throw new NotImplementedException(); }
	public void PlayStinger(FabricManagerExt.SoundEvent stinger, FabricManagerExt.SoundEvent nextMusic) { throw new NotImplementedException(); }
	public void ResetAllRunningChange() { throw new NotImplementedException(); }
	public void StopSFX_2D(FabricManagerExt.SoundEvent ev) { throw new NotImplementedException(); }
	public void SwitchAudioListener(AudioListener listener) { throw new NotImplementedException(); }
	public enum SoundEvent
	{
		None, BloxLink_1, BloxLink_2, BloxLink_3, BloxLink_4, BloxLink_5, BloxLink_6, BloxLink_7, BloxLink_8, BloxLink_9, BloxLink_10, BloxLink_11, BloxLink_12, BloxLink_13, BloxLink_14, BloxLink_15, BloxLink_16, BloxLink_17, BloxLink_18, BloxLink_19, BloxLink_20, BloxLink_21, BloxLink_22, BloxLink_23, BloxLink_24, BloxLink_25, BloxAttach, BloxGoldLink, ChainBroke, ChainSuccess, LastTurn, LastTurnWarning, LevelFail, LevelSuccess, LvlEdClic, LvlEdOk, MusicGame, MusicGoldDigger, MusicLast, MusicRainbow, MusicUI, MusicWin, NewRecord, PwrExplode, PwrFreeze, PwrGoldRampWarn, PwrGoldZap, PwrRainbow, PwrScoreMult, PwrSpawn, ScoreAdd, ScoreIn, StartExplosion, SuccessCoins, SuccessPopUp, SuccessPuzzle, SuccessStats, TurnWarning
	}
}

public class HUDGameScreen : UIScreen
{
	public void Tapped() { throw new NotImplementedException(); }
	public void UnTapped() { throw new NotImplementedException(); }
}

public interface IGameData
{
}

public class Language
{
	public static string Get(string key) { throw new NotImplementedException(); }
}

public class LeaderboardManager : MonoBehaviour
{
	public static bool m_DailyChallengeLeaderboard;
	public bool m_RewardsDone;
	public static LeaderboardManager Instance { get { throw new NotImplementedException(); } }
	public void AddScoreOffline(uint levelId, uint score, int rank, float timePlayed, int coins, int arg6, uint arg7, uint arg8) { throw new NotImplementedException(); }
	public uint CoinsEarnedOffline() { throw new NotImplementedException(); }
	public void DiscardOfflineChanges() { throw new NotImplementedException(); }
	public void FailDailyChallenge(uint dailyLevelId, float timePlayed, bool flag) { throw new NotImplementedException(); }
	public void FetchRewardLeaderboard(int resultCode, Hashtable results) { throw new NotImplementedException(); }
	public void PostScore(uint levelId, uint score, int rank, float timePlayed, int coins, uint challengeId, uint dailyLevelId, Callback<uint> onRank, Callback onDone) { throw new NotImplementedException(); }
	public void ShowRewards() { throw new NotImplementedException(); }
}

public class LevelEditorScreen : UIScreen
{
	public void DoQuittingTheScene() { throw new NotImplementedException(); }
	public void ModifyStylesPalette(ReadOnlyCollection<GameObject> palette) { throw new NotImplementedException(); }
}

public class LevelInfo
{
	public static Color BackgroundColor;
	public static List<Color> Colors;
	public static int Difficulty;
	public static uint LevelId;
	public static string LevelName;
	public static bool NAV_LevelPlayed;
	public static int QtyColors;
	public static uint Score;
	public static List<int> Tags;
	public enum Category
	{
		
	}
}

public class LoaderManager : MonoBehaviour
{
	public static LoaderManager Instance { get { throw new NotImplementedException(); } }
	public UnityEngine.Object GetPrefab(string name) { throw new NotImplementedException(); }
}

public class LoadingManager
{
	public class LevelDataSave
	{
		public float mf_CameraRevolverEndAngle;
		public float mf_CameraRevolverEndDist;
	}
}

public class MeshInfos : MonoBehaviour
{
	public MeshFilter[] m_Meshs;
}

public class MoverScript : MonoBehaviour
{
	public void DoElasticMove(Vector3 target, float time, Callback onDone = null) { throw new NotImplementedException(); }
	public void DoLinearMove(Vector3 target, Quaternion rotation, float time, Callback onDone = null) { throw new NotImplementedException(); }
	public void DoShake(Vector3 amount, float time, Callback onDone = null) { throw new NotImplementedException(); }
}

public class MyGameManager : MonoBehaviour
{
	public bool m_ComeFromGame;
	public uint m_CostAttempt;
	public int m_CostLevelDisco;
	public Transform m_CurrentBloxxContainer;
	public LoadingManager.LevelDataSave m_CurrentLevelData;
	public int m_CurrentQuickPlayQty;
	public MyGameManager.TypeScroll m_CurrentScreenPlayCenter;
	public MyGameManager.GameplayMode m_GameplayMode;
	public uint m_IdLevelChallenge;
	public uint m_IdLevelDailyChallenge;
	public int m_IndexCurrentPack;
	public int m_IndexPlaylist;
	public bool m_LevelDiscoveryExist;
	public bool m_LevelPackListUpdate;
	public List<MyGameManager.PlaylistEntry> m_Playlist;
	public int m_PlaylistSelect;
	public float[] m_PuzzleCameraDist;
	public float[] m_PuzzleHeight;
	public float[] m_PuzzleRadius;
	public int m_RemainingAttemptDaily;
	public bool m_ReplayDiscovery;
	public bool m_TopTen;
	public MyGameManager.LevelConfig CurrentLevel { get { throw new NotImplementedException(); } }
	public static MyGameManager Instance { get { throw new NotImplementedException(); } }
	public List<MyGameManager.LevelConfig> LevelsCreated { get { throw new NotImplementedException(); } }
	public List<MyGameManager.LevelConfig> LevelsDiscovery { get { throw new NotImplementedException(); } }
	public List<MyGameManager.PackageConfig> PackagesList { get { throw new NotImplementedException(); } }
	public void AddCurrentLevelDiscovery(uint score) { throw new NotImplementedException(); }
	public void FetchDailyChallenge(Callback callback, int remainingAttempts) { throw new NotImplementedException(); }
	public void FetchLevelPlayList(ulong playlist, Callback onSuccess, Callback onError, Callback onOffline) { throw new NotImplementedException(); }
	public void FetchPackLevelList(Callback callback) { throw new NotImplementedException(); }
	public int GetIndexLevel(uint levelId, List<MyGameManager.LevelConfig> list) { throw new NotImplementedException(); }
	public int GetIndexNameLevel(string levelName, List<MyGameManager.LevelConfig> list) { throw new NotImplementedException(); }
	public int GetIndexPackage(uint packId) { throw new NotImplementedException(); }
	public MyGameManager.LevelConfig GetLevel(uint levelId, List<MyGameManager.LevelConfig> list) { throw new NotImplementedException(); }
	public void InitCheckServer() { throw new NotImplementedException(); }
	public void InitQuickPlay() { throw new NotImplementedException(); }
	public void LoadGame() { throw new NotImplementedException(); }
	public void LoadGameOfficial() { throw new NotImplementedException(); }
	public void NextPlayLevel() { throw new NotImplementedException(); }
	public void NextRandomLevel() { throw new NotImplementedException(); }
	public void PrepareFlurryEvent() { throw new NotImplementedException(); }
	public void ReplayLevel() { throw new NotImplementedException(); }
	public void SaveFromPlaylist(bool flag, Callback<bool> callback) { throw new NotImplementedException(); }
	public void SaveGameCreated() { throw new NotImplementedException(); }
	public void SaveGameDiscovery() { throw new NotImplementedException(); }
	public void SaveLevelFromChallenge(Callback<bool> callback) { throw new NotImplementedException(); }
	public enum GameplayMode
	{
		QuickPlay, Compete, Daily, Discovery, Challenge, Own, Gallery, CreatedLevel
	}
	public class LevelConfig
	{
		public int m_Difficulty;
		public uint m_HighScore;
		public uint m_LevelID;
		public int m_LevelIdVersion;
		public string m_NameLevel;
		public int m_NbFriendChallenge;
		public uint m_NbPlayed;
	}
	public class PackageConfig
	{
		public PackageConfig(uint packId, string name) { throw new NotImplementedException(); }
	}
	public class PlaylistEntry
	{
		public uint m_Cost;
	}
	public enum TypeScroll
	{
		None
	}
}

public class OptionsManager : MonoBehaviour
{
	public bool m_LeftHanded;
	public static OptionsManager Instance { get { throw new NotImplementedException(); } }
}

public class PersistenceManager : MonoBehaviour
{
	public static PersistenceManager Instance { get { throw new NotImplementedException(); } }
	public bool ContainsKey(int key) { throw new NotImplementedException(); }
	public void PersistObject(int key, object value) { throw new NotImplementedException(); }
	public GameObject RetreiveObject(int key, Transform parent) { throw new NotImplementedException(); }
	public object RetreiveObject(int key) { throw new NotImplementedException(); }
}

public class PlayerInfoScreen : MonoBehaviour
{
	public static PlayerInfoScreen Instance { get { throw new NotImplementedException(); } }
	public void LaunchDecrement(uint amount) { throw new NotImplementedException(); }
	public void UpdateInfoPlayerTop() { throw new NotImplementedException(); }
}

public class PopupManager : MonoBehaviour
{
	public static PopupManager Instance { get { throw new NotImplementedException(); } }
	public static void AskConfirmation(PopupManager.MessageConfirm message) { throw new NotImplementedException(); }
	public static void AskConfirmationEditorBuy(PopupManager.MessageEditorBuy message) { throw new NotImplementedException(); }
	public GameObject ShowPopup(ApplicationConfig.POPUP popup, bool flag = false) { throw new NotImplementedException(); }
	public static void ShowPopupMessage(PopupManager.MessageDisplay message) { throw new NotImplementedException(); }
	public struct MessageConfirm
	{
		public Callback s_CallBackNo;
		public Callback s_CallBackYes;
		public string s_Message;
		public string s_MessageListenerConfirmNo;
		public string s_MessageListenerConfirmYes;
		public string s_TextBtnNo;
		public string s_TextBtnYes;
		public string s_Title;
	}
	public struct MessageDisplay
	{
		public Callback m_CallbackEnd;
		public string m_Description;
		public string m_TextBtnConfirm;
	}
	public struct MessageEditorBuy
	{
		public Color m_Color;
		public string m_Material;
		public Callback s_CallBackNo;
		public Callback s_CallBackYes;
		public string s_Message;
		public string s_Title;
	}
	public struct MessageTutorial
	{
		public Callback m_CallbackEnd;
		public string m_Description;
		public string m_Video;
	}
}

public class PowerUpController : MonoBehaviour
{
	public void Activate() { throw new NotImplementedException(); }
	public void Launch(int size) { throw new NotImplementedException(); }
	public void OnBack() { throw new NotImplementedException(); }
	public void OnFront() { throw new NotImplementedException(); }
}

public class PowerUpPool : MonoBehaviour
{
	public static PowerUpPool Instance { get { throw new NotImplementedException(); } }
	public GameObject GetObjectForType(string objectType) { throw new NotImplementedException(); }
	public GameObject GetObjectForType(string objectType, bool onlyPooled) { throw new NotImplementedException(); }
	public void PoolObject(GameObject obj) { throw new NotImplementedException(); }
}

public class ProfileManager : MonoBehaviour
{
	public static ProfileManager Instance { get { throw new NotImplementedException(); } }
	public void Register(IGameData data) { throw new NotImplementedException(); }
	public void ResetData() { throw new NotImplementedException(); }
	public void SaveDataGlobal() { throw new NotImplementedException(); }
	public void SaveGame() { throw new NotImplementedException(); }
	public void SelectProfile(string profileName) { throw new NotImplementedException(); }
	public void Unregister(IGameData data) { throw new NotImplementedException(); }
	public enum ExecutionOrder
	{
		Inventory
	}
}

public class PunchScript : MonoBehaviour
{
	public void DoPunchScale(Vector3 punch, float time) { throw new NotImplementedException(); }
}

public class PushNotifManager : MonoBehaviour
{
	public static PushNotifManager Instance { get { throw new NotImplementedException(); } }
	public void CheckForNotification() { throw new NotImplementedException(); }
}

public class QualityManager : MonoBehaviour
{
	public QualityManager.QualitySet CurrentQuality { get { throw new NotImplementedException(); } }
	public static QualityManager Instance { get { throw new NotImplementedException(); } }
	public float TimeProcess { get { throw new NotImplementedException(); } }
	public enum QualitySet
	{
		highQuality
	}
}

public class RefManager : MonoBehaviour
{
	public BasePuzzle m_BasePuzzle;
	public Camera m_Camera;
	public Camera_Background m_CameraBackground;
	public Transform m_CameraTransform;
	public Material m_GoldLinked;
	public Material m_GoldMaterial;
	public HUDGameScreen m_HUDGameScreen;
	public Transform m_RedLineTransform;
	public Quaternion m_RotationRefQuaternion;
	public Transform m_RotationRefTransform;
	public ParticleEmitter m_ScoreParticle;
	public SpriteText m_ScoreText;
	public Material m_TrailMaterial;
	public SpriteText m_TurnCountText;
	public static RefManager Instance { get { throw new NotImplementedException(); } }
}

public class ScriptButtonScroll : MonoBehaviour
{
	public MainMenuScreen m_Screen;
}

public class ScrollButtonInfo : MonoBehaviour
{
	public string m_TextButton;
}

public class ServerRequestManager : MonoBehaviour
{
	public const uint CLT_ERROR_NO_ERROR_BLOCK_FROM_SVR = 90001;
	public const uint CLT_ERROR_NO_ERROR_ID_FROM_SVR = 90002;
	public const uint CLT_ERROR_NO_NET_ACCESS = 90003;
	public const uint CLT_ERROR_SERVER_TIMEOUT = 90004;
	public static string m_BloxxIcon;
	public static string m_HostName;
	public const int SUCCESS = 1;
	public const uint SVR_ERROR_SESSION_WRONG = 4;
	public string DevideId { get { throw new NotImplementedException(); } }
	public static ServerRequestManager Instance { get { throw new NotImplementedException(); } }
	public bool NetIsAccessible { get { throw new NotImplementedException(); } }
	public string SessionId { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public void SendRequest(string action, Hashtable parameters, Callback<int, object> callback, bool flag1, bool flag2 = true) { throw new NotImplementedException(); }
	public void SendSecuredRequest(string action, Hashtable parameters, Callback<int, object> callback, bool flag1, bool flag2) { throw new NotImplementedException(); }
}

public class ShopManager : MonoBehaviour
{
	public ShopManager.TypeShopRegular m_CurrentShopRegular;
	public List<ShopManager.ShopItem> m_ItemList;
	public int[] m_SavingChallengeRewards;
	public int FirstFlurryPurchases { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public static ShopManager Instance { get { throw new NotImplementedException(); } }
	public void BuyColorPack(string packId) { throw new NotImplementedException(); }
	public void BuySomethingWithTimePad(ShopManager.PurchaseRequestItem item, Callback onDone) { throw new NotImplementedException(); }
	public void BuySomethingWithTimePad(string category, string subType, string subId, string colorId, string price, string receipt, Callback onDone) { throw new NotImplementedException(); }
	public void FetchShopList() { throw new NotImplementedException(); }
	public int GetLevelPrice(int difficulty) { throw new NotImplementedException(); }
	public uint GetSavingChallengePrice(int tier) { throw new NotImplementedException(); }
	public enum Category
	{
		powerups, levelpacks, colors, coins
	}
	public class ColorPack : ShopManager.ShopItem
	{
		public ColorPack(ShopManager.Category category, string packId, string name, string description, int price, List<ShopManager.Rebate> rebates, Color[] colors, string[] textures, bool owned) { throw new NotImplementedException(); }
		public Color[] m_Colors;
		public string m_PackName;
		public string[] m_Textures;
	}
	public class PurchaseRequestItem
	{
		public PurchaseRequestItem(string category, string subType, string subId, string colorId, string price, string receipt) { throw new NotImplementedException(); }
		public string m_Category;
		public string m_ColorId;
		public string m_Price;
		public string m_receipt;
		public string m_SubId;
		public string m_SubType;
	}
	public class Rebate
	{
		public string m_BeginDate;
		public string m_EndDate;
		public float m_SalePercent;
	}
	public class ShopItem
	{
		public ShopManager.Category m_CategoryID;
		public string m_Description;
		public string m_ItemID;
		public string m_ItemName;
		public int m_Price;
		public List<ShopManager.Rebate> m_Rebates;
	}
	public enum TypeShopRegular
	{
		Power, Level, Bloxx, None
	}
}

public abstract class SplashScreenNextAction
{
	public abstract void Execute();
}

public class StyleSheet : MonoBehaviour
{
	public Camera CameraSheet { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public bool DisplayComplete { get { throw new NotImplementedException(); } }
	public void SetCameraRecursivly(Camera camera) { throw new NotImplementedException(); }
}

public enum TBlockColor
{
	BaseColor
}

public enum TBlockUsage
{
	PlacedOnCanvas
}

public class TextUP : MonoBehaviour
{
	public void DestroyThat() { throw new NotImplementedException(); }
	public void StartMove(uint score, Color color) { throw new NotImplementedException(); }
}

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager Instance { get { throw new NotImplementedException(); } }
	public bool ShowTuto(TutorialManager.Steps step, Callback onDone) { throw new NotImplementedException(); }
	public enum Steps
	{
		Linking, PowerUp, RotationSpeed, PowerUpsPopup, Coins
	}
}

public class Tweaker : MonoBehaviour
{
	public int[] m_ChainToAddPowerUp;
	public float m_freezeBoostMaxDuration;
	public float m_freezeBoostMinDuration;
	public float m_freezeDuration;
	public float m_goldTimer;
	public float m_goldTimerBoostMax;
	public float m_goldTimerBoostMin;
	public Block.BlockType[] m_PowerUpBase;
	public int m_PowerUpMaxBoost;
	public int m_PowerUpMinBoost;
	public Block.BlockType[] m_PowerUpOrder;
	public float[] m_PuzzleCameraDist;
	public float[] m_PuzzleHeight;
	public float[] m_PuzzleRadius;
	public float[] m_SurpriseProbability;
	public int mn_ChainToSlow;
	public static Tweaker Instance { get { throw new NotImplementedException(); } }
}

public class UIScreen : ControllerBloxx
{
	protected Camera mCamera;
	protected virtual void Awake() { throw new NotImplementedException(); }
	public virtual void HideScreen() { throw new NotImplementedException(); }
	protected virtual void OnDestroy() { throw new NotImplementedException(); }
	protected void PlayButtonSfx() { throw new NotImplementedException(); }
	public virtual void ShowScreen() { throw new NotImplementedException(); }
	protected virtual void UnlockScreen() { throw new NotImplementedException(); }
}

