/*
 * \file PowerUpController.cs
 * \brief Contains definition of PowerUpController class.
 */
using UnityEngine;

/*! \class PowerUpController
 *  \brief Sits on a pooled power-up mesh: its spawn and launch animations, its glow while it faces the camera, and
 *  the pooled effect it leaves where it fires.
 */
public class PowerUpController : MonoBehaviour
{
	public Animation m_Animation;
	public Renderer m_Glow;
	/// <summary>Pool name of the effect placed where the power-up fires; empty for none.</summary>
	public string m_LaunchFX = string.Empty;

	public void Activate()
	{
		m_Animation.Play("Spawn");
	}

	public void OnFront()
	{
		m_Glow.enabled = true;
	}

	public void OnBack()
	{
		m_Glow.enabled = false;
	}

	public void Launch(int i_Size)
	{
		m_Animation.Play("Launch");
		if (m_LaunchFX.Length > 0)
		{
			GameObject vFX = PowerUpPool.Instance.GetObjectForType(m_LaunchFX);
			vFX.transform.position = transform.position;
		}
	}
}
