/*
 * Holds the ad space names the game passes to ad calls, grouped by the suffixes _Free, _Paid,
 * _Android and _Amazon. It also provides a scene singleton whose session, show and hide methods
 * first honour the noFlurryAppCircle switch and then check for the iPhone player.
 */
using UnityEngine;

public class FlurryAppCircle : MonoBehaviour
{
    /// <summary>
    /// When true, appStartSession, appShowBanner and appHideBanner return at once.
    /// </summary>
    public bool noFlurryAppCircle = false;
	public static FlurryAppCircle m_Instance = null;
    /// <summary>
    /// As plain static fields rather than constants, these names can be reassigned at run time by
    /// any code.
    /// </summary>
    public static string sScreen_Pause_Free = "iOSFreePauseBan";
    public static string sScreen_LevelComplete_Free = "iOSFreeLevelCompInt";
    public static string sScreen_AppOpen_Free = "iOSFreeAppOpenInt";
    public static string sScreen_InStore_Free = "iOSFreeStoreBan";
    public static string sScreen_MainMenu_Free = "iOSFreeMainBan";

    public static string sScreen_LevelComplete_Paid = "iOSPaidLevelCompInt";
    public static string sScreen_AppOpen_Paid = "iOSPaidAppOpenInt";
    public static string sScreen_InStore_Paid = "iOSPaidStoreBan";
    public static string sScreen_AppOpen_Android = "GooFreeAppOpenInt";        // interstial free
    public static string sScreen_InStore_Android = "GooFreeStoreBan";          // banner free                
    public static string sScreen_MainMenu_Android = "GooFreeMainBan";          // banner free
    public static string sScreen_Pause_Android = "GooFreePauseBan";            // However there's no pause banner screen for android
    public static string sScreen_LevelComplete_Android = "GooFreeLevelCompleteInt";

    public static string sScreen_AppOpen_Amazon = "AmazFreeAppOpenInt";        // interstial free
    public static string sScreen_InStore_Amazon = "AmazFreeStoreBan";          // banner free                
    public static string sScreen_MainMenu_Amazon = "AmazFreeMainBan";          // banner free
    public static string sScreen_Pause_Amazon = "AmazFreePauseBan";            // However there's no pause banner screen for android
    public static string sScreen_LevelComplete_Amazon = "AmazFreeLevelCompleteInt";


    public static FlurryAppCircle Instance
    {
        get { return m_Instance; }
    }


    /// <summary>
    /// Sets the singleton; if several instances wake, Instance returns the last one.
    /// </summary>
    public void Awake()
    {
        m_Instance = this;
    }
    // Use this for initialization
    public void Start()
    {
		
    }

    /// <summary>
    /// Session, show and hide share the same two-step guard: the opt-out flag first, then the
    /// platform.
    /// </summary>
    public void appStartSession()
    {
        if (noFlurryAppCircle)
            return;
        // Application.platform is read on each call, so the check follows the player actually
        // running.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
    }
	
	/*
	 * Use to show banner
	 * target type of banner
	 * */
    public void appShowBanner(bool bInterstitial, string sScreen)
    {
        if (noFlurryAppCircle)
            return;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
    }

	/*
	 * Use to hide banner
	 * target type of banner
	 * */
    public void appHideBanner()
    {
        if (noFlurryAppCircle)
            return;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
    }
}
