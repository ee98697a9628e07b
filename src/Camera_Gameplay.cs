/*
 * \file Camera_Gameplay.cs
 * \brief Contains definition of Camera_Gameplay class.
 */
using System.Collections;
using UnityEngine;

/*! \class Camera_Gameplay
 *  \brief The gameplay camera: it revolves around the cylinder, looking at its axis, and tells the puzzle each lap.
 *
 * A lap takes m_LapTime seconds at speed 1; a long chain slows it down a step, a broken chain speeds it up a
 * step. Pacing and a time freeze stop it for a while (the freeze behind its screen overlay). When the puzzle is
 * won the camera moves to the level's end angle and distance, then plays the win animation's second step and ends
 * it. The victory popups strafe the camera sideways, and once zoomed out let the player turn it and pinch it.
 */
public class Camera_Gameplay : MonoBehaviour
{
	/// <summary>z of the camera at angle 0 (negative: the camera is in front of the cylinder).</summary>
	public float m_DistCam = -20f;
	public float m_Radius;
	/// <summary>Laps done.</summary>
	public int m_Turn;
	public float mCamera_Revolver_EndAngleOffset;
	public float mCamera_Revolver_EndDistance;

	public float m_LapTime = 12f;
	public float m_Speed = 1f;
	public float m_SpeedStep = 0.2f;
	public float m_MinSpeed = 0.6f;
	public float m_MaxSpeed = 1.4f;
	public float m_WinMoveTime = 1.5f;
	public float m_DragSpeed = 0.25f;
	public float m_PinchSpeed = 0.05f;
	public FreezeScreenPish m_FreezeScreen;

	private float m_Angle;
	private float m_LapAngle;
	private float m_Distance;
	private float m_Strafe;
	private float m_FreezeTime;
	private float m_PacingTime;
	private bool m_Revolving;
	private bool m_Zoom = true;
	private int m_MaxLap;

	void Update()
	{
		float vDelta = Time.deltaTime;
		if (m_PacingTime > 0f)
		{
			m_PacingTime -= vDelta;
			if (m_PacingTime <= 0f)
			{
				RefManager.Instance.m_BasePuzzle.PacingEnd();
			}
		}
		if (m_FreezeTime > 0f)
		{
			m_FreezeTime -= vDelta;
			if (m_FreezeTime <= 0f)
			{
				m_FreezeScreen.StopAction(false);
			}
		}
		if (!m_Revolving || m_PacingTime > 0f || m_FreezeTime > 0f)
		{
			return;
		}
		float vStep = 360f / m_LapTime * m_Speed * vDelta;
		m_Angle += vStep;
		m_LapAngle += vStep;
		Place();
		if (m_LapAngle >= 360f)
		{
			m_LapAngle -= 360f;
			m_Turn++;
			if (RefManager.Instance.m_BasePuzzle.NotifyRotation())
			{
				ShowTurn();
			}
		}
	}

	#region Play
	public void StartPuzzle(int i_MaxLap)
	{
		m_MaxLap = i_MaxLap;
		m_Turn = 0;
		m_LapAngle = 0f;
		m_Speed = 1f;
		m_Distance = m_DistCam;
		m_Revolving = true;
		ShowTurn();
	}

	/*! \brief Back to the start of the level: angle 0, first lap, normal speed, the turn marks white. */
	public void Reset()
	{
		StopAllCoroutines();
		EndPuzzle();
		m_Angle = 0f;
		m_LapAngle = 0f;
		m_Turn = 0;
		m_Speed = 1f;
		m_Strafe = 0f;
		m_Distance = m_DistCam;
		Place();
		RefManager.Instance.m_RedLineTransform.GetComponent<PackedSprite>().Color = Color.white;
		RefManager.Instance.m_TurnCountText.Color = Color.white;
		ShowTurn();
	}

	public void Pacing(float i_Time)
	{
		m_PacingTime = i_Time;
	}

	public void SlowLevel()
	{
		m_Speed = Mathf.Max(m_MinSpeed, m_Speed - m_SpeedStep);
	}

	public void FastLevel()
	{
		m_Speed = Mathf.Min(m_MaxSpeed, m_Speed + m_SpeedStep);
	}

	/*! \brief Stops the camera for i_Duration seconds (a running freeze lasts the longer of the two). */
	public void FreezeLevel(float i_Duration)
	{
		m_FreezeScreen.StartAction(m_FreezeTime > 0f);
		m_FreezeTime = Mathf.Max(m_FreezeTime, i_Duration);
	}

	public void EndPuzzle()
	{
		m_Revolving = false;
		m_PacingTime = 0f;
		if (m_FreezeTime > 0f)
		{
			m_FreezeTime = 0f;
			m_FreezeScreen.StopAction(true);
		}
	}

	public void EndPuzzleSuccess()
	{
		EndPuzzle();
		StartCoroutine(WinAnimation());
	}

	private IEnumerator WinAnimation()
	{
		float vStartAngle = m_Angle;
		float vStartDistance = m_Distance;
		for (float vTime = 0f; vTime < m_WinMoveTime; )
		{
			yield return null;
			vTime += Time.deltaTime;
			float vProgress = Mathf.SmoothStep(0f, 1f, vTime / m_WinMoveTime);
			m_Angle = Mathf.LerpAngle(vStartAngle, mCamera_Revolver_EndAngleOffset, vProgress);
			m_Distance = Mathf.Lerp(vStartDistance, mCamera_Revolver_EndDistance, vProgress);
			Place();
		}
		RefManager.Instance.m_BasePuzzle.PlayWinStepTwo();
		yield return new WaitForSeconds(1f);
		RefManager.Instance.m_BasePuzzle.EndWinAnim();
	}
	#endregion

	#region Victory view
	public void InstantStrafe(float i_Distance)
	{
		StopAllCoroutines();
		m_Strafe = i_Distance;
		Place();
	}

	/*! \brief Strafes the camera sideways (in percent of its distance) over a second, then calls i_OnDone. */
	public void StrafeMove(float i_Distance, Callback i_OnDone = null)
	{
		StopAllCoroutines();
		StartCoroutine(Strafe(i_Distance, i_OnDone));
	}

	private IEnumerator Strafe(float i_Distance, Callback i_OnDone)
	{
		float vStart = m_Strafe;
		for (float vTime = 0f; vTime < 1f; )
		{
			yield return null;
			vTime += Time.deltaTime;
			m_Strafe = Mathf.Lerp(vStart, i_Distance, vTime);
			Place();
		}
		if (i_OnDone != null)
		{
			i_OnDone();
		}
	}

	/*! \brief false: zoomed out, the player may turn and pinch the camera. */
	public void setZoom(bool i_Zoom)
	{
		m_Zoom = i_Zoom;
	}

	public void UpdateDistance(Vector2 i_FingerPos1, Vector2 i_FingerPos2, float i_Delta)
	{
		if (m_Zoom)
		{
			return;
		}
		m_Distance = Mathf.Clamp(m_Distance + i_Delta * m_PinchSpeed, 2f * mCamera_Revolver_EndDistance, -m_Radius - 1f);
		Place();
	}

	public void FingerGestures_OnDragBegin(Vector2 i_FingerPos, Vector2 i_StartPos)
	{
	}

	public void FingerGestures_OnDragMove(Vector2 i_FingerPos, Vector2 i_Delta)
	{
		if (m_Zoom)
		{
			return;
		}
		m_Angle += i_Delta.x * m_DragSpeed;
		Place();
	}

	public void FingerGestures_OnDragEnd(Vector2 i_FingerPos)
	{
	}
	#endregion

	// At m_Angle around the vertical axis, m_Distance away, looking at the axis, strafed sideways.
	private void Place()
	{
		transform.position = Quaternion.Euler(0f, m_Angle, 0f) * new Vector3(0f, 0f, m_Distance);
		transform.LookAt(Vector3.zero);
		transform.position += transform.right * (m_Strafe * Mathf.Abs(m_Distance) / 100f);
	}

	private void ShowTurn()
	{
		RefManager.Instance.m_TurnCountText.Text = Mathf.Min(m_Turn + 1, m_MaxLap) + "/" + m_MaxLap;
	}
}
