/*
 * \file AbstractPopup.cs
 * \brief Contains definition of AbstractPopup class.
 */
using System.Collections.Generic;
using UnityEngine;

/*! \class AbstractPopup
 *  \brief Base of the game's popups.
 *
 * A popup runs the states of PopupState in m_PopupState:
 * - INTRO is entered in Start; at the first update of INTRO, ChangeEnterStateIntro() runs (so after the whole Start
 *   of the subclass), then each update of INTRO calls ProcessIntro(), where the subclass moves to OPEN.
 * - OPEN waits; a button of the subclass moves to CLOSE.
 * - CLOSE leads to OUT at the next update (the popups have no outro animation).
 * - Entering OUT removes the listeners of WaitAnswer and calls ChangeEnterStateOut(); each update of OUT calls
 *   ProcessOut(). The subclass destroys its GameObject in one of the two.
 */
public class AbstractPopup : MonoBehaviour
{
	protected StateMachine m_PopupState;

	protected Camera mCamera;

	private bool m_IntroEntered;

	private List<KeyValuePair<string, Callback>> m_Answers = new List<KeyValuePair<string, Callback>>();

	#region MonoBehaviour
	protected virtual void Awake()
	{
		m_PopupState = new StateMachine();
		m_PopupState.Init();
		m_PopupState.AddCallback(PopupState.INTRO, StateMachine.callback_state_load, EnterStateIntro);
		m_PopupState.AddCallback(PopupState.INTRO, StateMachine.callback_update, UpdateStateIntro);
		m_PopupState.AddState(PopupState.OPEN);
		m_PopupState.AddCallback(PopupState.CLOSE, StateMachine.callback_update, UpdateStateClose);
		m_PopupState.AddCallback(PopupState.OUT, StateMachine.callback_state_load, EnterStateOut);
		m_PopupState.AddCallback(PopupState.OUT, StateMachine.callback_update, ProcessOut);
	}

	protected virtual void Start()
	{
		m_PopupState.SetState(PopupState.INTRO);
	}

	protected virtual void Update()
	{
		m_PopupState.OnUpdate();
	}

	protected virtual void OnDestroy()
	{
		RemoveAnswers();
	}
	#endregion

	/*! \fn public void SetCamera(Camera i_Camera)
	 * \brief Gives the popup the camera it is shown by (PopupManager.ShowPopup).
	 */
	public void SetCamera(Camera i_Camera)
	{
		mCamera = i_Camera;
	}

	#region States
	/*! \fn protected virtual void ChangeEnterStateIntro()
	 * \brief Called once when the intro begins, after Start.
	 */
	protected virtual void ChangeEnterStateIntro()
	{
	}

	/*! \fn protected virtual void ProcessIntro()
	 * \brief Called at each update of the intro state.
	 */
	protected virtual void ProcessIntro()
	{
	}

	/*! \fn protected virtual void ChangeEnterStateOut()
	 * \brief Called once when the popup enters the out state.
	 */
	protected virtual void ChangeEnterStateOut()
	{
	}

	/*! \fn protected virtual void ProcessOut()
	 * \brief Called at each update of the out state.
	 */
	protected virtual void ProcessOut()
	{
	}

	private void EnterStateIntro()
	{
		m_IntroEntered = false;
	}

	private void UpdateStateIntro()
	{
		// Entered in Start, the intro is announced at its first update, once the subclass's Start has returned.
		if (!m_IntroEntered)
		{
			m_IntroEntered = true;
			ChangeEnterStateIntro();
			if (m_PopupState.GetCurrentState() != PopupState.INTRO)
			{
				return;
			}
		}
		ProcessIntro();
	}

	private void UpdateStateClose()
	{
		m_PopupState.SetState(PopupState.OUT);
	}

	private void EnterStateOut()
	{
		RemoveAnswers();
		ChangeEnterStateOut();
	}
	#endregion

	#region Answers
	/*! \fn protected void WaitAnswer(string i_MessageName, Callback i_Callback)
	 * \brief Calls i_Callback each time i_MessageName is broadcast through Messenger, until the popup leaves or is destroyed.
	 */
	protected void WaitAnswer(string i_MessageName, Callback i_Callback)
	{
		Messenger.AddListener(i_MessageName, i_Callback);
		m_Answers.Add(new KeyValuePair<string, Callback>(i_MessageName, i_Callback));
	}

	private void RemoveAnswers()
	{
		for (int i = 0; i < m_Answers.Count; i++)
		{
			Messenger.RemoveListener(m_Answers[i].Key, m_Answers[i].Value);
		}
		m_Answers.Clear();
	}
	#endregion

	/*! \fn protected void PlayButtonSfx()
	 * \brief Plays the click of a popup button.
	 */
	protected void PlayButtonSfx()
	{
		if (FabricManagerExt.Instance != null)
		{
			FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.ButtonClick);
		}
	}
}
