// Stand-in for the Prime31 Facebook plugin for Android (FacebookAndroid): a sign-in service answering from the login outcome, profile and friend list that the host sets; events through FacebookManager.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
	/// <summary>A wall post made through graphRequest("&lt;id&gt;/feed", "POST", ...).</summary>
	public class Post
	{
		public string TargetId;
		public Dictionary<string, string> Parameters;
		public string PostId;
	}

	const string c_LoginFailure = "The user refused the login.";

	static bool s_SessionValid = false;
	static string s_AccessToken = string.Empty;
	static int s_LoginCount = 0;

	#region Host side
	/// <summary>Whether loginWithRequestedPermissions succeeds (default false: refused).</summary>
	public static bool LoginSucceeds { get; set; }
	/// <summary>Answer to graphRequest("me"): keys id, name, first_name, last_name, email... (copied, numbers as double).</summary>
	public static Hashtable Profile { get; set; }
	/// <summary>Answer to graphRequest("me/friends"): Hashtables with at least id and name.</summary>
	public static ArrayList Friends { get; set; }
	/// <summary>Every graph request as "METHOD path", in order.</summary>
	public static readonly List<string> GraphRequests = new List<string>();
	public static readonly List<Post> Posts = new List<Post>();
	/// <summary>Number of calls of showPostMessageDialogWithOptions.</summary>
	public static int DialogCount { get; private set; }

	public static void Configure(bool i_LoginSucceeds, Hashtable i_Profile, ArrayList i_Friends)
	{
		LoginSucceeds = i_LoginSucceeds;
		Profile = i_Profile;
		Friends = i_Friends;
	}

	/// <summary>Back to the defaults: login refused, no profile, no friends, no session, empty records, no pending event.</summary>
	public static void Reset()
	{
		LoginSucceeds = false;
		Profile = null;
		Friends = null;
		s_SessionValid = false;
		s_AccessToken = string.Empty;
		s_LoginCount = 0;
		GraphRequests.Clear();
		Posts.Clear();
		DialogCount = 0;
		FacebookManager.ClearPending();
	}
	#endregion

	#region Prime31 API
	public static void init(string i_AppId)
	{
	}

	public static bool isSessionValid()
	{
		return s_SessionValid;
	}

	/// <summary>Empty when there is no session.</summary>
	public static string getAccessToken()
	{
		return s_AccessToken;
	}

	/// <summary>Raises loginSucceededEvent (session valid) or loginFailedEvent, at once.</summary>
	public static void loginWithRequestedPermissions(string[] i_Permissions)
	{
		if (LoginSucceeds)
		{
			s_SessionValid = true;
			s_AccessToken = "access-token-" + (++s_LoginCount);
			FacebookManager.RaiseLoginSucceeded();
		}
		else
		{
			FacebookManager.RaiseLoginFailed(c_LoginFailure);
		}
	}

	/// <summary>
	/// Ends the session; loggedOutEvent comes at the next frame (at once it would re-enter the game's
	/// logout, which calls logout again from its loggedOutEvent handler).
	/// </summary>
	public static void logout()
	{
		s_SessionValid = false;
		s_AccessToken = string.Empty;
		FacebookManager.RaiseNextFrame(FacebookManager.RaiseLoggedOut);
	}

	/// <summary>
	/// Answers at once through customRequestReceivedEvent, or customRequestFailedEvent without a session or
	/// for a request it does not serve: GET "me" (the profile, only the keys of the "fields" parameter when
	/// given), GET "me/friends" ({"data": [{id, name}...]}), POST "&lt;id&gt;/feed" (recorded in Posts,
	/// answered {"id": post id}).
	/// </summary>
	public static void graphRequest(string i_GraphPath, string i_HttpMethod, Dictionary<string, string> i_Parameters)
	{
		string vPath = (i_GraphPath ?? string.Empty).Trim('/');
		string vMethod = (i_HttpMethod ?? "GET").ToUpperInvariant();
		GraphRequests.Add(vMethod + " " + vPath);

		if (!s_SessionValid)
		{
			FacebookManager.RaiseCustomRequestFailed("An active access token must be used to query information about the current user.");
			return;
		}

		if (vMethod == "GET" && vPath == "me")
		{
			if (Profile == null)
				FacebookManager.RaiseCustomRequestFailed("No profile.");
			else
				FacebookManager.RaiseCustomRequestReceived(ProfileAnswer(i_Parameters));
		}
		else if (vMethod == "GET" && vPath == "me/friends")
		{
			FacebookManager.RaiseCustomRequestReceived(FriendsAnswer());
		}
		else if (vMethod == "POST" && vPath.EndsWith("/feed") && vPath.Length > "/feed".Length)
		{
			string vTarget = vPath.Substring(0, vPath.Length - "/feed".Length);
			if (vTarget == "me" && Profile != null && Profile["id"] != null)
				vTarget = Profile["id"].ToString();
			Post vPost = new Post();
			vPost.TargetId = vTarget;
			vPost.Parameters = i_Parameters != null ? new Dictionary<string, string>(i_Parameters) : new Dictionary<string, string>();
			vPost.PostId = vTarget + "_" + (Posts.Count + 1);
			Posts.Add(vPost);
			Hashtable vAnswer = new Hashtable();
			vAnswer["id"] = vPost.PostId;
			FacebookManager.RaiseCustomRequestReceived(vAnswer);
		}
		else
		{
			FacebookManager.RaiseCustomRequestFailed("Unsupported request: " + vMethod + " " + vPath);
		}
	}

	/// <summary>Counted in DialogCount; raises dialogCompletedEvent at once.</summary>
	public static void showPostMessageDialogWithOptions(string i_Link, string i_LinkName, string i_LinkToImage, string i_Caption)
	{
		DialogCount++;
		FacebookManager.RaiseDialogCompleted();
	}
	#endregion

	static Hashtable ProfileAnswer(Dictionary<string, string> i_Parameters)
	{
		string vFields;
		if (i_Parameters == null || !i_Parameters.TryGetValue("fields", out vFields) || string.IsNullOrEmpty(vFields))
			return (Hashtable)Decoded(Profile);

		Hashtable vAnswer = new Hashtable();
		foreach (string vField in ("id," + vFields).Split(','))
		{
			string vKey = vField.Trim();
			if (vKey.Length > 0 && Profile.ContainsKey(vKey))
				vAnswer[vKey] = Decoded(Profile[vKey]);
		}
		return vAnswer;
	}

	static Hashtable FriendsAnswer()
	{
		ArrayList vData = new ArrayList();
		if (Friends != null)
		{
			foreach (object vEntry in Friends)
			{
				Hashtable vFriend = vEntry as Hashtable;
				if (vFriend == null)
					continue;
				Hashtable vCopy = new Hashtable();
				vCopy["id"] = Decoded(vFriend["id"]);
				vCopy["name"] = Decoded(vFriend["name"]);
				vData.Add(vCopy);
			}
		}
		Hashtable vAnswer = new Hashtable();
		vAnswer["data"] = vData;
		return vAnswer;
	}

	// A copy shaped as Prime31's JSON decoder returns it: Hashtable, ArrayList, string, bool, double.
	static object Decoded(object i_Value)
	{
		if (i_Value is IDictionary)
		{
			Hashtable vTable = new Hashtable();
			foreach (DictionaryEntry vEntry in (IDictionary)i_Value)
				vTable[vEntry.Key.ToString()] = Decoded(vEntry.Value);
			return vTable;
		}
		if (i_Value is IList && !(i_Value is string))
		{
			ArrayList vList = new ArrayList();
			foreach (object vItem in (IList)i_Value)
				vList.Add(Decoded(vItem));
			return vList;
		}
		if (i_Value is sbyte || i_Value is byte || i_Value is short || i_Value is ushort || i_Value is int || i_Value is uint
			|| i_Value is long || i_Value is ulong || i_Value is float || i_Value is decimal)
			return Convert.ToDouble(i_Value, System.Globalization.CultureInfo.InvariantCulture);
		return i_Value;
	}
}
