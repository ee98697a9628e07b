/*
 * Keeps a per-puzzle total and a separate displayed score that AddScore raises and writes to the
 * shared score text. At high quality, each AddScore also punches the text's scale and starts score
 * particles, and a coroutine switches the particles off 0.8 seconds later. A new call restarts
 * that timer. Reset and LevelEnd stop the timer and particles, and LevelEnd shows the total.
 */
using UnityEngine;
using System.Collections;

public class LevelScore : MonoBehaviour 
{
	uint ScoreTotal;
	uint ScoreShown;
	uint ScoreToShown;
	
	bool m_IsRunning;
	
	//Particule
	ParticleAnimator m_Particule;
	
	FabricManagerExt m_AudioManager;
	
	public void Reset()
	{
		ScoreTotal = 0;
		ScoreShown = 0;
		ScoreToShown = 0;
		// Groups thousands and still prints 0 for zero, so 1234567 shows as "1,234,567".
		RefManager.Instance.m_ScoreText.Text = ScoreToShown.ToString("##,###,###,##0");
		if (m_IsRunning)
		{
			StopCoroutine("UpdateScore");
			m_IsRunning = false;
		}
		RefManager.Instance.m_ScoreParticle.emit = false;
	}
	
	public float GetScore()
	{
		return ScoreTotal;
	}

	public void AddPuzzleScore(uint i_Points)
	{
		ScoreTotal += i_Points;
	}
	
	public void AddScore(uint i_Points,Color i_Color)
	{
		ScoreToShown += i_Points;
		
		// On an inactive object the value still grows, but no text, particles or sound are
		// updated.
		if (!gameObject.active)
			return;
		
		//particle color
		Color[] colors = new Color[m_Particule.colorAnimation.Length];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = i_Color;
		}
		m_Particule.colorAnimation = colors;
		
		RefManager.Instance.m_ScoreText.Text = ScoreToShown.ToString("##,###,###,##0");
		if (m_IsRunning)
		{
			StopCoroutine("UpdateScore"); 
		}
		
		if (QualityManager.Instance.CurrentQuality == QualityManager.QualitySet.highQuality && gameObject.active)
		{
			//PunchSclae
			RefManager.Instance.m_ScoreText.gameObject.GetComponent<PunchScript>().DoPunchScale(new Vector3(1.0f,1.0f,0),0.8f);
			//Particule
			RefManager.Instance.m_ScoreParticle.emit = true;
			
			StartCoroutine("UpdateScore"); 
			m_IsRunning = true;
		}
		
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.ScoreAdd);
	}

	void OnDestroy()
	{
		m_AudioManager = null;	
	}
	
	void Start() 
	{
		m_Particule = RefManager.Instance.m_ScoreParticle.GetComponent<ParticleAnimator>();
		RefManager.Instance.m_ScoreText.Text = ScoreToShown.ToString("##,###,###,##0");
		m_AudioManager = FabricManagerExt.Instance;
	}

	IEnumerator UpdateScore()
	{
		yield return new WaitForSeconds(0.8f);
		m_IsRunning = false;
		RefManager.Instance.m_ScoreParticle.emit = false;
	}

	public void LevelEnd()
	{
		ScoreShown = ScoreTotal;
		
		StopAllCoroutines();
		RefManager.Instance.m_ScoreParticle.emit = false;
		RefManager.Instance.m_ScoreText.Text = ScoreShown.ToString("##,###,###,##0");
	}
}
