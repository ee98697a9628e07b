/*
 * When disabled, puts the shared gold material back on the renderer.
 */
using UnityEngine;

public class MeshGoldPoolHelper : MonoBehaviour 
{
	void OnDisable()
	{
		renderer.material = RefManager.Instance.m_GoldMaterial;	
	}
}
