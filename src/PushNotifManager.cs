/*
 * \file PushNotifManager.cs
 * \brief Contains definition of PushNotifManager class.
 */
using UnityEngine;

/*! \class PushNotifManager
 *  \brief Shows the push notification the device has received, if any.
 */
public class PushNotifManager : MonoBehaviour
{
	private static PushNotifManager m_Instance;

	public static PushNotifManager Instance
	{
		get { return m_Instance; }
	}

	void Awake()
	{
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/*! \brief Asks the device's push receiver for a pending message and shows it in a message popup. */
	public void CheckForNotification()
	{
		AndroidJavaClass vReceiver = new AndroidJavaClass(ApplicationManager.Instance.m_BundleName + ".MyC2dmReceiver2");
		try
		{
			string vMessage = vReceiver.CallStatic<string>("getPendingMessage");
			if (!string.IsNullOrEmpty(vMessage))
			{
				PopupManager.ShowPopupMessage(new PopupManager.MessageDisplay() { m_Description = vMessage, m_TextBtnConfirm = string.Empty });
			}
		}
		finally
		{
			vReceiver.Dispose();
		}
	}
}
