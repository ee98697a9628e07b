// Stand-in for FingerGestures 2.x (no touch reading): the global gesture events, raised by the host (the start or a test).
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
	public static void RaiseTap(Vector2 i_FingerPos)
	{
		TapEventHandler vHandler = OnTap;
		if (vHandler != null)
			vHandler(i_FingerPos);
	}

	public static void RaiseDragBegin(Vector2 i_FingerPos, Vector2 i_StartPos)
	{
		DragBeginEventHandler vHandler = OnDragBegin;
		if (vHandler != null)
			vHandler(i_FingerPos, i_StartPos);
	}

	public static void RaiseDragMove(Vector2 i_FingerPos, Vector2 i_Delta)
	{
		DragMoveEventHandler vHandler = OnDragMove;
		if (vHandler != null)
			vHandler(i_FingerPos, i_Delta);
	}

	public static void RaiseDragEnd(Vector2 i_FingerPos)
	{
		DragEndEventHandler vHandler = OnDragEnd;
		if (vHandler != null)
			vHandler(i_FingerPos);
	}

	public static void RaisePinchMove(Vector2 i_FingerPos1, Vector2 i_FingerPos2, float i_Delta)
	{
		PinchMoveEventHandler vHandler = OnPinchMove;
		if (vHandler != null)
			vHandler(i_FingerPos1, i_FingerPos2, i_Delta);
	}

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
