/*
 * Shared base for the win screens. Awake fills the player name and coins, or hides them for a
 * player who is not logged in, and caches the gameplay camera; the intro then opens the popup with
 * a success sound. ZoomStructure and DisableAnimationOnTap strafe the camera to 20. A tap or a
 * button toggles the zoom through Zoom, which hooks and unhooks gesture handlers in step with
 * m_ZoomedOut. AnimFinish hides the skip button, then shows the coins tutorial or the registration
 * popup.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Base for the victory popups. m_ZoomedOut records whether the camera is zoomed out, and m_zoomReady
/// blocks a new toggle until the camera move finishes.
/// </summary>
public class VictoryAbstractPopup : AbstractPopup
{
	public GameObject m_FingerGesture;

	public GameObject m_PlayerInfos;

	public SpriteText m_PlayerName;

	public SpriteText m_PlayerCoins;

	public UIButton m_DisableAnim;

	public Animation m_Animation;

	public GameObject m_zoomButton;

	public GameObject m_FacebookBtn;

	protected FabricManagerExt m_AudioManager;

	protected bool m_AnimAudioDone;

	protected bool m_NewRecordSound;

	private bool m_ZoomedOut;

	private bool m_zoomReady = true;

	private Camera_Gameplay m_ZoomCamera;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// A popup that goes while zoomed out takes the handlers of its zoom out with it. The camera
		// kept from Awake is used, since a scene change may have destroyed it first.
		if (m_ZoomedOut)
		{
			FingerGestures.OnDragBegin -= m_ZoomCamera.FingerGestures_OnDragBegin;
			FingerGestures.OnDragMove -= m_ZoomCamera.FingerGestures_OnDragMove;
			FingerGestures.OnDragEnd -= m_ZoomCamera.FingerGestures_OnDragEnd;
			FingerGestures.OnTap -= ZoomDelegate;
			FingerGestures.OnPinchMove -= m_ZoomCamera.UpdateDistance;
		}
		m_zoomButton = null;
		m_PlayerInfos = null;
		m_PlayerName = null;
		m_PlayerCoins = null;
		m_DisableAnim = null;
		m_Animation = null;
		m_AudioManager = null;
	}

	protected override void Awake()
	{
		base.Awake();
		if (!LoginManager.Instance.LoggedInMode)
		{
			m_PlayerInfos.SetActiveRecursively(false);
		}
		else
		{
			// The Username field is read through the user indexer and cast, so it must hold a
			// string.
			m_PlayerName.Text = (string)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username];
			DisplayCoinPlayer();
		}
		m_AudioManager = FabricManagerExt.Instance;
		m_ZoomCamera = RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>();
		if (m_FingerGesture != null)
		{
			// m_FingerGesture is optional; when set, a copy is instantiated on its own, not
			// parented to the popup.
			UnityEngine.Object.Instantiate(m_FingerGesture);
		}
		if (!LoginManager.Instance.FacebookLoginMode && m_FacebookBtn != null)
		{
			m_FacebookBtn.SetActiveRecursively(false);
		}
	}

	protected override void ProcessIntro()
	{
		// Opens the popup right away without calling base.ProcessIntro, and resets m_AnimAudioDone
		// for this showing.
		m_PopupState.SetState(PopupState.OPEN);
		FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.SuccessPopUp);
		m_AnimAudioDone = false;
	}

	protected override void ProcessOut()
	{
		base.ProcessOut();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void PostWinOnFacebook()
	{
		FacebookAPI.Instance.PostOnMyWall(Language.Get("840001"));
		FlurryAmobeeBinding.ACTEventVirality(string.Empty, "CongratsOnPlayerWall", string.Empty);
	}

	public void DisableAnimationOnTap()
	{
		RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().InstantStrafe(20f);
		RefManager.Instance.m_CameraBackground.ShowVictoryBackground();
		RefManager.Instance.m_HUDGameScreen.HideScreen();
		// Skipping sets the VictoryOfficial clip time to 4 seconds and calls AnimFinish directly
		// rather than leaving it to the clip.
		m_Animation["VictoryOfficial"].time = 4f;
		AnimFinish();
	}

	public virtual void AnimFinish()
	{
		m_DisableAnim.Hide(true);
		// Logged-in players get the Coins tutorial step; for others the registration popup shows
		// only when m_CurrentQuickPlayQty is exactly 0, and otherwise nothing follows.
		if (LoginManager.Instance.LoggedInMode)
		{
			TutorialManager.Instance.ShowTuto(TutorialManager.Steps.Coins, null);
		}
		else if (MyGameManager.Instance.m_CurrentQuickPlayQty == 0)
		{
			PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.RegistrationPopup);
		}
	}

	public void ZoomStructure()
	{
		RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().StrafeMove(20f);
		RefManager.Instance.m_CameraBackground.ShowVictoryBackground();
	}

	public void MoveStructure()
	{
	}

	public void RemoveScore()
	{
		RefManager.Instance.m_HUDGameScreen.HideScreen();
	}

	/// <summary>
	/// Passed to StrafeMove as its completion callback. Pinch is hooked only once the zoom-out move
	/// has ended, so pinching cannot fight the move.
	/// </summary>
	public void ZoomIsReady()
	{
		m_zoomReady = true;
		if (m_ZoomedOut)
		{
			FingerGestures.OnPinchMove += RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().UpdateDistance;
		}
	}

	/// <summary>
	/// Has the signature FingerGestures.OnTap needs; the tap position is ignored. m_zoomReady is
	/// cleared before the coroutine starts, so taps that come while a zoom is under way are dropped
	/// until ZoomIsReady sets it again.
	/// </summary>
	public void ZoomDelegate(Vector2 pos)
	{
		if (m_zoomReady)
		{
			m_zoomReady = false;
			StartCoroutine(Zoom());
		}
	}

	/// <summary>
	/// Same guard as ZoomDelegate, but takes no arguments, so it can be called without a tap
	/// position.
	/// </summary>
	public void ZoomDele()
	{
		if (m_zoomReady)
		{
			m_zoomReady = false;
			StartCoroutine(Zoom());
		}
	}

	/// <summary>
	/// Waits one frame, then flips between the two camera states. Zooming out plays ZoomOUT,
	/// strafes to 0 and hooks the drag handlers plus a tap that zooms back in; pinch is added later
	/// by ZoomIsReady. Zooming in strafes to 20 and removes those same handlers, pinch included, so
	/// the hooked handlers match m_ZoomedOut.
	/// </summary>
	public IEnumerator Zoom()
	{
		yield return 0;
		if (!m_ZoomedOut)
		{
			m_Animation.Play("ZoomOUT");
			RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().StrafeMove(0f, ZoomIsReady);
			RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().setZoom(false);
			FingerGestures.OnDragBegin += RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().FingerGestures_OnDragBegin;
			FingerGestures.OnDragMove += RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().FingerGestures_OnDragMove;
			FingerGestures.OnDragEnd += RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().FingerGestures_OnDragEnd;
			FingerGestures.OnTap += ZoomDelegate;
			m_ZoomedOut = true;
		}
		else
		{
			m_Animation.Play("ZoomIN");
			RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().StrafeMove(20f, ZoomIsReady);
			RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().setZoom(true);
			FingerGestures.OnDragBegin -= RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().FingerGestures_OnDragBegin;
			FingerGestures.OnDragMove -= RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().FingerGestures_OnDragMove;
			FingerGestures.OnDragEnd -= RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().FingerGestures_OnDragEnd;
			FingerGestures.OnTap -= ZoomDelegate;
			FingerGestures.OnPinchMove -= RefManager.Instance.m_Camera.gameObject.GetComponent<Camera_Gameplay>().UpdateDistance;
			m_ZoomedOut = false;
		}
	}

	public void PlayStatSfx()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.SuccessStats);
	}

	public void PlayCoinSfx()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.SuccessCoins);
	}

	/// <summary>
	/// m_NewRecordSound is set by a subclass such as VictoryDailyPopup when the score beats the
	/// stored high score; while it is false, no record sound plays.
	/// </summary>
	public void PlayRecordSfx()
	{
		if (m_NewRecordSound)
		{
			m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.NewRecord);
		}
	}

	/// <summary>
	/// The trailing 0 in the pattern makes a zero balance print as 0 instead of blank; 1234567
	/// shows as "^ 1,234,567" under a culture that groups with commas.
	/// </summary>
	public void DisplayCoinPlayer()
	{
		m_PlayerCoins.Text = "^ " + ((uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin]).ToString("###,###,###,##0");
	}
}
