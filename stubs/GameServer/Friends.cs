// Stand-in for the game's server: the friend actions (friends, friend requests, Facebook friends) and the
// challenges a player received (list and tries), with the state they keep.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public sealed class Friendship
	{
		public uint UserA;
		public uint UserB;
	}

	/// <summary>A challenge on a level from one player to another (the game's FriendManager.FriendChallenged).</summary>
	public sealed class FriendChallenge
	{
		public uint Id;
		public uint FromUserId;
		public uint ToUserId;
		public uint LevelId;
		public string LevelName = string.Empty;
		// The challenger's score to beat, and the best score of the challenged player so far.
		public uint TargetScore;
		public uint HighScore;
		public int Tries;
		public int Tier;
		public bool Rewarded;
		// Server's local time; a challenge runs for ChallengeDays from it.
		public DateTime Start = DateTime.Now;
	}

	public static partial class ErrorIds
	{
		// The game tests these two numbers: 73 (FriendManager.Callback_AddInFriendListByMail) and 82 (the
		// accept and delete callbacks of friend requests).
		public const int FriendRequestExists = 73;
		public const int UnknownFriendRequest = 82;
		public const int CannotBefriendSelf = 100;
		public const int AlreadyFriends = 101;
		public const int NotAFriend = 102;
		public const int FacebookFriendsHashWrong = 103;
		public const int UnknownChallenge = 104;
	}

	public sealed partial class GameState
	{
		// The game's FriendManager.m_TimeEnd.
		public const int ChallengeDays = 3;

		public readonly List<Friendship> Friendships = new List<Friendship>();
		// User id -> the Facebook ids of the player's Facebook friends, as last uploaded.
		public readonly Dictionary<uint, List<string>> FacebookFriends = new Dictionary<uint, List<string>>();
		public readonly List<FriendChallenge> FriendChallenges = new List<FriendChallenge>();

		uint m_NextChallengeId = 1;

		public Friendship FindFriendship(uint i_UserA, uint i_UserB)
		{
			lock (Sync)
			{
				return Friendships.Find(f => (f.UserA == i_UserA && f.UserB == i_UserB) || (f.UserA == i_UserB && f.UserB == i_UserA));
			}
		}

		/// <summary>Host side too: makes two accounts friends.</summary>
		public Friendship AddFriendship(uint i_UserA, uint i_UserB)
		{
			lock (Sync)
			{
				Friendship vFriendship = new Friendship { UserA = i_UserA, UserB = i_UserB };
				Friendships.Add(vFriendship);
				return vFriendship;
			}
		}

		/// <summary>Host side too: a challenge starting now.</summary>
		public FriendChallenge AddFriendChallenge(uint i_FromUserId, uint i_ToUserId, uint i_LevelId, string i_LevelName, uint i_TargetScore)
		{
			lock (Sync)
			{
				FriendChallenge vChallenge = new FriendChallenge
				{
					Id = m_NextChallengeId++,
					FromUserId = i_FromUserId,
					ToUserId = i_ToUserId,
					LevelId = i_LevelId,
					LevelName = i_LevelName ?? string.Empty,
					TargetScore = i_TargetScore,
				};
				FriendChallenges.Add(vChallenge);
				return vChallenge;
			}
		}
	}

	public sealed partial class Actions
	{
		partial void AddFriendActions(Dictionary<string, Func<Params, object>> i_Handlers)
		{
			i_Handlers["retrievefriends"] = RetrieveFriends;
			i_Handlers["retrievependingfriendrequest"] = RetrievePendingFriendRequest;
			i_Handlers["addfriendbyemail"] = AddFriendByEmail;
			i_Handlers["acceptfriendrequest"] = AcceptFriendRequest;
			i_Handlers["deletefriendrequest"] = DeleteFriendRequest;
			i_Handlers["deletefriend"] = DeleteFriend;
			i_Handlers["uploadfacebookfriends"] = UploadFacebookFriends;
			i_Handlers["getmychallenges"] = GetMyChallenges;
			i_Handlers["incrementchallengetry"] = IncrementChallengeTry;
		}

		#region Friend actions
		// (session) -> [ { friend_id, facebook_id, username, email } ].
		object RetrieveFriends(Params p)
		{
			Account vMe = SessionAccount(p);
			List<object> vFriends = new List<object>();
			foreach (Friendship vFriendship in m_State.Friendships)
			{
				uint vOther = vFriendship.UserA == vMe.UserId ? vFriendship.UserB : vFriendship.UserB == vMe.UserId ? vFriendship.UserA : 0;
				Account vFriend = vOther != 0 ? m_State.FindById(vOther) : null;
				if (vFriend == null)
					continue;
				vFriends.Add(new Dictionary<string, object>
				{
					{ "friend_id", Id(vFriend.UserId) },
					{ "facebook_id", vFriend.FacebookId },
					{ "username", vFriend.Username },
					{ "email", vFriend.Email },
				});
			}
			return vFriends;
		}

		// (session) -> { from_me: [ { request_id, email } ], to_me: [ { request_id, email, username } ] }: the
		// requests sent (the other player's e-mail) and received (the sender's).
		object RetrievePendingFriendRequest(Params p)
		{
			Account vMe = SessionAccount(p);
			List<object> vFromMe = new List<object>();
			List<object> vToMe = new List<object>();
			foreach (FriendRequest vRequest in m_State.FriendRequests)
			{
				bool vSent = vRequest.FromUserId == vMe.UserId;
				if (!vSent && vRequest.ToUserId != vMe.UserId)
					continue;
				Account vOther = m_State.FindById(vSent ? vRequest.ToUserId : vRequest.FromUserId);
				if (vOther == null)
					continue;
				Dictionary<string, object> vEntry = new Dictionary<string, object> { { "request_id", Id(vRequest.Id) }, { "email", vOther.Email } };
				if (vSent)
				{
					vFromMe.Add(vEntry);
				}
				else
				{
					vEntry["username"] = vOther.Username;
					vToMe.Add(vEntry);
				}
			}
			return new Dictionary<string, object> { { "from_me", vFromMe }, { "to_me", vToMe } };
		}

		// email (session) -> { found: false } when no account has it, else a request to that account:
		// { found: true, request_id, to, to_username }.
		object AddFriendByEmail(Params p)
		{
			Account vMe = SessionAccount(p);
			string vEmail = p.Str("email").Trim();
			CheckEmail(vEmail);
			Account vOther = m_State.FindByEmail(vEmail);
			if (vOther == null)
				return new Dictionary<string, object> { { "found", false } };
			if (vOther.UserId == vMe.UserId)
				throw new ServerError(ErrorIds.CannotBefriendSelf, "You cannot add yourself as a friend.");
			if (m_State.FindFriendship(vMe.UserId, vOther.UserId) != null)
				throw new ServerError(ErrorIds.AlreadyFriends, "This player is already your friend.");
			if (m_State.FriendRequests.Exists(r => (r.FromUserId == vMe.UserId && r.ToUserId == vOther.UserId) || (r.FromUserId == vOther.UserId && r.ToUserId == vMe.UserId)))
				throw new ServerError(ErrorIds.FriendRequestExists, "A friend request between you and this player is already waiting.");
			FriendRequest vRequest = m_State.AddFriendRequest(vMe.UserId, vOther.UserId);
			return new Dictionary<string, object>
			{
				{ "found", true },
				{ "request_id", Id(vRequest.Id) },
				{ "to", Id(vOther.UserId) },
				{ "to_username", vOther.Username },
			};
		}

		// requestid (session; a request received) -> { user_a: the sender, now a friend, user_b: the player }.
		object AcceptFriendRequest(Params p)
		{
			Account vMe = SessionAccount(p);
			FriendRequest vRequest = FindRequest(p, r => r.ToUserId == vMe.UserId);
			m_State.FriendRequests.Remove(vRequest);
			if (m_State.FindFriendship(vRequest.FromUserId, vMe.UserId) == null)
				m_State.AddFriendship(vRequest.FromUserId, vMe.UserId);
			return new Dictionary<string, object> { { "user_a", Id(vRequest.FromUserId) }, { "user_b", Id(vMe.UserId) } };
		}

		// requestid (session; a request sent or received) -> { requestid }: the request is withdrawn or declined.
		object DeleteFriendRequest(Params p)
		{
			Account vMe = SessionAccount(p);
			FriendRequest vRequest = FindRequest(p, r => r.ToUserId == vMe.UserId || r.FromUserId == vMe.UserId);
			m_State.FriendRequests.Remove(vRequest);
			return new Dictionary<string, object> { { "requestid", Id(vRequest.Id) } };
		}

		// friend_id (session) -> { friend_id }: the two players are no longer friends.
		object DeleteFriend(Params p)
		{
			Account vMe = SessionAccount(p);
			uint vFriendId = (uint)Math.Max(0, p.Number("friend_id"));
			Friendship vFriendship = m_State.FindFriendship(vMe.UserId, vFriendId);
			if (vFriendship == null)
				throw new ServerError(ErrorIds.NotAFriend, "This player is not in your friend list.");
			m_State.Friendships.Remove(vFriendship);
			return new Dictionary<string, object> { { "friend_id", Id(vFriendId) } };
		}

		// facebookid, friends (ids), facebook_friends_hash = HMAC("id1-id2-...-facebookid"), rawme, rawfriend (the
		// Facebook answers: [ { id, name } ]) (session) -> { list: { facebook id: user id } } for the Facebook
		// friends who play, or { list: [] } when none does. The ids are read from rawfriend, in the same order as
		// friends (the request's reader has no list of strings); they are kept as the player's Facebook friends.
		object UploadFacebookFriends(Params p)
		{
			Account vMe = SessionAccount(p);
			string vFacebookId = p.Str("facebookid");
			if (vFacebookId.Length == 0)
				throw new ServerError(ErrorIds.MissingFacebookId, "The Facebook profile is missing. Please log in to Facebook again.");
			List<string> vIds = new List<string>();
			string vText = string.Empty;
			foreach (Params vFriend in p.List("rawfriend"))
			{
				if (!vFriend.Has("id"))
					continue;
				vIds.Add(vFriend.Str("id"));
				vText += vFriend.Str("id") + "-";
			}
			if (!string.Equals(m_State.Validation(vText + vFacebookId), p.Str("facebook_friends_hash"), StringComparison.OrdinalIgnoreCase))
				throw new ServerError(ErrorIds.FacebookFriendsHashWrong, "The Facebook friend list could not be verified.");
			m_State.FacebookFriends[vMe.UserId] = vIds;
			Dictionary<string, object> vPlaying = new Dictionary<string, object>();
			foreach (string vId in vIds)
			{
				Account vAccount = m_State.FindByFacebookId(vId);
				if (vAccount != null && vAccount.UserId != vMe.UserId)
					vPlaying[vId] = Id(vAccount.UserId);
			}
			object vList = vPlaying.Count > 0 ? (object)vPlaying : new List<object>();
			return new Dictionary<string, object> { { "list", vList } };
		}
		#endregion

		#region Challenges received
		// (session) -> [ { challenge_id, from_id, username, level_id, level_name, tries, target_score, highscore,
		// start "yyyy-MM-dd HH:mm:ss", rewarded, tier } ]: the running challenges sent to the player (all strings).
		object GetMyChallenges(Params p)
		{
			Account vMe = SessionAccount(p);
			List<object> vList = new List<object>();
			foreach (FriendChallenge vChallenge in m_State.FriendChallenges)
			{
				Account vFrom = m_State.FindById(vChallenge.FromUserId);
				if (vChallenge.ToUserId != vMe.UserId || vFrom == null || DateTime.Now >= vChallenge.Start.AddDays(GameState.ChallengeDays))
					continue;
				vList.Add(new Dictionary<string, object>
				{
					{ "challenge_id", Id(vChallenge.Id) },
					{ "from_id", Id(vFrom.UserId) },
					{ "username", vFrom.Username },
					{ "level_id", Id(vChallenge.LevelId) },
					{ "level_name", vChallenge.LevelName },
					{ "tries", vChallenge.Tries.ToString(CultureInfo.InvariantCulture) },
					{ "target_score", Id(vChallenge.TargetScore) },
					{ "highscore", Id(vChallenge.HighScore) },
					{ "start", vChallenge.Start.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) },
					{ "rewarded", vChallenge.Rewarded ? "1" : "0" },
					{ "tier", vChallenge.Tier.ToString(CultureInfo.InvariantCulture) },
				});
			}
			return vList;
		}

		// challenge_id (session; a challenge sent to the player) -> { challenge_id, tries }: one more try.
		object IncrementChallengeTry(Params p)
		{
			Account vMe = SessionAccount(p);
			uint vId = (uint)Math.Max(0, p.Number("challenge_id"));
			FriendChallenge vChallenge = m_State.FriendChallenges.Find(c => c.Id == vId && c.ToUserId == vMe.UserId);
			if (vChallenge == null)
				throw new ServerError(ErrorIds.UnknownChallenge, "This challenge is unknown or was not sent to you.");
			vChallenge.Tries++;
			return new Dictionary<string, object> { { "challenge_id", Id(vChallenge.Id) }, { "tries", vChallenge.Tries } };
		}
		#endregion

		FriendRequest FindRequest(Params p, Predicate<FriendRequest> i_Mine)
		{
			uint vId = (uint)Math.Max(0, p.Number("requestid"));
			FriendRequest vRequest = m_State.FriendRequests.Find(r => r.Id == vId && i_Mine(r));
			if (vRequest == null)
				throw new ServerError(ErrorIds.UnknownFriendRequest, "This friend request does not exist any more.");
			return vRequest;
		}

		static string Id(uint i_Id)
		{
			return i_Id.ToString(CultureInfo.InvariantCulture);
		}
	}
}
