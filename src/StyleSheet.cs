/*
 * \file StyleSheet.cs
 * \brief Contains definition of StyleSheet class.
 */
using UnityEngine;

/*! \class StyleSheet
 *  \brief Layout of a UI element for the camera that shows it.
 *
 * Its display is complete once it has started with a camera.
 */
public class StyleSheet : MonoBehaviour
{
	private Camera m_CameraSheet;
	private bool m_Started;

	#region Properties
	public Camera CameraSheet
	{
		get { return m_CameraSheet; }
		set { m_CameraSheet = value; }
	}

	public bool DisplayComplete
	{
		get { return m_Started && m_CameraSheet != null; }
	}
	#endregion

	void Start()
	{
		m_Started = true;
	}

	/*! \brief Gives the camera to this style sheet and to those below it. */
	public void SetCameraRecursively(Camera i_Camera)
	{
		foreach (StyleSheet vSheet in GetComponentsInChildren<StyleSheet>(true))
		{
			vSheet.CameraSheet = i_Camera;
		}
	}
}
