/*
 * \file PopupManager.cs
 * \brief Contains definition of PopupManager class.
 */
using System;
using UnityEngine;

/*! \class PopupManager
 *  \brief Opens the popups.
 *
 * Lives in the launcher scene and is kept across scene loads. Each popup has a view (a prefab carrying its script)
 * in m_Popups at the index (int)ApplicationConfig.POPUP; ShowPopup instantiates it under the manager and gives it
 * the popup camera m_Camera.
 */
public class PopupManager : MonoBehaviour
{
	#region Messages
	/*! \struct MessageDisplay
	 *  \brief A message with a confirm button (MessagePopup).
	 */
	public struct MessageDisplay
	{
		public string m_Description;
		/// <summary>Label of the confirm button; empty keeps the view's label.</summary>
		public string m_TextBtnConfirm;
		/// <summary>Called when the confirm button is tapped; may be null.</summary>
		public Callback m_CallbackEnd;
	}

	/*! \struct MessageConfirm
	 *  \brief A yes/no question (ConfirmPopup).
	 */
	public struct MessageConfirm
	{
		public string s_Title;
		public string s_Message;
		/// <summary>Labels of the buttons; empty keeps the view's labels.</summary>
		public string s_TextBtnYes;
		public string s_TextBtnNo;
		/// <summary>Names broadcast through Messenger when the answer is given; empty broadcasts nothing.</summary>
		public string s_MessageListenerConfirmYes;
		public string s_MessageListenerConfirmNo;
		/// <summary>Called when the answer is given; may be null.</summary>
		public Callback s_CallBackYes;
		public Callback s_CallBackNo;
	}

	/*! \struct MessageEditorBuy
	 *  \brief The level editor's purchase confirmation of a colour or a material (EditorBuyPopup).
	 */
	public struct MessageEditorBuy
	{
		public string s_Title;
		public string s_Message;
		public Color m_Color;
		public string m_Material;
		public Callback s_CallBackYes;
		public Callback s_CallBackNo;
	}

	/*! \struct MessageTutorial
	 *  \brief A tutorial step (TutorialPopupAnimated).
	 */
	public struct MessageTutorial
	{
		public string m_Description;
		/// <summary>Name of the animation prefab under Resources/Tutorial.</summary>
		public string m_Video;
		public Callback m_CallbackEnd;
	}
	#endregion

	/// <summary>View of each popup, indexed by (int)ApplicationConfig.POPUP; null when the popup has none.</summary>
	public GameObject[] m_Popups = new GameObject[Enum.GetValues(typeof(ApplicationConfig.POPUP)).Length];

	/// <summary>The camera the popups are shown by.</summary>
	public Camera m_Camera;

	private const string m_ConfirmMethod = "ButtonConfirmOnTap";

	private static PopupManager m_Instance;

	#region Properties
	public static PopupManager Instance
	{
		get { return m_Instance; }
	}
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion

	/*! \fn public GameObject ShowPopup(ApplicationConfig.POPUP popup, bool i_Flag = false)
	 * \brief Opens a popup.
	 * \param popup the popup to open.
	 * \param i_Flag true for every victory/fail popup; its meaning is not known and it changes nothing here.
	 * \return the popup's GameObject, or null when the popup has no view.
	 */
	public GameObject ShowPopup(ApplicationConfig.POPUP popup, bool i_Flag = false)
	{
		int vIndex = (int)popup;
		if (m_Popups == null || vIndex < 0 || vIndex >= m_Popups.Length || m_Popups[vIndex] == null)
		{
			Debug.LogError("PopupManager: no view registered for " + popup);
			return null;
		}

		Debug.Log("ShowPopup: " + popup);
		GameObject vPopupGo = (GameObject)Instantiate(m_Popups[vIndex]);
		vPopupGo.transform.parent = transform;

		AbstractPopup vPopup = vPopupGo.GetComponent<AbstractPopup>();
		if (vPopup != null)
		{
			vPopup.SetCamera(m_Camera);
		}
		return vPopupGo;
	}

	#region Static helpers
	/*! \fn public static void ShowPopupMessage(PopupManager.MessageDisplay message)
	 * \brief Opens the MessagePopup with a message.
	 */
	public static void ShowPopupMessage(PopupManager.MessageDisplay message)
	{
		MessagePopup vPopup = Show<MessagePopup>(ApplicationConfig.POPUP.MessagePopup);
		if (vPopup == null)
		{
			return;
		}
		vPopup.SetInfosPopupMessage(message);

		if (!string.IsNullOrEmpty(message.m_TextBtnConfirm))
		{
			UIButton[] vButtons = vPopup.GetComponentsInChildren<UIButton>(true);
			for (int i = 0; i < vButtons.Length; i++)
			{
				if (vButtons[i].methodToInvoke == m_ConfirmMethod)
				{
					vButtons[i].Text = message.m_TextBtnConfirm;
				}
			}
		}
	}

	/*! \fn public static void AskConfirmation(PopupManager.MessageConfirm message)
	 * \brief Opens the yes/no ConfirmPopup.
	 */
	public static void AskConfirmation(PopupManager.MessageConfirm message)
	{
		ConfirmPopup vPopup = Show<ConfirmPopup>(ApplicationConfig.POPUP.ConfirmPopup);
		if (vPopup != null)
		{
			vPopup.SetInfosPopupConfirm(message);
		}
	}

	/*! \fn public static void AskConfirmationEditorBuy(PopupManager.MessageEditorBuy message)
	 * \brief Opens the level editor's purchase confirmation.
	 */
	public static void AskConfirmationEditorBuy(PopupManager.MessageEditorBuy message)
	{
		EditorBuyPopup vPopup = Show<EditorBuyPopup>(ApplicationConfig.POPUP.EditorBuyPopup);
		if (vPopup != null)
		{
			vPopup.SetInfosPopupEditorBuy(message);
		}
	}

	private static T Show<T>(ApplicationConfig.POPUP i_Popup) where T : AbstractPopup
	{
		if (m_Instance == null)
		{
			Debug.LogError("PopupManager: no PopupManager to open " + i_Popup);
			return null;
		}
		GameObject vPopupGo = m_Instance.ShowPopup(i_Popup);
		if (vPopupGo == null)
		{
			return null;
		}
		T vPopup = vPopupGo.GetComponent<T>();
		if (vPopup == null)
		{
			Debug.LogError("PopupManager: the view of " + i_Popup + " has no " + typeof(T).Name);
		}
		return vPopup;
	}
	#endregion
}
