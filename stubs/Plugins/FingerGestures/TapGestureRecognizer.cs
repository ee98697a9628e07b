// Stand-in for the FingerGestures 2.x TapGestureRecognizer (no touch reading): raises OnTap for taps the host reports.
using System;
using UnityEngine;

public class TapGestureRecognizer : MonoBehaviour
{
	public event GestureEventHandler<TapGestureRecognizer> OnTap;

	/// <summary>Screen position of the last tap.</summary>
	public Vector2 Position { get; private set; }

	#region Host side
	/// <summary>
	/// A tap at i_Position (screen pixels). Raises OnTap only while the recognizer is enabled and its
	/// GameObject active in the hierarchy; returns whether it did.
	/// </summary>
	public bool RecognizeTap(Vector2 i_Position)
	{
		if (!enabled || !gameObject.activeInHierarchy)
			return false;
		Position = i_Position;
		GestureEventHandler<TapGestureRecognizer> vHandler = OnTap;
		if (vHandler != null)
			vHandler(this);
		return true;
	}
	#endregion
}
