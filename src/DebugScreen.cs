/*
 * \file DebugScreen.cs
 * \brief Contains definition of DebugScreen class.
 */
using UnityEngine;

/*! \class DebugScreen
 *  \brief On-screen debug log; this build has no screen for it, so each line goes to Debug.Log.
 */
public static class DebugScreen
{
	public static void Log(string i_Message)
	{
		Debug.Log(i_Message);
	}
}
