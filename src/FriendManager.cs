/*
 * Keeps the player's friends, Facebook contacts, invitations sent and received, and friend
 * challenges in memory, and keeps them in step with the game server. Most actions check the local
 * lists, send a named request through ServerRequestManager and leave a matching Callback_ method
 * to update the lists, show popups and call CallInit so "FriendlistInit" listeners redraw. An
 * action and its callback share the private m_FriendGarbage struct as the friend in flight, and
 * m_RequestArray as the map from an invitation's email or nickname to its request id. Challenge
 * replies become FriendChallenged arrays through coroutines that handle one entry per frame and
 * report each entry through stored callbacks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class FriendManager : AbstractManager 
{
	/// <summary>
	/// Value type, so adding it to an ArrayList or assigning it to m_FriendGarbage copies its
	/// fields, and later changes to the copy leave stored entries untouched.
	/// </summary>
	public struct Friend
	{
		public string BloxxID;
		public string FacebookID;
		public string Nickname;
		public string Email;
		
		/// <summary>
		/// Email starts as an empty string here, while Callback_FetchFriendList sets it to null
		/// when the server row has no email key, so code comparing emails meets both.
		/// </summary>
		public Friend(string i_fID, string i_bID, string i_Nickname)
		{
			this.FacebookID = i_fID;
			this.BloxxID = i_bID;
			this.Nickname = i_Nickname;
			this.Email = string.Empty;
		}
	}

	/// <summary>
	/// One challenge row from a challenge reply; most fields keep the strings the server sent,
	/// TargetScore goes through PEToUint, and Tier is parsed only for rows of an array-shaped
	/// getmychallenges reply.
	/// </summary>
	public struct FriendChallenged
	{
		public string ChallengeId;
		public string ID;
		public string Username;
		public string Levelname;
		public string Tries;
		public uint TargetScore;
		public string HighScore;
		public string Start;
		public string Rewarded;
		public string LevelId;
		public int Tier;
	}

	public const int m_TimeEnd = 3; 

	[HideInInspector]
	public ArrayList m_FriendList;
	[HideInInspector]
	public ArrayList m_FriendListInvitationsReceived;
	[HideInInspector]
	public ArrayList m_FriendListFacebook;
	[HideInInspector]
	public ArrayList m_FriendListPending;
	[HideInInspector]
	private Friend m_FriendGarbage;
	[HideInInspector]
	public FriendChallenged[] m_FriendListChallenged;
	[HideInInspector]
	public FriendChallenged[] m_MyChallengeList;
	/// <summary>
	/// SendIncrementChallengeTry parses its ChallengeId as uint, so the id must be a decimal number
	/// string.
	/// </summary>
	public FriendChallenged m_CurrentFriendChallenge;
	[HideInInspector]
	public bool retrievedFriendFromServer = false;

	/// <summary>
	/// Filled with the server's error_info when the friend fetch fails and no popup was shown;
	/// FetchFriends clears the flag below but leaves this text as it was.
	/// </summary>
	public string m_ErrorToDisplay = string.Empty;
	public bool m_ErrorOnLoad = false;
	/// <summary>
	/// Maps an email (invitation sent) or a nickname (invitation received) to its request id
	/// string; StoreRequest and the pending callback keep the first id per key.
	/// </summary>
	public Hashtable m_RequestArray;

	public Callback m_CallbackInitListChallenge;
	public Callback<bool> m_CallbackSendChallenge;
	public Callback<FriendChallenged> m_CallbackInitListChallengeAsync;
	/// <summary>
	/// Its m_NbFriendChallenge is set from the challenge-info reply and lowered by one per
	/// challenge sent; its m_LevelID decides whether that reply is used.
	/// </summary>
	public MyGameManager.LevelConfig m_LevelChallenge;

	/// <summary>
	/// Cleared for 180 seconds by TimerRefreshFriends and set again afterwards.
	/// </summary>
	public bool m_refreshPendingFriend = true;
	public string m_vignetteLayer = string.Empty;
	public string m_vignetteText = string.Empty;
	/// <summary>
	/// Raised at the end of Callback_FetchFriendList whatever the result; nothing here lowers it
	/// again.
	/// </summary>
	public bool m_FriendIsUpdate;
	/// <summary>
	/// Raised at the end of Callback_FetchFriendInPending whatever the result.
	/// </summary>
	public bool m_FriendPendingIsUpdate;

	/// <summary>
	/// Cleared for 180 seconds by TimerRefreshChallenges and set again afterwards.
	/// </summary>
	public bool m_refreshChallenge = true;
	public string m_vignetteLayerChall = string.Empty;
	public string m_vignetteTextChall = string.Empty;
	public bool m_backFromFriendList;
	public bool m_backFromChallengeList;
	/// <summary>
	/// Invoked after a pending fetch completes while the main menu screen is current.
	/// </summary>
	public Callback m_mainMenuCallback;

	private static FriendManager m_Instance = null;
	/// <summary>
	/// Null until Awake has run on the scene object; a second FriendManager would replace the first
	/// in Awake.
	/// </summary>
	public static FriendManager Instance
	{
		get{return m_Instance;}
	}

	/// <summary>
	/// Invoked once a my-challenges coroutine has handled every entry.
	/// </summary>
	public Callback m_CallbackPlayCenterScreen;

	/// <summary>
	/// Invoked without a null check after a new mail invitation is stored, so it has to be assigned
	/// before AddInFriendListByMail.
	/// </summary>
	public Callback m_callAddFriend;

	/// <summary>
	/// Creates every list and the request map so later calls never meet null collections;
	/// ResetFriendLists repeats this and also clears retrievedFriendFromServer.
	/// </summary>
	public void Awake()
	{
		m_Instance = this;
		m_FriendList = new ArrayList();
		m_FriendListInvitationsReceived = new ArrayList();
		m_FriendListFacebook = new ArrayList();
		m_FriendListPending = new ArrayList();
		m_RequestArray = new Hashtable();
		m_refreshPendingFriend = true;
		m_refreshChallenge = true;
	}

	/// <summary>
	/// Empties the friend list before the request so the reply rebuilds it; rows added before the
	/// reply arrives are kept and deduplicated against it.
	/// </summary>
	public void FetchFriends()
	{	
		m_FriendList.Clear();
		m_ErrorOnLoad = false;
		ServerRequestManager.Instance.SendRequest("retrievefriends", 
		                                          null, 
		                                          Callback_FetchFriendList, true, true);
	}
	
	/// <summary>
	/// Rebuilds the received-invitation list from a reply. StoreRequest keeps only the first
	/// request id per nickname, so a nickname already in m_RequestArray is listed again only with
	/// the request stored for it; another request from it is skipped.
	/// </summary>
	public void FetchInvitationsReceived(int i_Result, object i_Data)
	{	
		m_FriendListInvitationsReceived.Clear();
		Debug.Log("Retrieve invitations received...");
		// A failed result or null data leaves the list empty, since it was cleared first.
		if(i_Result == ServerRequestManager.SUCCESS && i_Data != null)
		{
			Hashtable i_Response = (Hashtable)i_Data;
			if(i_Response != null)
			{
				ArrayList i_ArrayNews = (ArrayList)i_Response["pendingfriendrequest"];
				if (i_ArrayNews != null)
				{
					Debug.Log("Filling the FriendListInvitationsReceived array...");
					foreach (Hashtable hTable in i_ArrayNews)
					{
						// Only BloxxID and Nickname are written; FacebookID and Email keep
						// whatever the shared struct last held when the copy is added.
						m_FriendGarbage.BloxxID = (string)hTable["to"];
						m_FriendGarbage.Nickname = (string)hTable["username"];
						int storeResult = StoreRequest(m_FriendGarbage.Nickname, (string)hTable["id"]);
						// Example: with m_RequestArray empty, rows for the same nickname with ids
						// "5" then "7" store and list "5" and skip "7"; a later row with "5" is
						// listed again because the stored id matches.
						if(storeResult == 1 || (string)m_RequestArray[m_FriendGarbage.Nickname] == (string)hTable["id"])
						{
							m_FriendListInvitationsReceived.Add(m_FriendGarbage);
							Debug.Log("Invitation received in pending : " + (string)hTable["username"] + " (Invitation ID: " + (string)hTable["id"] + ")"); 
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears both invitation lists and every stored request id, because
	/// Callback_FetchFriendInPending rebuilds all three from one reply.
	/// </summary>
	public void FetchFriendInPending ()
	{
		m_FriendListPending.Clear();
		m_FriendListInvitationsReceived.Clear();
		m_RequestArray.Clear();
		ServerRequestManager.Instance.SendRequest("retrievependingfriendrequest", 
		                                          null, 
		                                          Callback_FetchFriendInPending, true, true);
	}

	/// <summary>
	/// A friend whose Email equals the address stops the request and shows a popup with {0}
	/// replaced by the address; otherwise the address goes to the server.
	/// </summary>
	public void AddInFriendListByMail(string i_FriendMail)
	{
		DebugScreen.Log("<FriendManager> AddInFriendListByMail in progress...");
		foreach(Friend i_Friend in m_FriendList)
		{
			if(i_Friend.Email == i_FriendMail)
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = Language.Get("620001").Replace("{0}", i_FriendMail);
				i_Popup.m_TextBtnConfirm = "OK";
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
				return;
			}
		}

		Hashtable hs = new Hashtable();
		// The callback reads the address back from m_FriendGarbage to key the new request id, so
		// this assignment must come before the request.
		m_FriendGarbage.Email = i_FriendMail;
		hs.Add("email", i_FriendMail);
		ServerRequestManager.Instance.SendRequest("addfriendbyemail", 
		                                          hs, 
		                                          Callback_AddInFriendListByMail, true, true);
	}

	/// <summary>
	/// Adds the contact to the friend list only locally, with BloxxID "-1" and no server request; a
	/// match on either FacebookID or Nickname shows the popup instead.
	/// </summary>
	public void AddInFriendListByFacebook(string i_fID, string i_Nickname)
	{
		DebugScreen.Log("<FriendManager> AddInFriendListFacebook in progress...");
		foreach(Friend i_Friend in m_FriendList)
		{
			if(i_Friend.FacebookID == i_fID || i_Friend.Nickname == i_Nickname)
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = Language.Get("620001").Replace("{0}", i_Nickname);
				i_Popup.m_TextBtnConfirm = string.Empty;
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
				return;
			}
		}
		
		m_FriendGarbage = new Friend(i_fID, "-1", i_Nickname);
		m_FriendList.Add(m_FriendGarbage);
	}

	/// <summary>
	/// Matches only on BloxxID, so two friends with the same nickname but different ids are both
	/// kept.
	/// </summary>
	public void AddInFriendListByFriend(Friend i_Friend)
	{
		foreach(Friend friend in m_FriendList)
		{
			if(friend.BloxxID == i_Friend.BloxxID)
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = Language.Get("620001").Replace("{0}", i_Friend.Nickname);
				i_Popup.m_TextBtnConfirm = string.Empty;
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
				return;
			}
		}
		m_FriendList.Add(i_Friend);
	}

	/// <summary>
	/// Refuses a nickname already in the friend list; otherwise copies the matching invitation into
	/// m_FriendGarbage and sends its stored request id, looked up by nickname.
	/// </summary>
	public void AcceptFriendRequest(string i_FriendNickname)
	{
		foreach(Friend i_Friend in m_FriendList)
		{
			if(i_Friend.Nickname == i_FriendNickname)
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = Language.Get("620001").Replace("{0}", i_FriendNickname);
				i_Popup.m_TextBtnConfirm = string.Empty;
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
				return;
			}
		}

		foreach(Friend i_Friend in m_FriendListInvitationsReceived)
		{
			if(i_Friend.Nickname == i_FriendNickname)
			{
				m_FriendGarbage = i_Friend;
				break;
			}
		}
		// If no invitation matched, m_FriendGarbage still holds the friend from the previous
		// action and its nickname picks the request id.
		Hashtable hs = new Hashtable();
		hs.Add("requestid", m_RequestArray[m_FriendGarbage.Nickname]);
		ServerRequestManager.Instance.SendRequest("acceptfriendrequest", 
		                                          hs, 
		                                          Callback_AcceptFriendRequest, true, true);
	}

	/// <summary>
	/// Removes the first friend with that nickname from the local list only, with no server
	/// request, then broadcasts; the break stops the loop right after Remove, since an ArrayList
	/// enumerator fails once the list changes.
	/// </summary>
	public void UpdateFriendList(string i_FriendNameToRemove)
	{
		foreach(Friend i_Friend in m_FriendList)
		{
			if(i_Friend.Nickname == i_FriendNameToRemove)
			{
				m_FriendList.Remove(i_Friend);
				break;
			}
		}
		CallInit();
	}

	/// <summary>
	/// With a matching BloxxID, asks the server to delete that friend and returns, leaving removal
	/// and the broadcast to Callback_UpdateFriendListByID; with no match it only broadcasts.
	/// </summary>
	public void UpdateFriendListByID(string i_FriendIDToRemove)
	{
		Debug.Log("Update Friendlist");
		foreach(Friend i_Friend in m_FriendList)
		{
			Debug.Log("Friend id : " + i_Friend.BloxxID);
			Debug.Log("Friend to remove : " + i_FriendIDToRemove);
			if(i_Friend.BloxxID == i_FriendIDToRemove)
			{
				Hashtable hs = new Hashtable();
				hs.Add("friend_id", i_FriendIDToRemove);
				ServerRequestManager.Instance.SendRequest("deletefriend", 
				                                          hs, 
				                                          Callback_UpdateFriendListByID, true, true);
				return;
			}
		}
		CallInit();
	}

	/// <summary>
	/// Returns 1 after removing the first sent invitation with that email and its request id, or 0
	/// when none matches; returning right after Remove keeps the enumerator from running on a
	/// changed list.
	/// </summary>
	public int UpdateFriendInvitationsSent(Friend i_Friend)
	{
		Debug.Log("Trying to delete " + i_Friend.Email + " invitation");
		foreach(Friend l_Friend in m_FriendListPending)
		{
			if(l_Friend.Email == i_Friend.Email)
			{
				m_FriendListPending.Remove(l_Friend);
				m_RequestArray.Remove(i_Friend.Email);
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Only waits when started with StartCoroutine; the flag stays false for 180 seconds of scaled
	/// game time.
	/// </summary>
	public IEnumerator TimerRefreshFriends()
	{
		m_refreshPendingFriend = false;
		yield return new WaitForSeconds(180);
		m_refreshPendingFriend = true;
	}

	/// <summary>
	/// Same 180-second hold as TimerRefreshFriends, applied to the challenge refresh flag.
	/// </summary>
	public IEnumerator TimerRefreshChallenges()
	{
		m_refreshChallenge = false;
		yield return new WaitForSeconds(180);
		m_refreshChallenge = true;
	}

	/// <summary>
	/// The int id is turned into its decimal text for comparison, so 42 matches a BloxxID of "42"
	/// but not "042".
	/// </summary>
	public void UpdateFriendListToAdd(int i_FriendIDToRemove)
	{
		Debug.Log("Remove this ID : " + i_FriendIDToRemove);
		foreach(Friend i_Friend in m_FriendListInvitationsReceived)
		{
			if(i_Friend.BloxxID == i_FriendIDToRemove.ToString())
			{
				m_FriendListInvitationsReceived.Remove(i_Friend);
				break;
			}
		}
		CallInit();
	}

	/// <summary>
	/// Returns 1 after removing the first received invitation with the same nickname, or 0 when
	/// none matches; the accept and delete callbacks test this value.
	/// </summary>
	public int UpdateFriendListToAdd(Friend i_Friend)
	{
		foreach(Friend l_Friend in m_FriendListInvitationsReceived)
		{
			if(l_Friend.Nickname == i_Friend.Nickname)
			{
				m_FriendListInvitationsReceived.Remove(l_Friend);
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Removes the first received invitation with that BloxxID, then broadcasts whether or not one
	/// was found.
	/// </summary>
	public void UpdateFriendListToAddbyID(string i_FriendIndexToRemove)
	{
		Debug.Log("Update FriendlistToAdd");
		foreach(Friend i_Friend in m_FriendListInvitationsReceived)
		{
			if(i_Friend.BloxxID == i_FriendIndexToRemove)
			{
				m_FriendListInvitationsReceived.Remove(i_Friend);
				Debug.Log("Friend del from listtoadd");
				break;
			}
		}
		CallInit();
	}

	/// <summary>
	/// Does nothing when no received invitation has the nickname; otherwise keeps it in
	/// m_FriendGarbage for Callback_DeleteFriendRequest and sends the request id stored under the
	/// nickname.
	/// </summary>
	public void DeleteFriendRequestByName(string i_FriendNickname)
	{
		foreach(Friend i_Friend in m_FriendListInvitationsReceived)
		{
			if(i_Friend.Nickname == i_FriendNickname)
			{
				m_FriendGarbage = i_Friend;
				Hashtable hs = new Hashtable();
				hs.Add("requestid", m_RequestArray[m_FriendGarbage.Nickname]);
				ServerRequestManager.Instance.SendRequest("deletefriendrequest", 
				                                          hs, 
				                                          Callback_DeleteFriendRequest, true, true);
				return;
			}
		}
	}

	/// <summary>
	/// Same as DeleteFriendRequestByName for sent invitations: matches on Email, uses the id stored
	/// under the email, and replies go to Callback_DeleteInvitationSent.
	/// </summary>
	public void DeleteFriendRequestByMail(string i_FriendMail)
	{
		Debug.Log("-- Trying to delete " + i_FriendMail + " request.");
		foreach(Friend i_Friend in m_FriendListPending)
		{
			if(i_Friend.Email == i_FriendMail)
			{
				m_FriendGarbage = i_Friend;
				Hashtable hs = new Hashtable();
				hs.Add("requestid", m_RequestArray[m_FriendGarbage.Email]);
				ServerRequestManager.Instance.SendRequest("deletefriendrequest", 
				                                          hs, 
				                                          Callback_DeleteInvitationSent, true, true);
				return;
			}
		}
	}

	/// <summary>
	/// Silently ignores a contact whose FacebookID is already a friend or already listed, so
	/// repeated imports do not grow the list.
	/// </summary>
	public void AddFriendListFacebook(Friend i_Friend)
	{
		foreach(Friend friend in m_FriendList)
		{
			if(friend.FacebookID == i_Friend.FacebookID)
			{
				return;
			}
		}

		foreach(Friend facebookFriend in m_FriendListFacebook)
		{
			if(facebookFriend.FacebookID == i_Friend.FacebookID)
			{
				return;
			}
		}
		m_FriendListFacebook.Add(i_Friend);
	}
	
	public void Callback_FetchFriendList(int i_Result, object i_Data)
	{
		// Starts from an empty struct so no field left by an earlier action leaks into the rows
		// built below.
		m_FriendGarbage = new Friend();
		if(i_Result == ServerRequestManager.SUCCESS)
		{
			if(i_Data != null)
			{
				ArrayList tableFriends = (ArrayList)i_Data;
				if(tableFriends.Count > 0)
				{
					Debug.Log("Filling the main FriendList...");
					foreach (Hashtable hTable in tableFriends)
					{
						m_FriendGarbage.BloxxID = (string)hTable["friend_id"];
						m_FriendGarbage.FacebookID = (string)hTable["facebook_id"];
						m_FriendGarbage.Nickname = (string)hTable["username"];
						// Cleared to null first because the same struct is reused for every row;
						// without it a row lacking "email" would inherit the previous row's
						// address.
						m_FriendGarbage.Email = null;
						if(hTable.ContainsKey("email"))
						{
							m_FriendGarbage.Email = (string)hTable["email"];
						}
						// Goes through the duplicate check, so a repeated friend_id in one reply
						// shows the popup instead of a second entry.
						AddInFriendListByFriend(m_FriendGarbage);
					}
				}
			}
		}
		else
		{
			if(i_Data != null)
			{
				Hashtable table = (Hashtable)i_Data;
				if(table.ContainsKey("error_id") && table.ContainsKey("error_info"))
				{
					// Only uint ids are compared with the two client connection codes; ids of any
					// other type, such as server ones, take the branch that stores the error text.
					if(table["error_id"].GetType() == typeof(uint) &&
					   ((uint)(table["error_id"]) == ServerRequestManager.CLT_ERROR_NO_NET_ACCESS ||
					    (uint)(table["error_id"]) == ServerRequestManager.CLT_ERROR_SERVER_TIMEOUT))
					{
						// Off the main menu a connection failure shows a popup that returns to the
						// main menu; on the main menu it only records the error for that screen to
						// show.
						if(ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
						{
							PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
							i_Popup.m_Description = Language.Get("50004");
							i_Popup.m_TextBtnConfirm = string.Empty;
							i_Popup.m_CallbackEnd += new Callback(CallbackPopupErrorConnection);
							PopupManager.ShowPopupMessage(i_Popup);
						}
						else
						{
							m_ErrorOnLoad = true;
							m_ErrorToDisplay = (string)table["error_info"];
						}
					}
					else
					{
						m_ErrorOnLoad = true;
						m_ErrorToDisplay = (string)table["error_info"];
					}
				}
				
			}
		}
		m_FriendIsUpdate = true;
	}

	/// <summary>
	/// Rebuilds both invitation lists from one reply: "from_me" rows become sent invitations keyed
	/// by email, "to_me" rows become received ones keyed by nickname.
	/// </summary>
	public void Callback_FetchFriendInPending(int i_Result, object i_Data)
	{
		if(i_Result == ServerRequestManager.SUCCESS)
		{
			if(i_Data != null)
			{
				Hashtable i_Response = (Hashtable)i_Data;
				// The reply must carry both "from_me" and "to_me" arrays, since their Count is
				// read directly.
				ArrayList i_ArrayNews = (ArrayList)i_Response["from_me"];
				if(i_ArrayNews.Count > 0)
				{
					foreach(Hashtable hTable in i_ArrayNews)
					{
						// Only Email is set for sent invitations; the other fields are left as the
						// shared struct last held them.
						m_FriendGarbage.Email = (string)hTable["email"];
						Debug.Log("Addind " + m_FriendGarbage.Email + "...");
						m_FriendListPending.Add(m_FriendGarbage);
						
						// Keeps the first request id per email, so a second row for the same
						// address is still listed but uses the first id.
						if(!m_RequestArray.ContainsKey(m_FriendGarbage.Email))
						{
							m_RequestArray.Add(m_FriendGarbage.Email,(string)hTable["request_id"]);
						}
					}
					Debug.Log("-- Invitation sent in pending fetched.");
				}
				else
				{
					Debug.Log("No invitation in pending. :-(");
				}
				
				i_ArrayNews = (ArrayList)i_Response["to_me"];
				if(i_ArrayNews.Count > 0)
				{
					foreach(Hashtable hTable in i_ArrayNews)
					{
						m_FriendGarbage.Email = (string)hTable["email"];
						m_FriendGarbage.Nickname = (string)hTable["username"];
						Debug.Log("Addind " + m_FriendGarbage.Email + "...");
						m_FriendListInvitationsReceived.Add(m_FriendGarbage);
						
						// First request id per nickname wins, matching StoreRequest.
						if(!m_RequestArray.ContainsKey(m_FriendGarbage.Nickname))
						{
							m_RequestArray.Add(m_FriendGarbage.Nickname, (string)hTable["request_id"]);
						}
					}
					Debug.Log("-- Invitation recieved in pending fetched.");
				}
				else
				{
					Debug.Log("No invitation received. :-(");
				}
			}
		}
		else
		{
			if(i_Data != null)
			{
				Hashtable table = (Hashtable)i_Data;
				if(table.ContainsKey("error_id") && table.ContainsKey("error_info"))
				{
					if(table["error_id"].GetType() == typeof(uint))
					{
						if((uint)(table["error_id"]) == ServerRequestManager.CLT_ERROR_NO_NET_ACCESS ||
						   (uint)(table["error_id"]) == ServerRequestManager.CLT_ERROR_SERVER_TIMEOUT)
						{
							if(ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
							{
								PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
								i_Popup.m_Description = Language.Get("50004");
								i_Popup.m_TextBtnConfirm = string.Empty;
								i_Popup.m_CallbackEnd += new Callback(CallbackPopupErrorConnection);
								PopupManager.ShowPopupMessage(i_Popup);
							}
						}
					}
				}
				
			}
		}
		m_FriendPendingIsUpdate = true;
		// Lets the main menu react once pending data is in, on success and failure alike.
		if(ApplicationManager.Instance.CurrentScreen == ApplicationConfig.SCREEN.MainMenuScreenRevised)
		{
			if(m_mainMenuCallback != null)
			{
				m_mainMenuCallback();
			}
		}

		foreach(DictionaryEntry entry in m_RequestArray)
		{
			Debug.Log(entry.Key + "  " + entry.Value);
		}
	}

	/// <summary>
	/// On success with "found" true, keys the new request id by the address saved in
	/// m_FriendGarbage; only a newly stored id adds the pending entry, shows the confirmation,
	/// calls m_callAddFriend and logs the event.
	/// </summary>
	public void Callback_AddInFriendListByMail(int i_Result, object i_Data)
	{
		if(i_Result == ServerRequestManager.SUCCESS)
		{
			if(i_Data != null)
			{
				Hashtable i_Response = (Hashtable)i_Data;
				// The reply must hold a bool under "found"; the cast fails on any other type.
				if((bool) i_Response["found"])
				{
					m_FriendGarbage.Nickname = (string)i_Response["to_username"];
					m_FriendGarbage.BloxxID = (string)i_Response["to"];
					// StoreRequest returns 0 when the address already has a stored id, and then
					// nothing is added and no popup appears.
					int storeResult = StoreRequest(m_FriendGarbage.Email, (string)i_Response["request_id"]);
					if(storeResult == 1)
					{
						m_FriendListPending.Add(m_FriendGarbage);
						PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
						i_Popup.m_Description = Language.Get("620002");
						i_Popup.m_TextBtnConfirm = "OK";
						i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
						PopupManager.ShowPopupMessage(i_Popup);
						
						m_callAddFriend();
						
						FlurryAmobeeBinding.ACTEventVirality(string.Empty, string.Empty, "AddFriend");
					}
				}
				else
				{
					PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
					i_Popup.m_Description = Language.Get("620003");
					i_Popup.m_TextBtnConfirm = "OK";
					i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
					PopupManager.ShowPopupMessage(i_Popup);
				}
			}
			else
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = Language.Get("620004");
				i_Popup.m_TextBtnConfirm = string.Empty;
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
			}
		}
		else
		{
			if(i_Data != null)
			{
				Hashtable table = (Hashtable)i_Data;
				if(table.ContainsKey("error_id") && table.ContainsKey("error_info"))
				{
					if(table["error_id"].GetType() == typeof(uint))
					{
						if((uint)(table["error_id"]) == ServerRequestManager.CLT_ERROR_NO_NET_ACCESS ||
						   (uint)(table["error_id"]) == ServerRequestManager.CLT_ERROR_SERVER_TIMEOUT)
						{
							if(ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
							{
								PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
								i_Popup.m_Description = Language.Get("50004");
								i_Popup.m_TextBtnConfirm = string.Empty;
								i_Popup.m_CallbackEnd += new Callback(CallbackPopupErrorConnection);
								PopupManager.ShowPopupMessage(i_Popup);
							}
						}
					}
					// PEToUint reads the id whatever its numeric type, so error 73 gets its own
					// popup; a connection error off the main menu shows this popup as well as the
					// connection one.
					if(PEReturnExtention.PEToUint(table["error_id"]) == 73)
					{
						PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
						i_Popup.m_Description = Language.Get("620006");
						i_Popup.m_TextBtnConfirm = string.Empty;
						i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
						PopupManager.ShowPopupMessage(i_Popup);
					}
				}
			}
			else
			{
				// A failure with no data is treated as a connection problem and sends the user to
				// the main menu unless already there.
				if(ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
				{
					PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
					i_Popup.m_Description = Language.Get("50004");
					i_Popup.m_TextBtnConfirm = string.Empty;
					i_Popup.m_CallbackEnd += new Callback(CallbackPopupErrorConnection);
					PopupManager.ShowPopupMessage(i_Popup);
				}
			}
		}
		// Runs after every outcome so listeners redraw from whatever the lists now hold.
		CallInit();
	}

	/// <summary>
	/// On success the reply must be a Hashtable carrying "user_a" and "user_b"; the friend kept by
	/// AcceptFriendRequest gets "user_a" as BloxxID and moves from received invitations to friends.
	/// </summary>
	public void Callback_AcceptFriendRequest(int i_Result, object i_Data)
	{

		if(i_Result == ServerRequestManager.SUCCESS)
		{
			Hashtable i_Response = (Hashtable)i_Data;
			if(i_Response.ContainsKey("user_a") && i_Response.ContainsKey("user_b"))
			{
				// Only BloxxID is filled from the reply; Nickname and Email stay as copied from
				// the invitation.
				m_FriendGarbage.BloxxID = (string)i_Response["user_a"];
				m_FriendList.Add(m_FriendGarbage);
				Debug.Log(m_FriendGarbage.Nickname + " (" + m_FriendGarbage.BloxxID + ") added!");
				// Removes the invitation by nickname; 1 means it was found, 0 leaves the list
				// unchanged.
				int check = UpdateFriendListToAdd(m_FriendGarbage);
				if(check == 1)
				{
					Debug.Log("ACCEPT FRIEND REQUEST :: UPDATED FRIENDLISTOADD");
				}
				else if (check == -1)
				{
					PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
					i_Popup.m_Description = "Error";
					i_Popup.m_TextBtnConfirm = "OK";
					i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
					PopupManager.ShowPopupMessage(i_Popup);
				}
			}
		}
		else
		{
			if(i_Data != null)
			{
				Hashtable hashTable = (Hashtable)i_Data;
				if(hashTable.ContainsKey("error_id") && hashTable.ContainsKey("error_info"))
				{
					PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
					// Server error ids arrive as double, client ones as uint; PEToInt takes both.
					switch(PEReturnExtention.PEToInt(hashTable["error_id"]))
					{
						case 82:
							i_Popup.m_Description = Language.Get("160008");
						break;
					
						default:
							i_Popup.m_Description = "Error from server ((" + hashTable["error_id"] + ") " + hashTable["error_info"] + ")";
							break;
					}
					i_Popup.m_TextBtnConfirm = string.Empty;
					i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
					PopupManager.ShowPopupMessage(i_Popup);
				}
			}
			else
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = "Error";
				i_Popup.m_TextBtnConfirm = "OK";
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
			}
		}
		CallInit();
	}

	/// <summary>
	/// On success drops the invitation kept in m_FriendGarbage and the m_RequestArray entry whose
	/// value equals the reply's requestid; a missing invitation shows a generic error popup.
	/// </summary>
	public void Callback_DeleteFriendRequest(int i_Result, object i_Data)
	{
		if(i_Result == ServerRequestManager.SUCCESS)
		{
			Hashtable i_Response = (Hashtable)i_Data;
			int check = UpdateFriendListToAdd(m_FriendGarbage);
			Debug.Log((string)i_Response["requestid"]);
			// Searches by value because the key may be an email or a nickname; the break right
			// after Remove stops iteration, since a Hashtable enumerator fails once the table
			// changes.
			foreach(DictionaryEntry entry in m_RequestArray)
			{
				if(((string)entry.Value).CompareTo((string)i_Response["requestid"]) == 0)
				{
					m_RequestArray.Remove(entry.Key);
					break;
				}
			}
			foreach(DictionaryEntry entry in m_RequestArray)
			{
				Debug.Log(entry.Key + "  " + entry.Value);
			}
			if(check == 1)
			{
				Debug.Log("ACCEPT FRIEND REQUEST :: UPDATED FRIENDLISTOADD");
			}
			else
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = "Error";
				i_Popup.m_TextBtnConfirm = "OK";
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
			}
		}
		else
		{
			if(i_Data != null)
			{
				Hashtable hashTable = (Hashtable)i_Data;
				if(hashTable.ContainsKey("error_id") && hashTable.ContainsKey("error_info"))
				{
					PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
					if(hashTable["error_id"].GetType() == typeof(uint))
					{
						if((uint)(hashTable["error_id"]) == ServerRequestManager.CLT_ERROR_NO_NET_ACCESS ||
						   (uint)(hashTable["error_id"]) == ServerRequestManager.CLT_ERROR_SERVER_TIMEOUT)
						{
							if(ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
							{
								i_Popup.m_Description = Language.Get("50004");
								i_Popup.m_CallbackEnd += new Callback(CallbackPopupErrorConnection);
								i_Popup.m_TextBtnConfirm = string.Empty;
								PopupManager.ShowPopupMessage(i_Popup);
								// Off the main menu a connection error broadcasts and returns
								// here, so the server-error popup below is not shown on top of it.
								CallInit();
								return;
							}
						}
					}
					 // PEToInt accepts any numeric type, the server's double as well as a client uint.
					 switch(PEReturnExtention.PEToInt(hashTable["error_id"]))
					{
						case 82:
							i_Popup.m_Description = Language.Get("160008");
						break;
					
						default:
							i_Popup.m_Description = "Error from server ((" + hashTable["error_id"] + ") " + hashTable["error_info"] + ")";
							break;
					}
					i_Popup.m_TextBtnConfirm = string.Empty;
					i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
					PopupManager.ShowPopupMessage(i_Popup);
				}
			}
			else
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = "Error";
				i_Popup.m_TextBtnConfirm = "OK";
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
			}
		}
		CallInit();
	}

	/// <summary>
	/// On success removes the sent invitation and its request id by the email kept in
	/// m_FriendGarbage; errors follow the same popup rules as Callback_DeleteFriendRequest with a
	/// different text for 82.
	/// </summary>
	public void Callback_DeleteInvitationSent(int i_Result, object i_Data)
	{
		if(i_Result == ServerRequestManager.SUCCESS)
		{
			int check = UpdateFriendInvitationsSent(m_FriendGarbage);
			if(check == 1)
			{
				Debug.Log("ACCEPT FRIEND REQUEST :: UPDATED INVITATIONS SENT");
			}
			else
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = "Error";
				i_Popup.m_TextBtnConfirm = "OK";
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
			}
		}
		else
		{
			if(i_Data != null)
			{
				Hashtable hashTable = (Hashtable)i_Data;
				if(hashTable.ContainsKey("error_id") && hashTable.ContainsKey("error_info"))
				{
					PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
					object i_Eid = hashTable["error_id"];
					// Only a uint id can be one of the client connection codes; every other id
					// reaches the switch below.
					if(i_Eid.GetType() == typeof(uint))
					{
						if((uint)i_Eid == ServerRequestManager.CLT_ERROR_NO_NET_ACCESS ||
						   (uint)i_Eid == ServerRequestManager.CLT_ERROR_SERVER_TIMEOUT)
						{
							if(ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
							{
								i_Popup.m_Description = Language.Get("50004");
								i_Popup.m_CallbackEnd += new Callback(CallbackPopupErrorConnection);
								i_Popup.m_TextBtnConfirm = string.Empty;
								PopupManager.ShowPopupMessage(i_Popup);
								CallInit();
								return;
							}
						}
					}
					switch(PEReturnExtention.PEToInt(i_Eid))
					{
						case 82:
							i_Popup.m_Description = Language.Get("160007");
						break;
					
						default:
							i_Popup.m_Description = "Error from server ((" + hashTable["error_id"] + ") " + hashTable["error_info"] + ")";
							break;
					}
					i_Popup.m_TextBtnConfirm = string.Empty;
					i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
					PopupManager.ShowPopupMessage(i_Popup);
				}
			}
			else
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = "Error";
				i_Popup.m_TextBtnConfirm = "OK";
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
			}
		}
		CallInit();
	}

	/// <summary>
	/// Leaves m_FriendGarbage unchanged when no received invitation has that BloxxID.
	/// </summary>
	private void SeekFriendToAdd(string i_FriendID)
	{
		foreach(Friend i_Friend in m_FriendListInvitationsReceived)
		{
			if(i_Friend.BloxxID == i_FriendID)
			{
				m_FriendGarbage = i_Friend;
				return;
			}
		}
	}

	/// <summary>
	/// Returns 1 and stores the id when the key is new, 0 when the key already has an id, so the
	/// first id per key wins.
	/// </summary>
	private int StoreRequest( string i_Username, string i_RequestID)
	{
		if(!m_RequestArray.ContainsKey(i_Username))
		{
			Debug.Log("Request " + i_RequestID + " is stored now.");
			m_RequestArray.Add(i_Username, i_RequestID);
			return 1;
		}
		Debug.Log("This user has already sent a request.");
		return 0;
	}

	/// <summary>
	/// Replaces the collections with new ones instead of clearing them, so references other code
	/// took to the old lists keep their old contents; challenge arrays are left as they are.
	/// </summary>
	public void ResetFriendLists()
	{
	    Debug.Log("-- reset friendlist ressources...");
		retrievedFriendFromServer = false;
		m_FriendList = new ArrayList();
		m_FriendListInvitationsReceived = new ArrayList();
		m_FriendListFacebook = new ArrayList();
		m_FriendListPending = new ArrayList();
		m_RequestArray = new Hashtable();
	}

	public void printFriends()
	{
		Debug.Log(":::::::::: PRINT FRIENDLIST :::::::::::::");
		foreach(Friend friend in m_FriendList)
		{
			Debug.Log("Friend : " + friend.FacebookID + " " + friend.BloxxID + " " + friend.Nickname + " " + friend.Email);
		}
		Debug.Log("----------Invitation received ---------------");
		foreach(Friend friend in m_FriendListInvitationsReceived)
		{
			Debug.Log("Friend in pending : " + friend.FacebookID + " " + friend.BloxxID + " " + friend.Nickname + " " + friend.Email);
		}
		Debug.Log("-----------Invitation sent --------------");
		foreach(Friend friend in m_FriendListPending)
		{
			Debug.Log("Friend in pending : " + friend.FacebookID + " " + friend.BloxxID + " " + friend.Nickname + " " + friend.Email);
		}
		
		Debug.Log("::::::::: END PRINT :::::::::::::");
	}

	/// <summary>
	/// A success with no matching friend_id shows a popup and skips CallInit; failures also skip
	/// it.
	/// </summary>
	public void Callback_UpdateFriendListByID(int i_Result, object i_Data)
	{
		if(i_Result == ServerRequestManager.SUCCESS)
		{
			if(i_Data != null)
			{
				Hashtable hashtable = (Hashtable)i_Data;
				Debug.Log("-- Callback deletefriend :: trying to update local structure : " + hashtable["friend_id"].ToString());
				foreach(Friend friend in m_FriendList)
				{
					// ToString lets a numeric or string friend_id match the string BloxxID; the
					// return right after Remove keeps the enumerator off the changed list.
					if(friend.BloxxID == hashtable["friend_id"].ToString())
					{
						m_FriendList.Remove(friend);
						CallInit();
						return;
					}
				}
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = Language.Get("620005");
				i_Popup.m_TextBtnConfirm = string.Empty;
				i_Popup.m_CallbackEnd += new Callback(CallbackPopup);
				PopupManager.ShowPopupMessage(i_Popup);
			}
		}
		else
		{
			if(i_Data != null)
			{
				Hashtable hashTable = (Hashtable)i_Data;
				if(hashTable.ContainsKey("error_id") && hashTable.ContainsKey("error_info"))
				{
					PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
					object i_Eid = hashTable["error_id"];
					if(i_Eid.GetType() == typeof(uint))
					{
						if((uint)i_Eid == ServerRequestManager.CLT_ERROR_NO_NET_ACCESS ||
						   (uint)i_Eid == ServerRequestManager.CLT_ERROR_SERVER_TIMEOUT)
						{
							if(ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
							{
								i_Popup.m_Description = Language.Get("50004");
								i_Popup.m_CallbackEnd += new Callback(CallbackPopupErrorConnection);
								i_Popup.m_TextBtnConfirm = string.Empty;
								PopupManager.ShowPopupMessage(i_Popup);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Empty handler given to popups that need no follow-up action.
	/// </summary>
	public void CallbackPopup()
	{
		
	}

	/// <summary>
	/// Returns to the previous screen when the popup closes.
	/// </summary>
	public void CallbackPopupError()
	{
		ApplicationManager.Instance.LoadPreviousScreen();
	}
	
	/// <summary>
	/// The one broadcast these methods use to tell listeners that the friend lists changed.
	/// </summary>
	public void CallInit()
	{
		Messenger.Broadcast("FriendlistInit");
	}

	/// <summary>
	/// The callback is stored in a field, so a second call before the reply replaces the first
	/// caller's callback.
	/// </summary>
	public void SendChallengeLevel(Callback<bool> i_Callback, uint i_IdFriend)
	{

		Hashtable hs = new Hashtable();
		hs["level_id"] = MyGameManager.Instance.m_IdLevelChallenge;
		hs["to_id"] = i_IdFriend;
		m_CallbackSendChallenge = i_Callback;
		ServerRequestManager.Instance.SendRequest("sendchallenge", hs, Callback_SendChallengeLevel, true, true);
		// Analytics event sent right after the request, whatever its outcome: P1 is the local time
		// as month/day/year hours:minutes:seconds, P2 the current user id, P3 the challenged
		// friend's id.
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("P1",DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));
		dic.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString());
		dic.Add("P3", i_IdFriend.ToString());
		FlurryManager.Instance.SendEventWithParam("Challenge Initiated", dic);
	}

	public void Callback_SendChallengeLevel(int i_Result, object i_Data)
	{
		if(i_Result == ServerRequestManager.SUCCESS)
		{
			// Lowers the remaining count loaded by Callback_FetchFriendChallenge so the screen can
			// show one challenge fewer without a new fetch.
			m_LevelChallenge.m_NbFriendChallenge--;
			if(m_CallbackSendChallenge != null)
			{
				m_CallbackSendChallenge(true);	
			}	
		}
		else
		{
			// The caller hears of the failure before any popup is built, and also when the reply
			// carries no data.
			if(m_CallbackSendChallenge != null)
			{
				m_CallbackSendChallenge(false);
			}
			if(i_Data != null)
			{
				Hashtable hashTable = (Hashtable)i_Data;
				if(hashTable.ContainsKey("error_id") && hashTable.ContainsKey("error_info"))
				{
					PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
					switch(PEReturnExtention.PEToInt(hashTable["error_id"]))
					{
					case 561:
						i_Popup.m_Description = "Already in Pending challenge";
						break;
					case 560:
						string str = Language.Get("710001");
						// For this error error_info holds a score; "###,###,###,##0" groups
						// digits, so 1234567 prints as 1,234,567 under a comma-grouping culture
						// and 0 still prints as 0.
						uint score = PEReturnExtention.PEToUint(hashTable["error_info"]);
						str = str.Replace("{0}",score.ToString("###,###,###,##0"));
						str = str.Replace("{1}",m_LevelChallenge.m_HighScore.ToString("###,###,###,##0"));
						i_Popup.m_Description = str;
						break;
					case 558:
						i_Popup.m_Description = "No available challenges for today";
						break;
					case 553:
						i_Popup.m_Description = Language.Get("710002");
						break;
					default:
						i_Popup.m_Description = "Error from server (" + hashTable["error_info"] + ")";
						break;
					}
					i_Popup.m_TextBtnConfirm = string.Empty;
					i_Popup.m_CallbackEnd += new Callback(CallbackErreurServer);
					PopupManager.ShowPopupMessage(i_Popup);
				}
			}
			else
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = "Error from server (unknow)";
				i_Popup.m_TextBtnConfirm = string.Empty;
				i_Popup.m_CallbackEnd += new Callback(CallbackErreurServer);
				PopupManager.ShowPopupMessage(i_Popup);
			}
		}
	}

	/// <summary>
	/// Stores both callbacks and the screen before sending, because Callback_FetchFriendChallenge
	/// and its coroutine read them when the reply arrives.
	/// </summary>
	public void FetchFriendChallenge(Callback i_Callback, Callback<FriendChallenged> i_CallbackAsync, ChallengeScreen chall)
	{
		Hashtable hs = new Hashtable();
		hs["level_id"] = MyGameManager.Instance.m_IdLevelChallenge;
		m_CallbackInitListChallenge = i_Callback;
		m_CallbackInitListChallengeAsync = i_CallbackAsync;
		m_ChallengeScreen = chall;
		ServerRequestManager.Instance.SendRequest("getchallengeinfo", hs, Callback_FetchFriendChallenge, true, true);
	}

	/// <summary>
	/// Reads the remaining challenge count, then fills the challenge list only when the reply's
	/// level_id equals m_LevelChallenge.m_LevelID and "data" is a Hashtable; every other success
	/// path calls the completion callback at once.
	/// </summary>
	private void Callback_FetchFriendChallenge(int i_Result, object i_Data)
	{
		if(i_Result == ServerRequestManager.SUCCESS)
		{
			bool needCallback = false;
			Hashtable table=(Hashtable)i_Data;
			if(table!=null)
			{
				// level_id must arrive as a decimal string; a missing key or any other type fails
				// here.
				uint levelID = uint.Parse((string)table["level_id"]);
				object result = table["challengesremaining"];
				// challengesremaining may arrive as a double or as a string; 2.0 becomes 2 and "2"
				// becomes 2.
				if (result.GetType() == typeof(double))
				{
					m_LevelChallenge.m_NbFriendChallenge = (int)((double)result);
				}
				else
				{
					m_LevelChallenge.m_NbFriendChallenge = int.Parse((string)result);
				}
				if(levelID==m_LevelChallenge.m_LevelID)
				{
					Hashtable subtable = null;
					if(table["data"] is Hashtable)
					{
						subtable = (Hashtable)table["data"];
					}

					if(subtable!=null)
					{
						// Sizes the screen's panel for every entry before the coroutine adds them
						// one by one.
						m_ChallengeScreen.UpdateTabPanelSize(subtable.Count);
						// Started by method name, so renaming FetchFriendListAsync breaks this
						// call without a compile error.
						StartCoroutine("FetchFriendListAsync",subtable);
					}
					else
					{
						needCallback=true;
					}
				}
				else
				{
					needCallback=true;
				}
			}
			else
			{
				needCallback=true;
			}
			if(needCallback&&m_CallbackInitListChallenge!=null)
			{			
				m_CallbackInitListChallenge();
			}
		}
		else
		{
			if(m_CallbackInitListChallenge != null)
			{
				m_CallbackInitListChallenge();
			}
			if(i_Data != null)
			{
				Hashtable hashTable = (Hashtable)i_Data;
				if(hashTable.ContainsKey("error_id") && hashTable.ContainsKey("error_info"))
				{
					object i_Eid = hashTable["error_id"];
					if(i_Eid.GetType() == typeof(uint))
					{
						if((uint)i_Eid == ServerRequestManager.CLT_ERROR_NO_NET_ACCESS ||
						   (uint)i_Eid == ServerRequestManager.CLT_ERROR_SERVER_TIMEOUT)
						{
							if(ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
							{
								PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
								i_Popup.m_Description = Language.Get("50004");
								i_Popup.m_TextBtnConfirm = string.Empty;
								i_Popup.m_CallbackEnd += new Callback(CallbackErreurServerChallengeScreen);
								PopupManager.ShowPopupMessage(i_Popup);
							}
						}
					}
				}
			}
			else
			{
				PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
				i_Popup.m_Description = "Error from server (unknow)";
				i_Popup.m_TextBtnConfirm = "OK";
				i_Popup.m_CallbackEnd += new Callback(CallbackErreurServer);
				PopupManager.ShowPopupMessage(i_Popup);
			}
		}
	}
	
	/// <summary>
	/// Builds m_FriendListChallenged from a table keyed by friend id, one entry per frame,
	/// reporting each entry through the async callback and calling the completion callback at the
	/// end.
	/// </summary>
	private IEnumerator FetchFriendListAsync(Hashtable iDataFriendList)
	{	
		// Sized from the whole table; an entry with a null value fills no slot and does not
		// advance i, so the last slots stay default.
		m_FriendListChallenged = new FriendChallenged[iDataFriendList.Count];
		int i =0;
		foreach(DictionaryEntry entry in iDataFriendList)
		{
			// Waits a frame before each entry, which spreads the work and UI updates over several
			// frames.
			yield return 0;
			FriendChallenged friend = new FriendChallenged();
			friend.ID = (string)entry.Key;
			Hashtable curData = (Hashtable)entry.Value;
			if(curData!=null)
			{
				friend.Username = (string)curData["username"];
				friend.Levelname = string.Empty;
				friend.Tries = (string)curData["tries"];
				friend.TargetScore = PEReturnExtention.PEToUint(curData["target_score"]);
				friend.HighScore = (string)curData["highscore"];
				friend.Start = (string)curData["start"];
				friend.Rewarded = (string)curData["rewarded"];
				if (curData.ContainsKey("levelid"))
				{
					friend.LevelId = (string)curData["levelid"];
				}
				else
				{
					// Fixed fallback level id used when the row has no "levelid" key.
					friend.LevelId = "69";
				}
				m_FriendListChallenged[i]=friend;
				i++;
			}
			// The async callback is held back until UIManager.instance exists.
			while(UIManager.instance==null)
			{
				yield return 0;
			}
			if(m_CallbackInitListChallengeAsync!=null)
			{
				m_CallbackInitListChallengeAsync(friend);
			}
		}
		if(m_CallbackInitListChallenge!=null)
			m_CallbackInitListChallenge();
	}
	private ChallengeScreen m_ChallengeScreen;
	/// <summary>
	/// Empty popup handler for challenge send and fetch errors.
	/// </summary>
	private void CallbackErreurServer()
	{
	}

	/// <summary>
	/// Compares Username with Nickname across the whole challenge list; returns false when the list
	/// was never built.
	/// </summary>
	public bool IsChallenged(Friend i_friend)
	{
		bool res = false;
		if(m_FriendListChallenged != null)
		{
			foreach(FriendChallenged fc in m_FriendListChallenged)
			{
				if(fc.Username == i_friend.Nickname)
				{
					res = true;
				}
			}
		}
		return res;
	}
	
	/// <summary>
	/// Stores the challenge id in IdChallengeOffline before sending, so the id is kept if the
	/// request does not succeed; uint.Parse throws when ChallengeId is not a decimal number.
	/// </summary>
	public void SendIncrementChallengeTry()
	{
		Hashtable hs = new Hashtable();
		hs["challenge_id"] = m_CurrentFriendChallenge.ChallengeId;
		CurrentUserManager.Instance[CurrentUserManager.TFieldName.IdChallengeOffline] = uint.Parse(m_CurrentFriendChallenge.ChallengeId);
		ServerRequestManager.Instance.SendRequest("incrementchallengetry", hs, Callback_SendIncrementChallengeTry, true, true);
	}

	public void Callback_SendIncrementChallengeTry(int i_Result, object i_Data)
	{
		if(i_Result == ServerRequestManager.SUCCESS)
		{
			// Success clears the stored id to 0 and adds the puzzle's play time to the total.
			CurrentUserManager.Instance[CurrentUserManager.TFieldName.IdChallengeOffline] = (uint) 0; 
			CurrentUserManager.Instance[CurrentUserManager.TFieldName.TotalTimePlayed] = 
				(float)CurrentUserManager.Instance[CurrentUserManager.TFieldName.TotalTimePlayed] +
				RefManager.Instance.m_BasePuzzle.GetTimePlayed;
		}
		else
		{
			// Failure adds the play time to the separate diff total and counts one more offline
			// failure.
			CurrentUserManager.Instance[CurrentUserManager.TFieldName.TotalTimePlayedDiff] = (float)CurrentUserManager.Instance[CurrentUserManager.TFieldName.TotalTimePlayedDiff] + RefManager.Instance.m_BasePuzzle.GetTimePlayed;
			CurrentUserManager.Instance[CurrentUserManager.TFieldName.TotalFailOffline] = 
				(uint) CurrentUserManager.Instance[CurrentUserManager.TFieldName.TotalFailOffline] + 1;
		}
	}

	/// <summary>
	/// Replaces the async callback used by the challenge coroutines, so only the latest caller
	/// receives entries.
	/// </summary>
	public void FetchMyChallenge( Callback<FriendChallenged> i_CallbackAsync)
	{
		m_CallbackInitListChallengeAsync = i_CallbackAsync;
		ServerRequestManager.Instance.SendRequest("getmychallenges", null, Callback_FetchMyChallenge, true, true);
	}
	
	public void Callback_FetchMyChallenge(int i_Result, object i_Data)
	{
		if(i_Result == ServerRequestManager.SUCCESS)
		{
			bool needCallback = false;
			Hashtable table=null;
			ArrayList subarray = null;
			// The reply may be an array or a table of challenges; any other type ends the callback
			// with no popup or callback.
			if(i_Data is ArrayList)
			{
				subarray = (ArrayList)i_Data ;
			}
			else if(i_Data is Hashtable)
			{
				table=(Hashtable)i_Data;
			}
			else
			{
				return;
			}
			if(subarray!=null)
			{
				// Started by method name; renaming the coroutine breaks this call without a
				// compile error.
				StartCoroutine("FetchLevelListAsyncArray",subarray);
			}
			else if (table!=null)
			{
				StartCoroutine("FetchLevelListAsyncHash",table);
			}
			else
			{
				needCallback=true;
			}
			if(needCallback&&m_CallbackInitListChallenge!=null)
			{
				m_CallbackInitListChallenge();
			}
		}
		else
		{
			// Every failure shows the connection popup, whatever the screen or error id.
			PopupManager.MessageDisplay i_Popup = new PopupManager.MessageDisplay();
			i_Popup.m_Description = Language.Get("50004");
			i_Popup.m_TextBtnConfirm = string.Empty;
			i_Popup.m_CallbackEnd += new Callback(CallbackPopupErrorConnection);
			PopupManager.ShowPopupMessage(i_Popup);
		}
	}

	/// <summary>
	/// Each array element must be a Hashtable with "tier" as an integer string, because the cast
	/// and int.Parse throw otherwise.
	/// </summary>
	private IEnumerator FetchLevelListAsyncArray(ArrayList iDataLevelList)
	{
		m_MyChallengeList = new FriendChallenged[iDataLevelList.Count];
		int i =0;
		foreach(Hashtable curData in iDataLevelList)
		{
			yield return 0;
			FriendChallenged Level = new FriendChallenged();
			Level.ChallengeId = (string)curData["challenge_id"];
			Level.ID = (string)curData["from_id"];
			Level.Username = (string)curData["username"];
			Level.Levelname = (string)curData["level_name"];
			Level.Tries = (string)curData["tries"];
			Level.TargetScore = PEReturnExtention.PEToUint(curData["target_score"]);
			Level.HighScore = (string)curData["highscore"];
			Level.Start = (string)curData["start"];
			Level.Rewarded = (string)curData["rewarded"];
			Level.Tier = int.Parse((string)curData["tier"]);
			if (curData.ContainsKey("level_id"))
			{
				Level.LevelId = (string)curData["level_id"];
			}
			else
			{
				Level.LevelId = "69";
			}
			m_MyChallengeList[i]=Level;
			i++;

			// Each entry waits until UIManager.instance exists before it is reported.
			while(UIManager.instance==null)
			{
				yield return 0;
			}
			if(m_CallbackInitListChallengeAsync!=null)
			{
				m_CallbackInitListChallengeAsync(Level);
			}
		}
		// Runs once after all entries, as the end signal for the play center screen.
		if(m_CallbackPlayCenterScreen!=null)
		{
			m_CallbackPlayCenterScreen();
		}
	}
	private IEnumerator FetchLevelListAsyncHash(Hashtable iDataLevelList)
	{
		// Sized from every key, including a "data" key that is skipped below, so with such a key
		// the last slot stays default.
		m_MyChallengeList = new FriendChallenged[iDataLevelList.Count];
		int i =0;
		foreach(DictionaryEntry entry in iDataLevelList)
		{
			yield return 0;
			// The frame is spent before the skip, so a "data" key still costs one frame.
			if((string)entry.Key=="data")
				continue;
			FriendChallenged Level = new FriendChallenged();
			Hashtable curData = (Hashtable)entry.Value;
			// An entry with a null value is still passed to the async callback, with every field
			// default.
			if(curData!=null)
			{
				Level.ChallengeId= (string)curData["challenge_id"];
				Level.ID = (string)curData["from_id"];
				Level.Username = (string)curData["username"];
				Level.Levelname = (string)curData["level_name"];
				Level.Tries = (string)curData["tries"];
				Level.TargetScore = PEReturnExtention.PEToUint(curData["target_score"]);
				Level.HighScore = (string)curData["highscore"];
				Level.Start = (string)curData["start"];
				Level.Rewarded = (string)curData["rewarded"];
				if (curData.ContainsKey("level_id"))
				{
					Level.LevelId = (string)curData["level_id"];
				}
				else
				{
					Level.LevelId = "69";
				}
				m_MyChallengeList[i]=Level;
				i++;
			}
			while(UIManager.instance==null)
			{
				yield return 0;
			}
			if(m_CallbackInitListChallengeAsync!=null)
			{
				m_CallbackInitListChallengeAsync(Level);
			}
		}
		if(m_CallbackPlayCenterScreen!=null)
		{
			m_CallbackPlayCenterScreen();
		}
	}

	/// <summary>
	/// start must hold six numbers split by space, dash or colon, in the order year, month, day,
	/// hour, minute, second; the result is end whole days minus the time since start, e.g. end 3
	/// and 1 day 6 hours elapsed give 1 day 18 hours, and a negative span once the limit has
	/// passed.
	/// </summary>
	public TimeSpan TimeRemaining(string start, int end)
	{
		char[] chr = {' ', '-', ':'};
		string[] strTab = start.Split(chr);
		DateTime istart = new DateTime(int.Parse(strTab[0]),int.Parse(strTab[1]),int.Parse(strTab[2]),int.Parse(strTab[3]),int.Parse(strTab[4]),int.Parse(strTab[5]));
		// Local time, so start must be local time too for the difference to hold.
		DateTime iend = DateTime.Now;
		TimeSpan idif = iend.Subtract(istart);
		TimeSpan fin = new TimeSpan(end, 0,0,0);
		return fin.Subtract(idif);
	}

	/// <summary>
	/// Goes back one screen after a challenge connection error unless already on the main menu.
	/// </summary>
	private void CallbackErreurServerChallengeScreen()
	{
		if(ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
			ApplicationManager.Instance.LoadPreviousScreen();
	}

	private void CallbackErreurServerFriendsScreen()
	{
	}

	/// <summary>
	/// Sends the user to the main menu after a connection popup unless already there.
	/// </summary>
	public void CallbackPopupErrorConnection()
	{
		if(ApplicationManager.Instance.CurrentScreen != ApplicationConfig.SCREEN.MainMenuScreenRevised)
		{
			ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreenRevised);
		}
	}
}
