/*
 * \file SignalBank.cs
 * \brief Contains definition of SignalBank class.
 */
using System.Collections.Generic;

/*! \class SignalBank
 *  \brief Flags raised for a state machine, consumed at its next update.
 *
 * Only the signals registered by the current state can be set; consuming a signal returns whether it was set
 * and clears it. Signals may be set from another thread (server callbacks), so every access is locked.
 */
public class SignalBank<T>
{
	private Dictionary<T, bool> m_Signals = new Dictionary<T, bool>();

	public void RegisterSignal(T i_Signal)
	{
		lock (m_Signals)
		{
			if (!m_Signals.ContainsKey(i_Signal))
			{
				m_Signals[i_Signal] = false;
			}
		}
	}

	public void UnregisterAllSignals()
	{
		lock (m_Signals)
		{
			m_Signals.Clear();
		}
	}

	public void SetSignal(T i_Signal)
	{
		lock (m_Signals)
		{
			if (m_Signals.ContainsKey(i_Signal))
			{
				m_Signals[i_Signal] = true;
			}
		}
	}

	public bool ConsumeSignal(T i_Signal)
	{
		lock (m_Signals)
		{
			bool vSet;
			if (m_Signals.TryGetValue(i_Signal, out vSet) && vSet)
			{
				m_Signals[i_Signal] = false;
				return true;
			}
			return false;
		}
	}
}
