/*
 * On disable, restores unit scale and returns the object to the power-up pool, if one exists.
 */
using UnityEngine;

public class PackedSpritePoolHelper : MonoBehaviour 
{
	void OnDisable()
	{
		transform.localScale = Vector3.one;
		if (PowerUpPool.Instance != null)
			PowerUpPool.Instance.PoolObject(gameObject);
		
	}
}
