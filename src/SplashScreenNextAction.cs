/*
 * \file SplashScreenNextAction.cs
 * \brief Contains definition of SplashScreenNextAction class.
 */
using System;

/*! \class SplashScreenNextAction
 *  \brief What the splash screen does when it ends.
 */
[Serializable]
public abstract class SplashScreenNextAction
{
	public abstract void Execute();
}
