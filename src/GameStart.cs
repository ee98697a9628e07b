/*
 * Splash-screen follow-up action whose Execute starts the login process through LoginManager.
 */
using UnityEngine;

public class GameStart : SplashScreenNextAction
{
	public GameStart()
	{
	}
	#region implemented abstract members of SplashScreenNextAction

	public override void Execute ()
	{
		LoginManager.Instance.SignalStartLoginProcess();
	}
	#endregion


}
