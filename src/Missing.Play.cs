// Temporary (Play): the game's own members that a later issue writes for real. Every body throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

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

public class HUDGameScreen : UIScreen
{
	public void Tapped() { throw new NotImplementedException(); }
	public void UnTapped() { throw new NotImplementedException(); }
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

public partial class MyGameManager
{
	public MyGameManager.LevelConfig CurrentLevel { get { throw new NotImplementedException(); } }
	public void NextPlayLevel() { throw new NotImplementedException(); }
	public void NextRandomLevel() { throw new NotImplementedException(); }
}

public partial class ShopManager
{
	public int GetLevelPrice(int difficulty) { throw new NotImplementedException(); }
}
