/*
 * \file PunchScript.cs
 * \brief Contains definition of PunchScript class.
 */
using System.Collections;
using UnityEngine;

/*! \class PunchScript
 *  \brief Punches the scale of its object: it swells by the punch and settles back to its resting scale.
 */
public class PunchScript : MonoBehaviour
{
	private Vector3 m_Scale;
	private bool m_HasScale;

	public void DoPunchScale(Vector3 i_Punch, float i_Time)
	{
		if (!m_HasScale)
		{
			m_Scale = transform.localScale;
			m_HasScale = true;
		}
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		StopAllCoroutines();
		StartCoroutine(Punch(i_Punch, i_Time));
	}

	void OnDisable()
	{
		if (m_HasScale)
		{
			transform.localScale = m_Scale;
		}
	}

	private IEnumerator Punch(Vector3 i_Punch, float i_Time)
	{
		for (float vTime = 0f; vTime < i_Time; )
		{
			yield return null;
			vTime += Time.deltaTime;
			float vProgress = Mathf.Clamp01(vTime / i_Time);
			transform.localScale = m_Scale + i_Punch * (Mathf.Sin(vProgress * Mathf.PI) * (1f - vProgress));
		}
		transform.localScale = m_Scale;
	}
}
