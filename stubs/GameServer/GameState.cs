// Stand-in for the game's server: the state it keeps in memory (accounts, sessions, one-time pads, friend
// requests, scores, rewards) and its settings.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public sealed class Account
	{
		public uint UserId;
		public string Username = string.Empty;
		public string Email = string.Empty;
		// Empty for an account made through Facebook: such an account cannot log in with a password.
		public string Password = string.Empty;
		public long Coins;
		public string FacebookId = string.Empty;
		// Purchases made in the shop (the login reply's "purchases").
		public int Purchases;
		// Achievement id -> percent (0..100), sent with the login reply.
		public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
		// Rewards granted and not yet delivered; a login or session reply delivers them once.
		public readonly List<Reward> PendingRewards = new List<Reward>();
		public string OsType = string.Empty;
		public string PushToken = string.Empty;
		public int PushType;
		public string PushVersion = string.Empty;
	}

	public sealed class Session
	{
		public string Id;
		public uint UserId;
		public string DeviceId = string.Empty;
		// False once the account logs in again, registers again or changes its password.
		public bool Active = true;
	}

	public sealed class FriendRequest
	{
		public uint Id;
		public uint FromUserId;
		public uint ToUserId;
	}

	public sealed class ScoreEntry
	{
		public uint UserId;
		public uint LevelId;
		public uint Score;
		public double TimePlayed;
		public int Coins;
	}

	public sealed class Reward
	{
		public string Type = "daily";
		public uint LevelId;
		public int Rank;
		public int Coins;
	}

	/// <summary>
	/// Everything the server knows. The request loop and the host-side methods below lock <see cref="Sync"/>;
	/// a host reading or changing the collections directly while requests run should lock it too.
	/// </summary>
	public sealed partial class GameState
	{
		public readonly object Sync = new object();

		// Settings.
		// Key of the HMAC-SHA256 validations; the game's FacebookAPI.s_key.
		public string HashKey = "YOUR_FRIENDS_HASH_KEY";
		public long StartCoins;
		// Coins for ranks 1, 2, 3... of a daily challenge round.
		public int[] DailyRewardCoins = new int[] { 500, 300, 100 };
		// The level of the daily challenge round now running.
		public uint DailyLevelId = 1;

		public readonly List<Account> Accounts = new List<Account>();
		public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
		// One-time key -> pad; a pad is used once.
		public readonly Dictionary<string, string> OneTimePads = new Dictionary<string, string>();
		public readonly List<FriendRequest> FriendRequests = new List<FriendRequest>();
		public readonly List<ScoreEntry> Scores = new List<ScoreEntry>();

		uint m_NextUserId = 1;
		uint m_NextFriendRequestId = 1;

		#region Accounts and sessions
		public Account FindByLogin(string i_Login)
		{
			foreach (Account vAccount in Accounts)
			{
				if (Same(vAccount.Email, i_Login) || Same(vAccount.Username, i_Login))
					return vAccount;
			}
			return null;
		}

		public Account FindByEmail(string i_Email)
		{
			return Accounts.Find(a => Same(a.Email, i_Email));
		}

		public Account FindByUsername(string i_Username)
		{
			return Accounts.Find(a => Same(a.Username, i_Username));
		}

		public Account FindByFacebookId(string i_FacebookId)
		{
			return Accounts.Find(a => a.FacebookId.Length > 0 && a.FacebookId == i_FacebookId);
		}

		public Account FindById(uint i_UserId)
		{
			return Accounts.Find(a => a.UserId == i_UserId);
		}

		/// <summary>Host side too: makes an account (no check of duplicates).</summary>
		public Account CreateAccount(string i_Username, string i_Email, string i_Password, string i_FacebookId = "")
		{
			lock (Sync)
			{
				Account vAccount = new Account
				{
					UserId = m_NextUserId++,
					Username = i_Username ?? string.Empty,
					Email = i_Email ?? string.Empty,
					Password = i_Password ?? string.Empty,
					FacebookId = i_FacebookId ?? string.Empty,
					Coins = StartCoins,
				};
				Accounts.Add(vAccount);
				return vAccount;
			}
		}

		/// <summary>A new session for the account; its earlier sessions end (one active session per account).</summary>
		public Session OpenSession(Account i_Account, string i_DeviceId)
		{
			lock (Sync)
			{
				EndSessions(i_Account);
				Session vSession = new Session { Id = RandomHex(16), UserId = i_Account.UserId, DeviceId = i_DeviceId ?? string.Empty };
				Sessions[vSession.Id] = vSession;
				return vSession;
			}
		}

		public void EndSessions(Account i_Account)
		{
			lock (Sync)
			{
				foreach (Session vSession in Sessions.Values)
				{
					if (vSession.UserId == i_Account.UserId)
						vSession.Active = false;
				}
			}
		}

		/// <summary>The account of an active session used from the device it was opened on, or null.</summary>
		public Account ValidSessionAccount(string i_SessionId, string i_DeviceId)
		{
			lock (Sync)
			{
				Session vSession;
				if (string.IsNullOrEmpty(i_SessionId) || !Sessions.TryGetValue(i_SessionId, out vSession))
					return null;
				if (!IsValid(vSession, i_DeviceId))
					return null;
				return FindById(vSession.UserId);
			}
		}

		// A session is valid while active, and only from its own device when the request names one.
		public static bool IsValid(Session i_Session, string i_DeviceId)
		{
			if (!i_Session.Active)
				return false;
			return string.IsNullOrEmpty(i_DeviceId) || i_Session.DeviceId.Length == 0 || i_Session.DeviceId == i_DeviceId;
		}
		#endregion

		#region One-time pads and validations
		public KeyValuePair<string, string> NewOneTimePad()
		{
			lock (Sync)
			{
				string vKey = RandomHex(8);
				string vPad = RandomHex(16);
				OneTimePads[vKey] = vPad;
				return new KeyValuePair<string, string>(vKey, vPad);
			}
		}

		/// <summary>The pad of the key, removed (used once); null for an unknown or used key.</summary>
		public string TakeOneTimePad(string i_Key)
		{
			lock (Sync)
			{
				string vPad;
				if (string.IsNullOrEmpty(i_Key) || !OneTimePads.TryGetValue(i_Key, out vPad))
					return null;
				OneTimePads.Remove(i_Key);
				return vPad;
			}
		}

		/// <summary>HMAC-SHA256 of the UTF-8 text under HashKey, lower-case hex (as the game's CreateValidation).</summary>
		public string Validation(string i_Text)
		{
			using (HMACSHA256 vHmac = new HMACSHA256(Encoding.UTF8.GetBytes(HashKey ?? string.Empty)))
			{
				return Convert.ToHexString(vHmac.ComputeHash(Encoding.UTF8.GetBytes(i_Text))).ToLowerInvariant();
			}
		}
		#endregion

		#region Friend requests, scores and rewards
		/// <summary>Host side too: a friend request from one account to another.</summary>
		public FriendRequest AddFriendRequest(uint i_FromUserId, uint i_ToUserId)
		{
			lock (Sync)
			{
				FriendRequest vRequest = new FriendRequest { Id = m_NextFriendRequestId++, FromUserId = i_FromUserId, ToUserId = i_ToUserId };
				FriendRequests.Add(vRequest);
				return vRequest;
			}
		}

		public void AddScore(ScoreEntry i_Entry)
		{
			lock (Sync)
			{
				Scores.Add(i_Entry);
			}
		}

		/// <summary>
		/// Ends the daily challenge round of DailyLevelId: ranks each player's best score on that level (ties: the
		/// earlier score first), gives the first ranks the coins of DailyRewardCoins as rewards (added to the
		/// account now, announced by the next login or session reply), and starts the round of the next level.
		/// Host side (the server's clock is not modelled). Returns the rewards granted.
		/// </summary>
		public List<Reward> EndDailyChallenge()
		{
			lock (Sync)
			{
				Dictionary<uint, ScoreEntry> vBest = new Dictionary<uint, ScoreEntry>();
				List<uint> vOrder = new List<uint>();
				foreach (ScoreEntry vEntry in Scores)
				{
					if (vEntry.LevelId != DailyLevelId)
						continue;
					ScoreEntry vKnown;
					if (!vBest.TryGetValue(vEntry.UserId, out vKnown))
					{
						vBest[vEntry.UserId] = vEntry;
						vOrder.Add(vEntry.UserId);
					}
					else if (vEntry.Score > vKnown.Score)
					{
						vBest[vEntry.UserId] = vEntry;
					}
				}
				List<ScoreEntry> vRanking = new List<ScoreEntry>();
				foreach (uint vUserId in vOrder)
					vRanking.Add(vBest[vUserId]);
				// Stable sort: equal scores keep the order in which the players first scored.
				List<ScoreEntry> vSorted = new List<ScoreEntry>(vRanking);
				vSorted.Sort((a, b) =>
				{
					int vCompare = b.Score.CompareTo(a.Score);
					return vCompare != 0 ? vCompare : vRanking.IndexOf(a).CompareTo(vRanking.IndexOf(b));
				});
				List<Reward> vRewards = new List<Reward>();
				for (int i = 0; i < vSorted.Count && i < DailyRewardCoins.Length; i++)
				{
					Account vAccount = FindById(vSorted[i].UserId);
					if (vAccount == null)
						continue;
					Reward vReward = new Reward { Type = "daily", LevelId = DailyLevelId, Rank = i + 1, Coins = DailyRewardCoins[i] };
					vAccount.Coins += vReward.Coins;
					vAccount.PendingRewards.Add(vReward);
					vRewards.Add(vReward);
				}
				DailyLevelId++;
				return vRewards;
			}
		}
		#endregion

		static bool Same(string a, string b)
		{
			return !string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b) && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
		}

		static string RandomHex(int i_Bytes)
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(i_Bytes)).ToLowerInvariant();
		}
	}
}
