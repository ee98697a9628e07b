// Stand-in for FingerGestures 2.x (no touch reading): the global gesture events the scripts subscribe to, raised for the
// gestures the host (the start or a test) reports.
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

	static bool s_Dragging = false;
	static Vector2 s_DragPosition;

	#region Host side
	/// <summary>A tap at i_Position (screen pixels).</summary>
	public static void RecognizeTap(Vector2 i_Position)
	{
		if (OnTap != null)
			OnTap(i_Position);
	}

	/// <summary>Begins a drag at i_StartPosition.</summary>
	public static void RecognizeDragBegin(Vector2 i_StartPosition)
	{
		s_Dragging = true;
		s_DragPosition = i_StartPosition;
		if (OnDragBegin != null)
			OnDragBegin(i_StartPosition, i_StartPosition);
	}

	/// <summary>The finger of the drag in progress moved to i_Position: raised with the move since the previous drag event.</summary>
	public static void RecognizeDragMove(Vector2 i_Position)
	{
		if (!s_Dragging)
			return;
		Vector2 vDelta = i_Position - s_DragPosition;
		s_DragPosition = i_Position;
		if (OnDragMove != null)
			OnDragMove(i_Position, vDelta);
	}

	/// <summary>The drag in progress ends at i_Position.</summary>
	public static void RecognizeDragEnd(Vector2 i_Position)
	{
		if (!s_Dragging)
			return;
		s_Dragging = false;
		if (OnDragEnd != null)
			OnDragEnd(i_Position);
	}

	/// <summary>Two fingers at i_FingerPos1 and i_FingerPos2 pinch by i_Delta (pixels; positive spreads them).</summary>
	public static void RecognizePinchMove(Vector2 i_FingerPos1, Vector2 i_FingerPos2, float i_Delta)
	{
		if (OnPinchMove != null)
			OnPinchMove(i_FingerPos1, i_FingerPos2, i_Delta);
	}

	/// <summary>Removes every handler of the global events (between test runs).</summary>
	public static void ClearEvents()
	{
		OnTap = null;
		OnDragBegin = null;
		OnDragMove = null;
		OnDragEnd = null;
		OnPinchMove = null;
		s_Dragging = false;
	}
	#endregion
}
