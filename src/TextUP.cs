/*
 * \file TextUP.cs
 * \brief Contains definition of TextUP class.
 */
using System.Collections;
using UnityEngine;

/*! \class TextUP
 *  \brief The score of a chain flying to the level's score: when it lands the score counts it, then it goes back
 *  to the pool.
 */
public class TextUP : MonoBehaviour
{
	public float m_Time = 0.6f;

	public void StartMove(uint i_Score, Color i_Color)
	{
		StopAllCoroutines();
		StartCoroutine(Move(i_Score, i_Color));
	}

	/*! \brief Stops the flight without scoring and pools the text. */
	public void DestroyThat()
	{
		StopAllCoroutines();
		PowerUpPool.Instance.PoolObject(gameObject);
	}

	private IEnumerator Move(uint i_Score, Color i_Color)
	{
		Vector3 vStart = transform.position;
		for (float vTime = 0f; vTime < m_Time; )
		{
			yield return null;
			vTime += Time.deltaTime;
			transform.position = Vector3.Lerp(vStart, RefManager.Instance.m_ScoreText.transform.position, vTime / m_Time);
		}
		BasePuzzle vPuzzle = RefManager.Instance.m_BasePuzzle;
		vPuzzle.GetComponent<LevelScore>().AddScore(i_Score, i_Color);
		vPuzzle.RemoveTextUp(this);
		DestroyThat();
	}
}
