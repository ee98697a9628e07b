/*
 * \file ControllerBloxx.cs
 * \brief Contains definition of ControllerBloxx class.
 */
using UnityEngine;

/*! \class ControllerBloxx
 *  \brief Base of the screens: holds the pointer description the UI controls' input events are named by.
 */
public class ControllerBloxx : MonoBehaviour
{
	public struct POINTER_INFO
	{
		public enum INPUT_EVENT
		{
			NO_CHANGE,
			PRESS,
			RELEASE,
			TAP,
			MOVE,
			DRAG,
			RELEASE_OFF
		}
	}
}
