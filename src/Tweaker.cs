/*
 * \file Tweaker.cs
 * \brief Contains definition of Tweaker class.
 */
using UnityEngine;

/*! \class Tweaker
 *  \brief The gameplay tuning values: a level's game scene starts from them.
 */
public class Tweaker : MonoBehaviour
{
	#region Power-ups
	/// <summary>The power-ups a level starts with (a SurprisePower turns into one of the others).</summary>
	public Block.BlockType[] m_PowerUpBase = { Block.BlockType.SurprisePower, Block.BlockType.SurprisePower };
	/// <summary>Chances in percent of Explosive, GoldZap, TimeFreeze, Rainbow and Multiplier for a surprise.</summary>
	public float[] m_SurpriseProbability = { 30f, 25f, 20f, 10f, 15f };
	/// <summary>Chain lengths that spawn the power-up at the same index of m_PowerUpOrder, ascending.</summary>
	public int[] m_ChainToAddPowerUp = { 5, 7, 9, 11, 13 };
	public Block.BlockType[] m_PowerUpOrder = { Block.BlockType.Explosive, Block.BlockType.GoldZap, Block.BlockType.TimeFreeze, Block.BlockType.Multiplier, Block.BlockType.Rainbow };
	/// <summary>Link positions past which a power-up fires boosted.</summary>
	public int m_PowerUpMinBoost = 4;
	public int m_PowerUpMaxBoost = 8;
	public float m_freezeDuration = 3f;
	public float m_freezeBoostMinDuration = 4.5f;
	public float m_freezeBoostMaxDuration = 6f;
	public float m_goldTimer = 5f;
	public float m_goldTimerBoostMin = 6.5f;
	public float m_goldTimerBoostMax = 8f;
	#endregion

	/// <summary>A chain at least this long slows the camera down.</summary>
	public int mn_ChainToSlow = 8;

	#region Puzzle sizes
	/// <summary>Cylinder radius, half height and camera distance (z) by level size: under 100 blocks, then every 50 more.</summary>
	public float[] m_PuzzleRadius = { 6f, 7f, 8f, 9f, 10f, 11f, 12f };
	public float[] m_PuzzleHeight = { 3f, 4f, 5f, 6f, 7f, 8f, 9f };
	public float[] m_PuzzleCameraDist = { -20f, -23f, -26f, -29f, -32f, -35f, -38f };
	#endregion

	private static Tweaker m_Instance;

	public static Tweaker Instance
	{
		get { return m_Instance; }
	}

	void Awake()
	{
		m_Instance = this;
	}
}
