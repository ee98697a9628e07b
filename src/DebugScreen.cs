/*
 * \file DebugScreen.cs
 * \brief Contains definition of DebugScreen class.
 */
using System.Collections.Generic;
using UnityEngine;

/*! \class DebugScreen
 *  \brief On-screen debug log: keeps the last MAX_LINES lines logged, for display over the game, and prints each
 *  with Debug.Log.
 */
public static class DebugScreen
{
	private const int MAX_LINES = 20;

	private static readonly List<string> m_Lines = new List<string>();

	public static IList<string> Lines
	{
		get { return m_Lines.AsReadOnly(); }
	}

	public static void Log(string i_Message)
	{
		m_Lines.Add(i_Message);
		if (m_Lines.Count > MAX_LINES)
		{
			m_Lines.RemoveAt(0);
		}
		Debug.Log(i_Message);
	}
}
