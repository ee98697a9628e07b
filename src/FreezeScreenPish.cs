/*
 * Fades a sprite in over 0.3 seconds and out over 1 second using a coroutine that changes only the
 * alpha of a cached colour. StartAction runs the fade in. StopAction runs the fade out, and with
 * i_Violent first hides the renderer at once. Both share progress fields, which UpdatePercent
 * advances by frame time.
 */
using UnityEngine;
using System.Collections;

public class FreezeScreenPish : MonoBehaviour 
{
	private PackedSprite m_Sprite;
	private MeshRenderer m_Renderer;
	private Color m_Color;
	
	private float m_lastRealTime,m_time,m_runningTime,m_percentage;

	void Awake()
	{
		m_Sprite = GetComponent<PackedSprite>();
		m_Renderer = GetComponent<MeshRenderer>();	
		m_Color = m_Sprite.Color;	
	}

	/// <summary>
	/// With restart true, the running fade stops but its elapsed time is kept, so the new fade in
	/// resumes from that progress.
	/// </summary>
	public void StartAction(bool restart)
	{
		if (!restart)
		{
			m_percentage = 0;
			m_runningTime = 0;
		}
		else
		{
			StopCoroutine("EaseUpdate");
		}
		m_time = 0.3f;
		StartCoroutine("EaseUpdate",false);
	}
	
	public void StopAction(bool i_Violent)
	{
		if (i_Violent)
		{
			StopAllCoroutines();	
			m_Renderer.enabled = false;
		}
		// A fade in still running stops, so the two fades do not fight over the alpha.
		StopCoroutine("EaseUpdate");
		m_time = 1;
		m_percentage = 0;
		m_runningTime = 0;
		StartCoroutine("EaseUpdate",true);
	}

	IEnumerator EaseUpdate(bool reverse) 
	{
		if(!reverse)
		{
			m_Renderer.enabled = true;
			while (m_percentage < 1)
			{
				yield return 0;
	            m_Color.a = Mathf.Lerp(0,1,m_percentage);
				m_Sprite.Color = m_Color;
				UpdatePercent();
			}
		}
		else
		{
			while (m_percentage < 1)
			{
				yield return 0;
	            m_Color.a = Mathf.Lerp(1,0,m_percentage);
				m_Sprite.Color = m_Color;
				UpdatePercent();
			}
			m_Renderer.enabled = false;
		}
    }

	void UpdatePercent()
	{
		m_runningTime += Time.deltaTime;
		// Progress can pass 1; at 60 fps a 0.3-second fade ends after about 18 frames.
		m_percentage = m_runningTime / m_time;
	}
}
