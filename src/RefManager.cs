/*
 * \file RefManager.cs
 * \brief Contains definition of RefManager class.
 */
using UnityEngine;

/*! \class RefManager
 *  \brief The objects of the game scene that the puzzle, its blocks and the victory popups reach.
 */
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

	private static RefManager m_Instance;

	public static RefManager Instance
	{
		get { return m_Instance; }
	}

	void Awake()
	{
		m_Instance = this;
	}
}
