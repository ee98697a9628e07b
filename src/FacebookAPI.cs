/*
 * Drives the Android Facebook plugin as a scene singleton for login, profile and friend retrieval,
 * wall posting and logout. Login runs as a chain. FacebookLogin waits for the plugin's login
 * event, and Callback_FacebookLogin stores the access token and calls GetMyInfo. That result may
 * start GetFacebookFriends, whose list is either added straight to FriendManager or uploaded with
 * an HMAC-SHA256 signature and merged in Callback_SentFriends. The plugin's custom-request events
 * are shared by every Graph request, so GetMyInfo and GetFacebookFriends each subscribe their own
 * pair of handlers, and those handlers remove that pair when called. Dialog, logout and token
 * events are wired for the object's lifetime in Start and OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using System.Security.Cryptography;
public class FacebookAPI : MonoBehaviour
{
	/// <summary>
	/// Application id handed to FacebookAndroid.init in Start.
	/// </summary>
	static readonly string s_FacebookGameId = "YOUR_FACEBOOK_APP_ID";
	static string s_UrlScheme = "";
	/// <summary>
	/// Absolute picture URL built once per instance from the request manager's host name and icon
	/// path; PostMessage and PostOnMyWall send it as the post picture.
	/// </summary>
	private readonly string m_ImageLink = "http://" + ServerRequestManager.m_HostName +  ServerRequestManager.m_BloxxIcon;
	private readonly string m_Link = "http://na.nimbus-games.example/motleyblocks/";
	private readonly string m_LinkName = "Motley Blocks";
	private readonly string m_Caption = "Motley Blocks is a Nimbus Games's hectic 3D puzzle game that will test your reflexes! Chain colored blocks as they revolve the screen to reveal the funky blocks-made creations!";
	/// <summary>
	/// When true, a successful profile fetch goes on to fetch the friend list; when false,
	/// Callback_GetMyInfo invokes m_CallbackWhenDone instead.
	/// </summary>
	public  bool m_FetchAllInfo = true;
	/// <summary>
	/// Chooses where Callback_GetFacebookFriends puts the friends: true uploads them with a
	/// signature and waits for Callback_SentFriends, false adds them to FriendManager at once.
	/// </summary>
	public bool m_SendFriendsToServer = false;
	
	/// <summary>
	/// Set by Awake; if several instances wake, Instance returns the last one.
	/// </summary>
	static FacebookAPI m_Instance;   
	
	private string m_FacebookId = string.Empty;
	private string m_FacebookName = string.Empty;
	private string m_FacebookEmail = string.Empty;
	/// <summary>
	/// True only after a profile response containing an "id" key; cleared by FacebookLogout, by
	/// each new GetMyInfo request and by its failure.
	/// </summary>
	private bool m_FetchedInfo = false;
	
	/// <summary>
	/// Token read from the plugin right after login; sent with the friends request and wall posts,
	/// and cleared on logout.
	/// </summary>
	string m_accessToken = string.Empty;
	string m_PostOnMyWallMessage = string.Empty;
	string m_PostOnFriendWallID = string.Empty;
	string m_SavedId = string.Empty;
    /// <summary>
    /// Invoked when the login chain ends: after a login failure, after a failed profile fetch, or
    /// after a successful profile fetch when m_FetchAllInfo is false.
    /// </summary>
    private Callback m_CallbackWhenDone = null;

    /// <summary>
    /// Friends parsed from the last Graph response, kept so Callback_SentFriends can add them once
    /// the server answers.
    /// </summary>
    private  FriendManager.Friend[] m_listFriend = null;
    /// <summary>
    /// Raw profile Hashtable, uploaded as "rawme" alongside the friends.
    /// </summary>
    private Hashtable m_MyInfo = null;
    private bool m_AutoRequestDone = false;
    /// <summary>
    /// Set when login or the profile request fails; ValidateFacebookId then blocks further Graph
    /// requests until FacebookLogin resets it.
    /// </summary>
    private bool m_FailedLogin = false;
    private bool m_PostFriend = false;
    byte[] l_idHashed;
    byte[] l_idByte;
    string l_idString;
    /// <summary>
    /// Key for the HMAC signature that CreateValidation puts on uploaded friend lists.
    /// </summary>
    public static readonly string s_key = "YOUR_FRIENDS_HASH_KEY";
    public static FacebookAPI Instance
    {
        get { return m_Instance; }
    }

    public bool IsLoggedIn
    {
        // Queried from the plugin on every read rather than cached.
        get
        { return FacebookAndroid.isSessionValid();	}
    }

    public string FacebookId
    {
        get { return m_FacebookId; }
    }

    public string FacebookName
    {
        get { return m_FacebookName; }
    }
	
	public string FacebookEmail
	{
		get { return m_FacebookEmail; }
	}
	
	public void SetCallback(Callback i_Callback)
	{
		m_CallbackWhenDone = i_Callback;
	}
    
    // Return true if fetch of user info was successfull
    public bool DidFetchInfo()
    {
        return m_FetchedInfo;
    }

    public void Awake()
    {
        m_Instance = this;
        m_FacebookId = string.Empty;
        m_FacebookName = string.Empty;
    }
	
	/// <summary>
	/// Hooks the plugin events that outlive a single request, and OnDestroy removes the same five
	/// pairs. Both a logout and an invalidated session route to Callback_LoggedOutEvent.
	/// </summary>
	void Start()
	{
		FacebookAndroid.init(s_FacebookGameId);        
		
		FacebookManager.dialogCompletedEvent += Callback_PostMessage;
		FacebookManager.dialogFailedEvent += Callback_PostMessageFailed;
		FacebookManager.loggedOutEvent += Callback_LoggedOutEvent;
		FacebookManager.failedToExtendTokenEvent +=Callback_FailExtendToken;
		FacebookManager.sessionInvalidatedEvent += Callback_LoggedOutEvent;
	}
	
	/// <summary>
	/// The plugin events are static, so without this removal they would keep calling into a
	/// destroyed instance.
	/// </summary>
	protected void OnDestroy()
	{
		print(s_FacebookGameId + m_ImageLink + m_Link + m_LinkName + m_Caption);		
		FacebookManager.dialogCompletedEvent -= Callback_PostMessage;
		FacebookManager.dialogFailedEvent -= Callback_PostMessageFailed;
		FacebookManager.loggedOutEvent -= Callback_LoggedOutEvent;
		FacebookManager.failedToExtendTokenEvent -= Callback_FailExtendToken;
		FacebookManager.sessionInvalidatedEvent -= Callback_LoggedOutEvent;
	}
	
	/// <summary>
	/// Starts the login chain. It resets the failure and auto-request flags and stores the end
	/// callback. The login handlers are subscribed before permissions for email and publishing are
	/// requested, so a result raised during the call still reaches them.
	/// </summary>
	public void FacebookLogin(Callback i_Callback = null)
	{
        m_AutoRequestDone = false;
        m_FailedLogin = false;
        m_CallbackWhenDone = i_Callback;
		
		FacebookManager.loginSucceededEvent += Callback_FacebookLogin;
		FacebookManager.loginFailedEvent += Callback_FacebookLoginFailed;
		FacebookAndroid.loginWithRequestedPermissions( new string[] { "email" ,"publish_actions" ,"publish_stream"} );
	}

    public void prelogin()
    {
        
    }
	/// <summary>
	/// Clears all cached identity, token and friend data before asking the plugin to log out.
	/// LogOutDone is added as a one-shot handler that removes itself when the logout event arrives;
	/// the same event also reaches Callback_LoggedOutEvent.
	/// </summary>
	public void FacebookLogout()
	{
		m_FetchedInfo = false;
        m_FacebookId = string.Empty;
        m_FacebookName = string.Empty;
		m_FacebookEmail = string.Empty;
        m_accessToken = string.Empty;
		m_listFriend = null;
		FacebookManager.loggedOutEvent += LogOutDone;
		FacebookAndroid.logout();
    }

    public void LogOutDone()
    {
	FacebookManager.loggedOutEvent -= LogOutDone;
    }
	
	/// <summary>
	/// Does nothing unless a session is valid and no login failure is recorded. Otherwise it asks
	/// for only the id, name and email fields of the "me" node, and the answer goes to
	/// Callback_GetMyInfo or Callback_GetMyInfoFailed.
	/// </summary>
	public void GetMyInfo()
	{
		if(IsLoggedIn && ValidateFacebookId() )
		{
            m_FetchedInfo = false;          
            
			FacebookManager.customRequestReceivedEvent += Callback_GetMyInfo;
			FacebookManager.customRequestFailedEvent += Callback_GetMyInfoFailed;
			Dictionary<string,string> parameters = new Dictionary<string, string>();
			parameters.Add( "fields", "id,name,email" );
			
			FacebookAndroid.graphRequest( "me", "GET", parameters ); 
		}
	}
	
	
    /// <summary>
    /// Same guards as GetMyInfo. Callback_GetMyInfo calls it only after removing its own
    /// subscriptions, so the shared request event delivers this response only to
    /// Callback_GetFriends.
    /// </summary>
    public void GetFacebookFriends()
    {
        if ( IsLoggedIn && ValidateFacebookId() )
        {
			FacebookManager.customRequestReceivedEvent += Callback_GetFriends;
			FacebookManager.customRequestFailedEvent += Callback_GetFacebookFriendsFailed;
			Dictionary<string,string> parameters = new Dictionary<string, string>();
			parameters.Add( "access_token", m_accessToken );
            FacebookAndroid.graphRequest( "me/friends", "GET", parameters);
        }
    }

    public bool ValidateFacebookId()
    {
        return !m_FailedLogin;
    }
	
	/// <summary>
	/// Posts to the given user's feed through the Graph API with localized texts, the game link,
	/// the picture and the token; an empty id returns before any state changes.
	/// </summary>
	public void PostMessage(string facebookID)
	{
		if(facebookID == string.Empty)
			return;
		
		m_PostFriend = true;
        Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters.Add("message", Language.Get("560001"));
	    parameters.Add("picture", m_ImageLink);
	    parameters.Add("link", m_Link);
	    parameters.Add("name", Language.Get("560002"));
        parameters.Add( "access_token", m_accessToken );
		parameters.Add("caption", Language.Get("560003"));
		
		FacebookAndroid.graphRequest(facebookID+"/feed", "POST", parameters);
	}
	
	public void Autho()
	{
		
	}
	
	/// <summary>
	/// Opens the plugin's native post dialog prefilled with link, name, picture and caption; its
	/// outcome arrives through the dialog events subscribed in Start.
	/// </summary>
	public void PostOnMyWall(string i_Message)
	{
		m_PostFriend = false;
        FacebookAndroid.showPostMessageDialogWithOptions(m_Link,m_LinkName,m_ImageLink,m_Caption);
	}

    public void Callback_Autho()
    {
	
    }
    public void Callback_AuthoFail(string i_Error)
    {
	
    }
	/// <summary>
	/// Unsubscribes both login handlers so a later FacebookLogin does not stack duplicates. Only
	/// while m_AutoRequestDone is false does it read the token and fetch the profile.
	/// </summary>
	public void Callback_FacebookLogin()
	{
		FacebookManager.loginSucceededEvent -= Callback_FacebookLogin;
		FacebookManager.loginFailedEvent -= Callback_FacebookLoginFailed;
		if(!m_AutoRequestDone)
		{
			// The token has to be stored before GetMyInfo so that later friend requests and posts
			// can send it.
			m_accessToken = FacebookAndroid.getAccessToken();
			GetMyInfo();
		}
		
		
	}
	
	/// <summary>
	/// Records the failure so the guarded Graph calls refuse to run, shows a popup, and still calls
	/// the end callback so the caller hears the chain has ended.
	/// </summary>
	public void Callback_FacebookLoginFailed(string i_Error)
	{
        m_FailedLogin = true;
        FacebookManager.loginSucceededEvent -= Callback_FacebookLogin;
        FacebookManager.loginFailedEvent -= Callback_FacebookLoginFailed;

		PopupManager.ShowPopupMessage(new PopupManager.MessageDisplay()
		{
			m_Description= Language.Get("610003"),
			m_TextBtnConfirm = string.Empty,
			m_CallbackEnd = CallbackPopup
		});
		if(m_CallbackWhenDone != null)
			m_CallbackWhenDone();
	}
	
	/// <summary>
	/// A null result, or one without "id", leaves m_FetchedInfo false and calls no callback.
	/// </summary>
	public void Callback_GetMyInfo( object i_Result )
	{
		FacebookManager.customRequestReceivedEvent -= Callback_GetMyInfo;
		FacebookManager.customRequestFailedEvent -= Callback_GetMyInfoFailed;
        m_MyInfo = (Hashtable)i_Result;
        
        if (m_MyInfo != null && m_MyInfo.Contains("id"))
        {
            m_FacebookId = (string)m_MyInfo["id"];
	        m_FacebookName = (string )m_MyInfo["name"];

            if (m_MyInfo.ContainsKey("email"))
            {
				m_FacebookEmail = (string)m_MyInfo["email"];
				m_FacebookEmail = m_FacebookEmail.Replace("&#x0040;","@");
			}
            
            m_FetchedInfo = true;
            
            if (m_FetchAllInfo)
            {
                GetFacebookFriends();
            }
            else
            {
                // Not more info to fetch, fetch is succeeded for our need
                if (m_CallbackWhenDone != null)
                    m_CallbackWhenDone();
            }
        }
	}
    
    

    /// <summary>
    /// Sets m_FailedLogin, so GetMyInfo and GetFacebookFriends stay blocked until the next
    /// FacebookLogin.
    /// </summary>
    public void Callback_GetMyInfoFailed(string i_Error)
    {
        m_FailedLogin = true;
		FacebookManager.customRequestReceivedEvent -= Callback_GetMyInfo;
		FacebookManager.customRequestFailedEvent -= Callback_GetMyInfoFailed;
        m_FetchedInfo = false;
        if (m_CallbackWhenDone != null)
            m_CallbackWhenDone();
    }
	
	
	/// <summary>
	/// Removes itself and its failure handler, then shows a localized confirmation popup.
	/// </summary>
	public void Callback_PostOnMyWall( object i_Result )
	{
		FacebookManager.customRequestReceivedEvent -= Callback_PostOnMyWall;
		FacebookManager.customRequestFailedEvent -= Callback_PostOnMyWallFailed;
		PopupManager.MessageDisplay i_PopupDisplay;
		i_PopupDisplay = new PopupManager.MessageDisplay();
		i_PopupDisplay.m_Description = Language.Get("930001");
		i_PopupDisplay.m_TextBtnConfirm = string.Empty;
		i_PopupDisplay.m_CallbackEnd+= CallbackPopup;
		PopupManager.ShowPopupMessage(i_PopupDisplay);
	}
	
	public void Callback_PostOnFriendWall( object i_Result )
	{
		FacebookManager.customRequestReceivedEvent -= Callback_PostOnFriendWall;
		FacebookManager.customRequestFailedEvent -= Callback_PostOnMyWallFailed;
		PopupManager.MessageDisplay i_PopupDisplay;
		i_PopupDisplay = new PopupManager.MessageDisplay();
		i_PopupDisplay.m_Description = Language.Get("930002");
		i_PopupDisplay.m_TextBtnConfirm = string.Empty;
		i_PopupDisplay.m_CallbackEnd+= CallbackPopup;
		PopupManager.ShowPopupMessage(i_PopupDisplay);
	}
	public void Callback_PostOnMyWallFailed(string i_Error)
	{
		FacebookManager.customRequestReceivedEvent -= Callback_PostOnMyWall;
		FacebookManager.customRequestFailedEvent -= Callback_PostOnMyWallFailed;
		
		PopupManager.MessageDisplay i_PopupDisplay;
		i_PopupDisplay = new PopupManager.MessageDisplay();
		i_PopupDisplay.m_Description = Language.Get("610004");
		i_PopupDisplay.m_TextBtnConfirm = string.Empty;
		i_PopupDisplay.m_CallbackEnd+= CallbackPopup;
		PopupManager.ShowPopupMessage(i_PopupDisplay);
		
	}
	
	/// <summary>
	/// Accepts the friends either as a bare ArrayList or as a Hashtable holding them under "data".
	/// Any other result type fails the cast, becomes an empty Hashtable and so yields an empty
	/// list.
	/// </summary>
	public void Callback_GetFriends( object i_Result )
	{
		FacebookManager.customRequestReceivedEvent -= Callback_GetFriends;
		FacebookManager.customRequestFailedEvent -= Callback_GetFacebookFriendsFailed;
		if(i_Result is ArrayList)
		{
			Callback_GetFacebookFriends((ArrayList)i_Result);	
			return;
		}
		Hashtable i_hash = null;
		try
		{
			i_hash = (Hashtable)i_Result;	
		}
		catch
		{
			i_hash = new Hashtable();
		}
		
		
		if((ArrayList)i_hash["data"] != null)
		{
			Callback_GetFacebookFriends((ArrayList)i_hash["data"]);	
		}
		else
		{
			Callback_GetFacebookFriends(new ArrayList());
		}
	}
	
    /// <summary>
    /// Converts each friend entry to a FriendManager.Friend. FriendManager's Facebook list is
    /// cleared first so that a refetch replaces it. Both arrays are sized to the entry count, and a
    /// null entry leaves its slots null.
    /// </summary>
    public void Callback_GetFacebookFriends(ArrayList i_Result)
    {
        Hashtable i_params = new Hashtable();
        string[] i_Ids = new string[i_Result.Count];
		
		i_params.Add("facebookid", m_FacebookId);
        string i_HashString = "";
		FriendManager.Instance.m_FriendListFacebook.Clear();
        m_listFriend = new FriendManager.Friend[i_Result.Count];
        
        for (int i = 0;i<i_Result.Count;i++)
        {
			Hashtable friendData = (Hashtable)i_Result[i];
			if(friendData != null)
			{
				m_listFriend[i] = new FriendManager.Friend();
	            m_listFriend[i].Nickname = (string)friendData["name"];
	            m_listFriend[i].FacebookID = (string)friendData["id"];
	            i_Ids[i] = (string)friendData["id"];
	            if (m_SendFriendsToServer)
	            {
	                // With friend ids "11" and "22" and own id "99", the signed string becomes
	                // "11-22-99"; with no friends it is just "99".
	                i_HashString += (string)friendData["id"] + "-";
	            }
			}
        }

        if (m_SendFriendsToServer)
        {
            i_HashString += m_FacebookId;
            // The signature covers only the id string, although the upload also carries the raw
            // Graph data.
            string i_Hash = CreateValidation(i_HashString);
            i_params.Add("friends", i_Ids);
            i_params.Add("facebook_friends_hash", i_Hash);
            i_params.Add("rawme", m_MyInfo);
            i_params.Add("rawfriend", i_Result);

            // The answer goes to Callback_SentFriends, which merges m_listFriend into
            // FriendManager.
            ServerRequestManager.Instance.SendRequest("uploadfacebookfriends", i_params, Callback_SentFriends, true,true);
        }
        else
        {
            for (int i = 0; i < m_listFriend.Length; i++)
            {
                FriendManager.Friend i_NewFriend = new FriendManager.Friend();
                i_NewFriend.BloxxID = string.Empty;
                i_NewFriend.FacebookID = m_listFriend[i].FacebookID;
                i_NewFriend.Email = m_listFriend[i].Email;
                i_NewFriend.Nickname = m_listFriend[i].Nickname;
                FriendManager.Instance.AddFriendListFacebook(i_NewFriend);
            }
            LoginManager.Instance.areFacebookFriendsRetrieved = true;
        }
		// Broadcast on both paths, in upload mode before the server has answered.
		Messenger.Broadcast("FriendlistInit");
    }
	
	/// <summary>
	/// The popup and log appear only in upload mode, but "WaitPopupDone" is broadcast in every
	/// case.
	/// </summary>
	public void Callback_GetFacebookFriendsFailed(string i_Error)
	{
		FacebookManager.customRequestReceivedEvent -= Callback_GetFriends;
		FacebookManager.customRequestFailedEvent -= Callback_GetFacebookFriendsFailed;
		if(m_SendFriendsToServer)
        {
			PopupManager.MessageDisplay i_PopupDisplay;
			i_PopupDisplay = new PopupManager.MessageDisplay();
			i_PopupDisplay.m_Description = Language.Get("610002");
			i_PopupDisplay.m_TextBtnConfirm = "OK";
			i_PopupDisplay.m_CallbackEnd+= CallbackPopup;
			PopupManager.ShowPopupMessage(i_PopupDisplay);
			
        	Debug.Log("Facebook retrieve friends failed: " + i_Error);   
		}
		Messenger.Broadcast("WaitPopupDone");
	}
	
	public void Callback_PostMessage()
	{

	}
	
	public void Callback_PostMessageFailed(string i_Error)
	{
		PopupManager.MessageDisplay i_PopupDisplay;
		i_PopupDisplay = new PopupManager.MessageDisplay();
		i_PopupDisplay.m_Description = Language.Get("610001");
		i_PopupDisplay.m_TextBtnConfirm = "OK";
		i_PopupDisplay.m_CallbackEnd+= CallbackPopup;
		PopupManager.ShowPopupMessage(i_PopupDisplay);
		
        Debug.Log("Facebook Post message failed: " + i_Error);
	}

    /// <summary>
    /// Both the logout and session-invalidated events land here; the game session is ended only in
    /// Facebook login mode.
    /// </summary>
    public void Callback_LoggedOutEvent()
    {
		if(LoginManager.Instance.FacebookLoginMode)
			LoginManager.Instance.DoLogout(false);
    }
	
	public void Callback_FailExtendToken()
	{
		if(LoginManager.Instance.FacebookLoginMode)
			LoginManager.Instance.DoLogout(false);
	}
    /// <summary>
    /// On success the server data is a Hashtable whose "list" is either another Hashtable or an
    /// ArrayList. In the Hashtable case each key is used as a Facebook id and each value as a
    /// BloxxID and added first, then every fetched friend is added with an empty BloxxID. In the
    /// ArrayList case only the fetched friends are added.
    /// </summary>
    public void Callback_SentFriends(int i_result, object i_Data)
    {
        if(i_result == (int)Connexion.ResultCode.SUCCESS)
        {
            Hashtable i_hashListUser = null;
            ArrayList i_ListUser = null;
            if (i_Data is Hashtable)
            {
                i_hashListUser = (Hashtable)i_Data;
                Debug.Log("type = " + i_hashListUser["list"].GetType().ToString());
                if (i_hashListUser["list"] is Hashtable)
                {
                    i_hashListUser = (Hashtable)i_hashListUser["list"];
                }
                else if (i_hashListUser["list"] is ArrayList)
                {
                    Debug.Log("arraylist");
                    i_ListUser = (ArrayList)i_hashListUser["list"];
                }

            }
            Debug.Log("sortie");
            if (i_ListUser == null)
            {
                Debug.Log("ldata");
                FriendManager.Friend i_NewFriend = new FriendManager.Friend();
                foreach (DictionaryEntry item in i_hashListUser)
                {
                    i_NewFriend.FacebookID = (string)item.Key;
                    i_NewFriend.Nickname = "youpi";
                    i_NewFriend.BloxxID = (string)item.Value;
                    FriendManager.Instance.AddFriendListFacebook(i_NewFriend);
                }
                for (int i = 0; i < m_listFriend.Length; i++)
                {
                    FriendManager.Friend i_NewFriend2 = new FriendManager.Friend();
                    i_NewFriend2.BloxxID = string.Empty;
                    i_NewFriend2.FacebookID = m_listFriend[i].FacebookID;
                    i_NewFriend2.Email = m_listFriend[i].Email;
                    i_NewFriend2.Nickname = m_listFriend[i].Nickname;
                    FriendManager.Instance.AddFriendListFacebook(i_NewFriend2);
                }
            }
            else
            {
                Debug.Log("array_data");
                for (int i = 0; i < m_listFriend.Length; i++)
                {
                    FriendManager.Friend i_NewFriend2 = new FriendManager.Friend();
                    i_NewFriend2.BloxxID = string.Empty;
                    i_NewFriend2.FacebookID = m_listFriend[i].FacebookID;
                    i_NewFriend2.Email = m_listFriend[i].Email;
                    i_NewFriend2.Nickname = m_listFriend[i].Nickname;
                    FriendManager.Instance.AddFriendListFacebook(i_NewFriend2);
                }
            }
            Debug.Log("REsortie");
            Messenger.Broadcast("WaitPopupDone");
        }
		else
		if(i_result != (int)Connexion.ResultCode.SUCCESS)
		{
			// On failure "WaitPopupDone" is broadcast before any popup. The error popup quotes
			// error_id and error_info when both are present, or shows a generic text when no data
			// came back.
			Messenger.Broadcast("WaitPopupDone");
			if(i_Data != null)
			{
				
				Hashtable i_hash = (Hashtable)i_Data;
				if(i_hash.ContainsKey("error_id") && i_hash.ContainsKey("error_info"))
				{
					PopupManager.MessageDisplay i_PopupDisplay;
					i_PopupDisplay = new PopupManager.MessageDisplay();
					i_PopupDisplay.m_Description = "Error from server (("+i_hash["error_id"]+") "+i_hash["error_info"]+")";
					i_PopupDisplay.m_TextBtnConfirm = "OK";
					i_PopupDisplay.m_CallbackEnd+= CallbackPopup;
					PopupManager.ShowPopupMessage(i_PopupDisplay);
				}
			}
			else
			{
				PopupManager.MessageDisplay i_PopupDisplay;
				i_PopupDisplay = new PopupManager.MessageDisplay();
				i_PopupDisplay.m_Description = "Error from server (unknow)";
				i_PopupDisplay.m_TextBtnConfirm = "OK";
				i_PopupDisplay.m_CallbackEnd+= CallbackPopup;
				PopupManager.ShowPopupMessage(i_PopupDisplay);
			}
		}
        Debug.Log("fin");
    }
	public void CallbackPopup()
	{
	}
	/// <summary>
	/// Lower-case hex with two digits per byte: {0x0A, 0xFF} gives "0aff", and an empty array gives
	/// an empty string.
	/// </summary>
	public string GetStringFromByteArray(byte[] i_Data)
	{
		StringBuilder i_StringBuilder = new StringBuilder();
		for (int i = 0; i < i_Data.Length; i++)
		{
			i_StringBuilder.Append(i_Data[i].ToString("x2"));
		}
		return i_StringBuilder.ToString();
	}
	
	/// <summary>
	/// Standard HMAC-SHA256 of the UTF-8 data under s_key, returned as 64 hex characters from the
	/// 32-byte digest. The key is first fitted to SHA-256's 64-byte block.
	/// </summary>
	public string CreateValidation(string i_Data)
	{
		int i_BlockLength = 64;
		UTF8Encoding i_Encoding;
		SHA256 i_SHA256;

		i_Encoding = new UTF8Encoding();
		i_SHA256 = new SHA256Managed();

		byte[] i_Key = i_Encoding.GetBytes(s_key);
		byte[] i_InnerPad = new byte[i_BlockLength];
		byte[] i_OuterPad = new byte[i_BlockLength];

		// A key longer than 64 bytes is replaced by its 32-byte SHA-256 hash, which the next step
		// then pads.
		if (i_Key.Length > i_BlockLength)
			i_Key = i_SHA256.ComputeHash(i_Key);

		// Zero-pads a short key to 64 bytes; a 20-byte key, for example, gets 44 zero bytes after
		// it.
		if (i_Key.Length < i_BlockLength)
		{
			byte[] i_Pad = new byte[i_BlockLength - i_Key.Length];
			byte[] i_Padded = new byte[i_Pad.Length + i_Key.Length];
			for (int i = 0; i < i_BlockLength - i_Key.Length; ++i)
				i_Pad[i] = 0;
			Buffer.BlockCopy(i_Key, 0, i_Padded, 0, i_Key.Length);
			Buffer.BlockCopy(i_Pad, 0, i_Padded, i_Key.Length, i_Pad.Length);
			i_Key = i_Padded;
		}

		// 0x36 and 0x5C are the fixed inner and outer HMAC pad bytes, each XORed with the padded
		// key in the next loop.
		for (int i = 0; i < i_BlockLength; ++i)
		{
			i_OuterPad[i] = 0x5C;
			i_InnerPad[i] = 0x36;
		}

		for (int i = 0; i < i_BlockLength; ++i)
		{
			i_OuterPad[i] = (byte)(i_OuterPad[i] ^ i_Key[i]);
			i_InnerPad[i] = (byte)(i_InnerPad[i] ^ i_Key[i]);
		}

		byte[] i_bytes = i_Encoding.GetBytes(i_Data);
		byte[] i_Inner = new byte[i_InnerPad.Length + i_bytes.Length];
		Buffer.BlockCopy(i_InnerPad, 0, i_Inner, 0, i_InnerPad.Length);
		Buffer.BlockCopy(i_bytes, 0, i_Inner, i_InnerPad.Length, i_bytes.Length);

		// Inner hash of (key XOR 0x36) followed by the message; the outer hash below covers (key
		// XOR 0x5C) followed by this 32-byte result.
		i_Inner = i_SHA256.ComputeHash(i_Inner);

		i_bytes = new byte[i_OuterPad.Length + i_Inner.Length];
		Buffer.BlockCopy(i_OuterPad, 0, i_bytes, 0, i_OuterPad.Length);
		Buffer.BlockCopy(i_Inner, 0, i_bytes, i_OuterPad.Length, i_Inner.Length);

		return GetStringFromByteArray(i_SHA256.ComputeHash(i_bytes));
	}
}
