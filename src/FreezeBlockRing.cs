/*
 * On every enable, plays the animation, then after 2.5 seconds hands this object back to the
 * power-up pool.
 */
using UnityEngine;
using System.Collections;

public class FreezeBlockRing : MonoBehaviour 
{
	public Animation m_Anim;

	void OnEnable()
	{
		StartCoroutine("PlayEmitter");
	}

	IEnumerator PlayEmitter()
	{
		m_Anim.Play();
		yield return new WaitForSeconds(2.5f);
		PowerUpPool.Instance.PoolObject(gameObject);
	}
}
