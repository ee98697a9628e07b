// Stand-in for FingerGestures 2.x (no touch reading): the global gesture events the scripts subscribe to; nothing raises them.
using System;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void TapEventHandler(Vector2 fingerPos);
	public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndEventHandler(Vector2 fingerPos);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);

	public static event TapEventHandler OnTap;
	public static event DragBeginEventHandler OnDragBegin;
	public static event DragMoveEventHandler OnDragMove;
	public static event DragEndEventHandler OnDragEnd;
	public static event PinchMoveEventHandler OnPinchMove;

	#region Host side
	/// <summary>Removes every handler of the global events (between test runs).</summary>
	public static void ClearEvents()
	{
		OnTap = null;
		OnDragBegin = null;
		OnDragMove = null;
		OnDragEnd = null;
		OnPinchMove = null;
	}
	#endregion
}
