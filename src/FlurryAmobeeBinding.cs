/*
 * Static bridge from Unity to Android analytics, conversion tracking and fullscreen ads.
 * InitAmobeeAndroid has to run before any method that goes through cls_MotleyConnect, since that
 * is where this class assigns the field. IsTablet, ACTFirstLaunch and ACTLaunch open the Java
 * class themselves and do not depend on it. The ACTEvent methods forward to their ACTSend
 * counterparts unless noAmobeeCT is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryAmobeeBinding : MonoBehaviour
{
	private static string m_BannerId = string.Empty;
	private static bool m_FullScreenOn = false;
	private static bool m_AskedBanner = false;
	
	// Flurry API
	public static void SetCallbackFullscreen(Callback i_Callback)
	{
		// The stored callback is invoked by FullScreenAdDidReceived.
		m_WhenFullscreenDone = i_Callback;
	}
	
	private static bool noFlurry = false;
	private static bool noAmobeeCT = false;
	public static void ACTEventRevenue(float f)
	{
		if(noAmobeeCT)
			return;
		ACTSendPurchaseValue(f);
	}
	public static void ACTEventTimeSpent(float f)
	{
		if(noAmobeeCT)
			return;
		ACTSendTimeSpent(f);
	}
	public static void ACTEventVirality(string Invitation, string Posting, string Interaction)
	{
		if(noAmobeeCT)
			return;
		ACTSendVirality(Invitation, Posting, Interaction);
	}
	private static Callback m_WhenFullscreenDone = null;
	
	
	
	// Amobee Conversion API
	public static AndroidJavaObject cls_MotleyConnect;		
	public static string AdsName;	
	
	
	public static void InitAmobeeAndroid()
	{
				// Obtains the shared Java object from the static InstanceMB factory of a class
				// under the application's bundle name. The using block releases only the class
				// reference, not the returned object.
				using (AndroidJavaClass javaClass = new AndroidJavaClass( ApplicationManager.Instance.m_BundleName+".MotleyBlocks" ))
				{
					// construct java object
			
				    cls_MotleyConnect = javaClass.CallStatic<AndroidJavaObject>("InstanceMB");  
				}
	}
	
	public static void AppShowAdAndroid(string a_AdID, string sScreen)
	{
	}
	
	
	/*
	 * USE TO SHOW BTS BANNER
	 * 
	 * params :
	 * 		sScreen > FLURRY AD SPACE
	*/
	public static void AppShowAdFull(string a_AdId, string sScreen)
	{
		
		// Requests the ad space named by sScreen with the fullscreen video placement, passing 5000
		// (5*1000) as the third argument.
		FlurryAndroid.displayAd(sScreen,FlurryAdPlacement.FlurryAdPlacementFullscreenVideo,5*1000);
		
	}
	
	/*
	 * NO ANDROID CODE FOR NOW
	*/
	public static void AppRemoveAd()
	{
	}
	public static void DontShowAdFull ()
	{
		cls_MotleyConnect.Call("HideFullScreen");
	}
	/// <summary>
	/// bool.Parse throws on anything other than "True" or "False" (case-insensitive, surrounding
	/// whitespace allowed), and then the callback is not invoked. The parsed value does not decide
	/// whether the callback runs.
	/// </summary>
	public void FullScreenAdDidReceived(string i_Success)
	{
		bool.Parse(i_Success);
		
		
		if(m_WhenFullscreenDone != null)
			m_WhenFullscreenDone();
	}
	
	public static void sendUserId(string s)
	{
		cls_MotleyConnect.CallStatic("setUserIdFlurry", s);
	}
	public static void sendSimpleEvent(string id)
	{
		cls_MotleyConnect.CallStatic("sendSimpleEventFlurry", id);
	}
	/// <summary>
	/// Copies the dictionary into a java.util.HashMap through direct JNI calls to put. Each key and
	/// value is wrapped as a java.lang.String and both are disposed after their put. The map is
	/// then handed to logEventFlurry; an empty dictionary sends an empty map.
	/// </summary>
	public static void logEvent(string eventId,Dictionary<string,string> parameters)
	{
		using (AndroidJavaObject argumentMap = new AndroidJavaObject("java.util.HashMap")) {
			// The method id is looked up once and reused for every entry.
			System.IntPtr putMethodId = AndroidJNIHelper.GetMethodID(argumentMap.GetRawClass(), "put",
				"(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			object[] args = new object[2];
			foreach( KeyValuePair<string, string> entry in parameters )
			{
				using (AndroidJavaObject keyJ = new AndroidJavaObject("java.lang.String", entry.Key) )
				{
					using (AndroidJavaObject valueJ = new AndroidJavaObject("java.lang.String", entry.Value) )
					{
						args[0] = keyJ;
						args[1] = valueJ;
						AndroidJNI.CallObjectMethod(argumentMap.GetRawObject(), putMethodId, AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			cls_MotleyConnect.CallStatic("logEventFlurry", eventId, argumentMap);
		}
	}
		public static void endSession()
    {
        cls_MotleyConnect.CallStatic("endSessionFlurry");
    }

    public static void startSession()
    {
        cls_MotleyConnect.CallStatic("startSessionFlurry");
    }
	
	/*
	 * USE TO KNOW IF DEVICE IS TABLET
	 * 
	 * 
	 * @param : none
	 * @return : true / false
	*/
	public static bool IsTablet()
	{
		using( AndroidJavaClass x = new AndroidJavaClass(ApplicationManager.Instance.m_BundleName+".MotleyBlocks"))
		{
				// System.Boolean
			return x.CallStatic<bool>("isTablet");
		}
	}
	
	/*
	 * USE TO SEND TO FIRST LAUNCH CONVERSION / TARGETIS TOOLS
	 * 
	 * 
	 * @param : none
	*/
	public static void ACTFirstLaunch()
	{
		using( AndroidJavaClass x = new AndroidJavaClass(ApplicationManager.Instance.m_BundleName+".MotleyBlocks"))
		{
			x.CallStatic("FirstLaunchAmobeeConversion");
		}
	}
	
	/*
	 * USE TO SEND TO LAUNCH CONVERSION / TARGETIS TOOLS
	 * 
	 * 
	 * @param : none
	*/
	public static void ACTLaunch()
	{
		using( AndroidJavaClass x = new AndroidJavaClass(ApplicationManager.Instance.m_BundleName+".MotleyBlocks"))
		{
			x.CallStatic("LaunchAmobeeConversion");
		}
	}
	
	public static void ACTSendPurchaseValue(float val)
	{
		cls_MotleyConnect.CallStatic("SendPurchaseValue",val);
	}
	
	public static void ACTSendTimeSpent(float time)
	{
		cls_MotleyConnect.CallStatic("SendTimeSpent",time);
	}
	
	public static void ACTSendVirality(string invite, string postValue,string interaction)
	{
		cls_MotleyConnect.CallStatic("SendVirality",invite,postValue,interaction);
	}
}
