// Stand-in for the FingerGestures 2.x DragGestureRecognizer (no touch reading): raises OnDragBegin/OnDragMove/OnDragEnd for a drag the host reports.
using System;
using UnityEngine;

public class DragGestureRecognizer : MonoBehaviour
{
	public event GestureEventHandler<DragGestureRecognizer> OnDragBegin;
	public event GestureEventHandler<DragGestureRecognizer> OnDragMove;
	public event GestureEventHandler<DragGestureRecognizer> OnDragEnd;

	bool m_Dragging = false;

	/// <summary>Current finger position (screen pixels).</summary>
	public Vector2 Position { get; private set; }
	/// <summary>Where the drag began.</summary>
	public Vector2 StartPosition { get; private set; }
	/// <summary>Move since the previous drag event.</summary>
	public Vector2 MoveDelta { get; private set; }

	#region Host side
	/// <summary>
	/// Begins a drag at i_StartPosition. Each Recognize call raises its event only while the recognizer is
	/// enabled and its GameObject active in the hierarchy (otherwise a drag in progress is cancelled); returns whether it did.
	/// </summary>
	public bool RecognizeDragBegin(Vector2 i_StartPosition)
	{
		if (!IsListening())
			return false;
		m_Dragging = true;
		StartPosition = i_StartPosition;
		Position = i_StartPosition;
		MoveDelta = Vector2.zero;
		Raise(OnDragBegin);
		return true;
	}

	/// <summary>The finger of the drag in progress moved to i_Position.</summary>
	public bool RecognizeDragMove(Vector2 i_Position)
	{
		if (!IsListening() || !m_Dragging)
			return false;
		MoveDelta = i_Position - Position;
		Position = i_Position;
		Raise(OnDragMove);
		return true;
	}

	/// <summary>The drag in progress ends at i_Position.</summary>
	public bool RecognizeDragEnd(Vector2 i_Position)
	{
		if (!IsListening() || !m_Dragging)
			return false;
		m_Dragging = false;
		MoveDelta = i_Position - Position;
		Position = i_Position;
		Raise(OnDragEnd);
		return true;
	}
	#endregion

	bool IsListening()
	{
		if (enabled && gameObject.activeInHierarchy)
			return true;
		m_Dragging = false;
		return false;
	}

	void Raise(GestureEventHandler<DragGestureRecognizer> i_Handler)
	{
		if (i_Handler != null)
			i_Handler(this);
	}
}
