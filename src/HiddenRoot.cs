using UnityEngine;

public class HiddenRoot : MonoBehaviour 
{
	
	// Use this for initialization
	void Awake () 
	{
		// Deactivates this object and all its children when it loads, so the whole tree starts
		// hidden.
		gameObject.SetActiveRecursively(false);
	}
}
