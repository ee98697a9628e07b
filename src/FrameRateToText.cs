/*
 * Hides the text object and all its children when the component starts.
 */
using UnityEngine;

public class FrameRateToText : MonoBehaviour 
{
	public SpriteText m_Text;
	
	int fps = 0;
	int lastFps = 0;
	float timeA;

	void Start()
	{	
		m_Text.gameObject.SetActiveRecursively(false);
	}
}
