/*
 * \file ComboManager.cs
 * \brief Contains definition of ComboManager class.
 */
using System.Collections;
using UnityEngine;

/*! \class ComboManager
 *  \brief Scores the links. The cubes of a link (a gold block weighs 4, a block taken by a blast 1) score
 *  m_PointsPerCube x n(n+1)/2 for a weight n, times the combo: the count of links scored in a row, each within
 *  m_HotStreakTime seconds of the last. A broken link ends the combo.
 */
public class ComboManager : MonoBehaviour
{
	public int m_PointsPerCube = 10;
	public float m_HotStreakTime = 5f;

	private static ComboManager m_Instance;
	private int m_Cubes;
	private int m_Combo;

	public static ComboManager Instance
	{
		get { return m_Instance; }
	}

	public int GetCombo
	{
		get { return m_Combo; }
	}

	void Awake()
	{
		m_Instance = this;
	}

	public void AddCube(bool i_Linked, int i_Count)
	{
		m_Cubes += i_Count;
	}

	/*! \brief The score of the link that ends; it counts in the combo. */
	public float GetLinkScore()
	{
		if (m_Cubes == 0)
		{
			return 0f;
		}
		m_Combo++;
		float vScore = m_PointsPerCube * m_Cubes * (m_Cubes + 1) / 2f * m_Combo;
		m_Cubes = 0;
		StopHotStreakTimer();
		StartCoroutine("HotStreakTimer");
		return vScore;
	}

	public void FailLink()
	{
		m_Cubes = 0;
		m_Combo = 0;
		StopHotStreakTimer();
	}

	public void StopHotStreakTimer()
	{
		StopCoroutine("HotStreakTimer");
	}

	private IEnumerator HotStreakTimer()
	{
		yield return new WaitForSeconds(m_HotStreakTime);
		m_Combo = 0;
	}
}
