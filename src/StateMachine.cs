/*
 * \file StateMachine.cs
 * \brief Contains definition of StateMachine class.
 */
using System.Collections.Generic;

/*! \class StateMachine
 *  \brief Int-keyed finite state machine.
 *
 * Each state may have an update, a late update, a load and an unload callback.
 * SetState switches at once: the unload callback of the old state runs, then the load callback of the new one.
 */
public class StateMachine
{
	public const int callback_update = 0;
	public const int callback_update_late = 1;
	public const int callback_state_load = 2;
	public const int callback_state_unload = 3;

	private const int m_NbCallbacks = 4;
	private const int m_NoState = -1;

	private Dictionary<int, Callback[]> m_States = new Dictionary<int, Callback[]>();
	private int m_CurrentState = m_NoState;

	#region Properties
	public int state
	{
		get { return m_CurrentState; }
	}
	#endregion

	public void Init()
	{
		m_States.Clear();
		m_CurrentState = m_NoState;
	}

	public void AddState(int i_StateId)
	{
		if (!m_States.ContainsKey(i_StateId))
		{
			m_States[i_StateId] = new Callback[m_NbCallbacks];
		}
	}

	public void AddCallback(int i_StateId, int i_CallbackType, Callback i_Callback)
	{
		AddState(i_StateId);
		m_States[i_StateId][i_CallbackType] = i_Callback;
	}

	public int GetCurrentState()
	{
		return m_CurrentState;
	}

	public void SetState(int i_StateId)
	{
		int vOldState = m_CurrentState;
		m_CurrentState = i_StateId;
		Call(vOldState, callback_state_unload);
		Call(i_StateId, callback_state_load);
	}

	public void OnUpdate()
	{
		Call(m_CurrentState, callback_update);
	}

	public void OnLateUpdate()
	{
		Call(m_CurrentState, callback_update_late);
	}

	private void Call(int i_StateId, int i_CallbackType)
	{
		Callback[] vCallbacks;
		if (m_States.TryGetValue(i_StateId, out vCallbacks) && vCallbacks[i_CallbackType] != null)
		{
			vCallbacks[i_CallbackType]();
		}
	}
}
