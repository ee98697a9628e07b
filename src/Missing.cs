// Temporary: the game's own types that later issues write for real. Every body throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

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

public class HUDGameScreen : UIScreen
{
	public void Tapped() { throw new NotImplementedException(); }
	public void UnTapped() { throw new NotImplementedException(); }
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

public partial class MyGameManager
{
	public MyGameManager.LevelConfig CurrentLevel { get { throw new NotImplementedException(); } }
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
	public void NextPlayLevel() { throw new NotImplementedException(); }
	public void NextRandomLevel() { throw new NotImplementedException(); }
	public void PrepareFlurryEvent() { throw new NotImplementedException(); }
	public void ReplayLevel() { throw new NotImplementedException(); }
	public void SaveFromPlaylist(bool flag, Callback<bool> callback) { throw new NotImplementedException(); }
	public void SaveGameCreated() { throw new NotImplementedException(); }
	public void SaveGameDiscovery() { throw new NotImplementedException(); }
	public void SaveLevelFromChallenge(Callback<bool> callback) { throw new NotImplementedException(); }
	public partial class PackageConfig
	{
		public PackageConfig(uint packId, string name) { throw new NotImplementedException(); }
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

public class PunchScript : MonoBehaviour
{
	public void DoPunchScale(Vector3 punch, float time) { throw new NotImplementedException(); }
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

