/*
 * \file AnimationEvents.cs
 * \brief Contains definition of AnimationEvents class.
 */
using UnityEngine;

/*! \class AnimationEvents
 *  \brief The events of a popup's animation clip m_Clip: as the clip plays (from Start), each method of m_Methods is
 *  sent to the GameObject when the clip's time passes its time in m_Times. A jump of the clip's time (a skip sets
 *  it) sends none of the events it jumps over, as in Unity.
 */
public class AnimationEvents : MonoBehaviour
{
	public Animation m_Animation;
	public string m_Clip;
	public string[] m_Methods;
	public float[] m_Times;

	private float m_Last;

	void Start()
	{
		m_Animation.Play(m_Clip);
		m_Last = m_Animation[m_Clip].time;
	}

	void Update()
	{
		AnimationState vState = m_Animation[m_Clip];
		if (vState.time != m_Last)
		{
			m_Last = vState.time;
		}
		float vNow = m_Last + Time.deltaTime;
		vState.time = vNow;
		for (int i = 0; i < m_Methods.Length; i++)
		{
			if (m_Times[i] > m_Last && m_Times[i] <= vNow)
			{
				gameObject.SendMessage(m_Methods[i]);
			}
		}
		m_Last = vNow;
	}
}
