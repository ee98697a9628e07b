/*
 * \file AbstractManager.cs
 * \brief Contains definition of AbstractManager class.
 */
using UnityEngine;

/*! \class AbstractManager
 *  \brief Base of the game's managers (friends, inventory, login).
 */
public class AbstractManager : MonoBehaviour
{
	/*! \brief Stops the manager's coroutines when it goes away. */
	public virtual void OnDestroy()
	{
		StopAllCoroutines();
	}
}
