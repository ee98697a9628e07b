// Stand-in for the game's server: the actions it answers, each computed from the state in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace GameServer
{
	/// <summary>The JSON object a request posts (its parameters); missing values read as empty or 0.</summary>
	public sealed class Params
	{
		readonly JsonElement m_Root;
		readonly bool m_HasRoot;

		public Params(JsonElement i_Root)
		{
			m_Root = i_Root;
			m_HasRoot = i_Root.ValueKind == JsonValueKind.Object;
		}

		public static Params Empty { get { return new Params(default(JsonElement)); } }

		public bool Has(string i_Name)
		{
			JsonElement vValue;
			return m_HasRoot && m_Root.TryGetProperty(i_Name, out vValue) && vValue.ValueKind != JsonValueKind.Null;
		}

		public string Str(string i_Name)
		{
			JsonElement vValue;
			if (!m_HasRoot || !m_Root.TryGetProperty(i_Name, out vValue))
				return string.Empty;
			return Text(vValue);
		}

		public double Number(string i_Name)
		{
			JsonElement vValue;
			if (!m_HasRoot || !m_Root.TryGetProperty(i_Name, out vValue))
				return 0;
			return Number(vValue);
		}

		public List<Params> List(string i_Name)
		{
			List<Params> vList = new List<Params>();
			JsonElement vValue;
			if (m_HasRoot && m_Root.TryGetProperty(i_Name, out vValue) && vValue.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement vItem in vValue.EnumerateArray())
					vList.Add(new Params(vItem));
			}
			return vList;
		}

		static string Text(JsonElement i_Value)
		{
			switch (i_Value.ValueKind)
			{
				case JsonValueKind.String: return i_Value.GetString();
				case JsonValueKind.Number: return i_Value.GetRawText();
				case JsonValueKind.True: return "true";
				case JsonValueKind.False: return "false";
				default: return string.Empty;
			}
		}

		static double Number(JsonElement i_Value)
		{
			double vNumber;
			if (i_Value.ValueKind == JsonValueKind.Number)
				return i_Value.GetDouble();
			if (i_Value.ValueKind == JsonValueKind.String && double.TryParse(i_Value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out vNumber))
				return vNumber;
			if (i_Value.ValueKind == JsonValueKind.True)
				return 1;
			return 0;
		}
	}

	/// <summary>
	/// Parameters the game adds to requests: "session_id" (every request once logged in) and "device_id" (the
	/// secured ones: login, registration, password reset, session check).
	/// </summary>
	public sealed partial class Actions
	{
		readonly GameState m_State;
		readonly Dictionary<string, Func<Params, object>> m_Handlers;

		public Actions(GameState i_State)
		{
			m_State = i_State;
			m_Handlers = new Dictionary<string, Func<Params, object>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "ping", Ping },
				{ "login", Login },
				{ "register", Register },
				{ "resetpassword", ResetPassword },
				{ "getsession", GetSession },
				{ "getonetimepad", GetOneTimePad },
				{ "loginwithfacebook", LoginWithFacebook },
				{ "registerwithfacebook", RegisterWithFacebook },
				{ "pushnotiftoken", PushNotifToken },
				{ "sendscoreoffline", SendScoreOffline },
			};
			AddFriendActions(m_Handlers);
			AddLevelActions(m_Handlers);
			AddChallengeActions(m_Handlers);
			AddShopActions(m_Handlers);
			AddEditorActions(m_Handlers);
		}

		// Each part of the game's server adds its actions in its own file.
		partial void AddFriendActions(Dictionary<string, Func<Params, object>> i_Handlers);
		partial void AddLevelActions(Dictionary<string, Func<Params, object>> i_Handlers);
		partial void AddChallengeActions(Dictionary<string, Func<Params, object>> i_Handlers);
		partial void AddShopActions(Dictionary<string, Func<Params, object>> i_Handlers);
		partial void AddEditorActions(Dictionary<string, Func<Params, object>> i_Handlers);

		public IEnumerable<string> Names { get { return m_Handlers.Keys; } }

		/// <summary>The reply of an action (a Dictionary or List tree); throws ServerError for a refused request.</summary>
		public object Run(string i_Action, Params i_Params)
		{
			Func<Params, object> vHandler;
			if (!m_Handlers.TryGetValue(i_Action ?? string.Empty, out vHandler))
				throw new ServerError(ErrorIds.UnknownAction, "The server does not know the action \"" + i_Action + "\".", 404);
			lock (m_State.Sync)
			{
				return vHandler(i_Params);
			}
		}

		#region Actions
		// { time }: the server's time (UTC, seconds since 1970).
		object Ping(Params p)
		{
			return new Dictionary<string, object> { { "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() } };
		}

		// email (an e-mail address or a username), password, ostype -> the login reply.
		object Login(Params p)
		{
			string vLogin = p.Str("email").Trim();
			string vPassword = p.Str("password");
			if (vLogin.Length == 0 || vPassword.Length == 0)
				throw new ServerError(ErrorIds.MissingCredentials, "Please enter your e-mail address or username and your password.");
			Account vAccount = m_State.FindByLogin(vLogin);
			if (vAccount == null)
				throw new ServerError(ErrorIds.UnknownLogin, "No account uses this e-mail address or username.");
			if (vAccount.Password.Length == 0 || vAccount.Password != vPassword)
				throw new ServerError(ErrorIds.WrongPassword, "The password is wrong. Please try again.");
			if (p.Has("ostype"))
				vAccount.OsType = p.Str("ostype");
			Session vSession = m_State.OpenSession(vAccount, p.Str("device_id"));
			return LoginReply(vAccount, vSession);
		}

		// email, username, password, ostype -> { session_id, user_id, username, email, coins }.
		object Register(Params p)
		{
			string vEmail = p.Str("email").Trim();
			string vUsername = p.Str("username").Trim();
			string vPassword = p.Str("password");
			CheckEmail(vEmail);
			CheckUsername(vUsername);
			if (vPassword.Length == 0)
				throw new ServerError(ErrorIds.MissingPassword, "Please choose a password.");
			if (m_State.FindByEmail(vEmail) != null)
				throw new ServerError(ErrorIds.EmailTaken, "An account already uses this e-mail address.");
			Account vAccount = m_State.CreateAccount(vUsername, vEmail, vPassword);
			vAccount.OsType = p.Str("ostype");
			Session vSession = m_State.OpenSession(vAccount, p.Str("device_id"));
			return RegistrationReply(vAccount, vSession);
		}

		// email, password (the new one) -> { email }. The account's sessions end.
		object ResetPassword(Params p)
		{
			string vEmail = p.Str("email").Trim();
			string vPassword = p.Str("password");
			if (vEmail.Length == 0)
				throw new ServerError(ErrorIds.InvalidEmail, "Please enter your e-mail address.");
			Account vAccount = m_State.FindByEmail(vEmail);
			if (vAccount == null)
				throw new ServerError(ErrorIds.UnknownEmail, "No account uses this e-mail address.");
			if (vPassword.Length == 0)
				throw new ServerError(ErrorIds.MissingPassword, "Please choose a new password.");
			vAccount.Password = vPassword;
			m_State.EndSessions(vAccount);
			return new Dictionary<string, object> { { "email", vAccount.Email } };
		}

		// session_id, device_id -> { valid: 1, user_id, username, email, coins, purchases, rewards,
		// pendingfriendrequest } for an active session of this device, { valid: 0 } for an ended one or one
		// opened on another device; an unknown session is refused with SessionWrong.
		object GetSession(Params p)
		{
			string vSessionId = p.Str("session_id");
			Session vSession;
			if (vSessionId.Length == 0 || !m_State.Sessions.TryGetValue(vSessionId, out vSession))
				throw new ServerError(ErrorIds.SessionWrong, "Your session is unknown to the server. Please log in again.");
			Account vAccount = m_State.FindById(vSession.UserId);
			if (vAccount == null || !GameState.IsValid(vSession, p.Str("device_id")))
				return new Dictionary<string, object> { { "valid", 0 } };
			Dictionary<string, object> vReply = new Dictionary<string, object>
			{
				{ "valid", 1 },
				{ "session_id", vSession.Id },
				{ "user_id", vAccount.UserId },
				{ "username", vAccount.Username },
				{ "email", vAccount.Email },
				{ "coins", vAccount.Coins },
				{ "purchases", vAccount.Purchases },
			};
			AddNews(vReply, vAccount);
			return vReply;
		}

		// -> { onetimekey, onetimepad }: the pad is used once, by the next Facebook login or registration.
		object GetOneTimePad(Params p)
		{
			KeyValuePair<string, string> vPad = m_State.NewOneTimePad();
			return new Dictionary<string, object> { { "onetimekey", vPad.Key }, { "onetimepad", vPad.Value } };
		}

		// fbid, key, validation = HMAC("device_id-fbid-pad"), ostype -> the login reply.
		object LoginWithFacebook(Params p)
		{
			string vFacebookId = p.Str("fbid").Trim();
			if (vFacebookId.Length == 0)
				throw new ServerError(ErrorIds.MissingFacebookId, "The Facebook profile is missing. Please log in to Facebook again.");
			CheckValidation(p, p.Str("device_id") + "-" + vFacebookId + "-");
			Account vAccount = m_State.FindByFacebookId(vFacebookId);
			if (vAccount == null)
				throw new ServerError(ErrorIds.FacebookNotRegistered, "No account is linked to this Facebook profile. Please register first.");
			if (p.Has("ostype"))
				vAccount.OsType = p.Str("ostype");
			Session vSession = m_State.OpenSession(vAccount, p.Str("device_id"));
			return LoginReply(vAccount, vSession);
		}

		// fbid, username, email, key, validation = HMAC("device_id-fbid-username-pad"), ostype
		// -> { session_id, user_id, username, email, coins }.
		object RegisterWithFacebook(Params p)
		{
			string vFacebookId = p.Str("fbid").Trim();
			string vUsername = p.Str("username").Trim();
			string vEmail = p.Str("email").Trim();
			if (vFacebookId.Length == 0)
				throw new ServerError(ErrorIds.MissingFacebookId, "The Facebook profile is missing. Please log in to Facebook again.");
			// The username is hashed as sent.
			CheckValidation(p, p.Str("device_id") + "-" + vFacebookId + "-" + p.Str("username") + "-");
			CheckUsername(vUsername);
			if (m_State.FindByFacebookId(vFacebookId) != null)
				throw new ServerError(ErrorIds.FacebookTaken, "This Facebook profile already has an account. Please log in with Facebook.");
			if (vEmail.Length > 0 && m_State.FindByEmail(vEmail) != null)
				throw new ServerError(ErrorIds.EmailTaken, "An account already uses this e-mail address.");
			Account vAccount = m_State.CreateAccount(vUsername, vEmail, string.Empty, vFacebookId);
			vAccount.OsType = p.Str("ostype");
			Session vSession = m_State.OpenSession(vAccount, p.Str("device_id"));
			return RegistrationReply(vAccount, vSession);
		}

		// token, type, version (session) -> { token, type }: the device's push token kept on the account.
		object PushNotifToken(Params p)
		{
			Account vAccount = SessionAccount(p);
			string vToken = p.Str("token");
			if (vToken.Length == 0)
				throw new ServerError(ErrorIds.BadRequest, "The push notification token is missing.");
			vAccount.PushToken = vToken;
			vAccount.PushType = (int)p.Number("type");
			vAccount.PushVersion = p.Str("version");
			return new Dictionary<string, object> { { "token", vAccount.PushToken }, { "type", vAccount.PushType } };
		}

		// scores: [ { level_id, score, time, coins } ] (session) -> { coins, scores }: each score is recorded
		// (daily challenge rounds rank them) and its coins, earned offline, are added to the account.
		object SendScoreOffline(Params p)
		{
			Account vAccount = SessionAccount(p);
			List<Params> vScores = p.List("scores");
			foreach (Params vScore in vScores)
			{
				double vCoins = vScore.Number("coins");
				ScoreEntry vEntry = new ScoreEntry
				{
					UserId = vAccount.UserId,
					LevelId = (uint)Math.Max(0, vScore.Number("level_id")),
					Score = (uint)Math.Max(0, vScore.Number("score")),
					TimePlayed = vScore.Number("time"),
					Coins = (int)Math.Max(0, vCoins),
				};
				m_State.AddScore(vEntry);
				vAccount.Coins += vEntry.Coins;
			}
			return new Dictionary<string, object> { { "coins", vAccount.Coins }, { "scores", vScores.Count } };
		}
		#endregion

		#region Replies and checks
		// The fields LoginManager.SvrLoginClbk, LeaderboardManager.FetchRewardLeaderboard,
		// FriendManager.FetchInvitationsReceived, AchievementsManager.LoadAchievements and
		// ShopManager.FirstFlurryPurchases read.
		Dictionary<string, object> LoginReply(Account i_Account, Session i_Session)
		{
			Dictionary<string, object> vAchievements = new Dictionary<string, object>();
			foreach (KeyValuePair<string, double> vPair in i_Account.Achievements)
				vAchievements[vPair.Key] = vPair.Value;
			Dictionary<string, object> vReply = new Dictionary<string, object>
			{
				{ "session_id", i_Session.Id },
				{ "user_id", i_Account.UserId },
				{ "username", i_Account.Username },
				{ "email", i_Account.Email },
				{ "coins", i_Account.Coins },
				{ "purchases", i_Account.Purchases },
				{ "achievements", vAchievements },
			};
			AddNews(vReply, i_Account);
			return vReply;
		}

		static Dictionary<string, object> RegistrationReply(Account i_Account, Session i_Session)
		{
			return new Dictionary<string, object>
			{
				{ "session_id", i_Session.Id },
				{ "user_id", i_Account.UserId },
				{ "username", i_Account.Username },
				{ "email", i_Account.Email },
				{ "coins", i_Account.Coins },
			};
		}

		// "rewards" (delivered once: they leave the account) and "pendingfriendrequest" (requests received).
		void AddNews(Dictionary<string, object> i_Reply, Account i_Account)
		{
			List<object> vRewards = new List<object>();
			foreach (Reward vReward in i_Account.PendingRewards)
			{
				vRewards.Add(new Dictionary<string, object>
				{
					{ "type", vReward.Type },
					{ "level_id", vReward.LevelId },
					{ "rank", vReward.Rank },
					{ "coins", vReward.Coins },
				});
			}
			i_Account.PendingRewards.Clear();
			i_Reply["rewards"] = vRewards;

			List<object> vRequests = new List<object>();
			foreach (FriendRequest vRequest in m_State.FriendRequests)
			{
				if (vRequest.ToUserId != i_Account.UserId)
					continue;
				Account vFrom = m_State.FindById(vRequest.FromUserId);
				if (vFrom == null)
					continue;
				// "to": the Bloxx id of the player the request would make a friend (its sender).
				vRequests.Add(new Dictionary<string, object>
				{
					{ "id", vRequest.Id.ToString(CultureInfo.InvariantCulture) },
					{ "to", vFrom.UserId.ToString(CultureInfo.InvariantCulture) },
					{ "username", vFrom.Username },
					{ "email", vFrom.Email },
				});
			}
			i_Reply["pendingfriendrequest"] = vRequests;
		}

		Account SessionAccount(Params p)
		{
			Account vAccount = m_State.ValidSessionAccount(p.Str("session_id"), p.Str("device_id"));
			if (vAccount == null)
				throw new ServerError(ErrorIds.SessionWrong, "You are not logged in, or your session has ended. Please log in again.");
			return vAccount;
		}

		// The one-time pad of "key" is used up, and "validation" must be HMAC(i_TextBeforePad + pad).
		void CheckValidation(Params p, string i_TextBeforePad)
		{
			string vPad = m_State.TakeOneTimePad(p.Str("key"));
			if (vPad == null)
				throw new ServerError(ErrorIds.UnknownOneTimeKey, "The Facebook sign-in has expired. Please try again.");
			string vExpected = m_State.Validation(i_TextBeforePad + vPad);
			if (!string.Equals(vExpected, p.Str("validation"), StringComparison.OrdinalIgnoreCase))
				throw new ServerError(ErrorIds.BadValidation, "The Facebook sign-in could not be verified. Please try again.");
		}

		static void CheckEmail(string i_Email)
		{
			int vAt = i_Email.IndexOf('@');
			if (vAt <= 0 || vAt == i_Email.Length - 1 || i_Email.IndexOf(' ') >= 0)
				throw new ServerError(ErrorIds.InvalidEmail, "Please enter a valid e-mail address.");
		}

		void CheckUsername(string i_Username)
		{
			if (i_Username.Length == 0)
				throw new ServerError(ErrorIds.MissingUsername, "Please choose a username.");
			if (m_State.FindByUsername(i_Username) != null)
				throw new ServerError(ErrorIds.UsernameTaken, "This username is already taken. Please choose another one.");
		}
		#endregion
	}
}
