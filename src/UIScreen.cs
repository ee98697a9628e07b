/*
 * \file UIScreen.cs
 * \brief Contains definition of UIScreen class.
 */
using UnityEngine;

/*! \class UIScreen
 *  \brief Base of the game's screens.
 *
 * A screen registers with the ApplicationManager under m_ScreenId when it wakes and stays hidden until the
 * ApplicationManager shows it. Its camera is the UI camera of the hierarchy it belongs to.
 */
public class UIScreen : ControllerBloxx
{
	public ApplicationConfig.SCREEN m_ScreenId;

	protected Camera mCamera;

	#region MonoBehaviour
	protected virtual void Awake()
	{
		for (Transform vParent = transform.parent; vParent != null && mCamera == null; vParent = vParent.parent)
		{
			mCamera = vParent.GetComponent<Camera>();
		}
		gameObject.SetActiveRecursively(false);
		if (ApplicationManager.Instance != null)
		{
			ApplicationManager.Instance.RegisterScreen(this);
		}
	}

	protected virtual void OnDestroy()
	{
		if (ApplicationManager.Instance != null)
		{
			ApplicationManager.Instance.UnregisterScreen(this);
		}
	}
	#endregion

	public virtual void ShowScreen()
	{
		gameObject.SetActiveRecursively(true);
	}

	public virtual void HideScreen()
	{
		gameObject.SetActiveRecursively(false);
	}

	/*! \brief Called once the screen has come in: tells the listeners of MESSAGE.UnlockScreen. */
	protected virtual void UnlockScreen()
	{
		Messenger.Broadcast(ApplicationConfig.MESSAGE.UnlockScreen.ToString());
	}

	/*! \brief Lets the ApplicationManager unlock the screen after its transition. */
	public void Unlock()
	{
		UnlockScreen();
	}

	protected void PlayButtonSfx()
	{
		FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.ButtonClick);
	}
}
