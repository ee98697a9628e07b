// Stand-in for the game's server: the challenges a player sends to friends on a level (getchallengeinfo,
// sendchallenge), kept in the friend part's GameState.FriendChallenges.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public static partial class ErrorIds
	{
		// The game tests these numbers (FriendManager.Callback_SendChallengeLevel).
		public const int NoChallengeLeftToday = 558;
		public const int ChallengePending = 561;
	}

	public sealed partial class GameState
	{
		// Challenges a player may send in a day (server's local day).
		public int ChallengesPerDay = 5;

		public bool IsRunning(FriendChallenge i_Challenge)
		{
			return DateTime.Now < i_Challenge.Start.AddDays(ChallengeDays);
		}

		public int ChallengesRemaining(uint i_UserId)
		{
			int vSentToday = FriendChallenges.FindAll(c => c.FromUserId == i_UserId && c.Start.Date == DateTime.Now.Date).Count;
			return Math.Max(0, ChallengesPerDay - vSentToday);
		}
	}

	public sealed partial class Actions
	{
		partial void AddChallengeActions(Dictionary<string, Func<Params, object>> i_Handlers)
		{
			i_Handlers["getchallengeinfo"] = GetChallengeInfo;
			i_Handlers["sendchallenge"] = SendChallenge;
		}

		// level_id (session) -> { level_id, challengesremaining, data: { friend id: { username, tries, target_score,
		// highscore, start "yyyy-MM-dd HH:mm:ss", rewarded, levelid } } }: the running challenges the player sent on
		// the level (all strings), and how many more the player may send today.
		object GetChallengeInfo(Params p)
		{
			Account vMe = SessionAccount(p);
			uint vLevelId = (uint)Math.Max(0, p.Number("level_id"));
			Dictionary<string, object> vData = new Dictionary<string, object>();
			foreach (FriendChallenge vChallenge in m_State.FriendChallenges)
			{
				Account vTo = m_State.FindById(vChallenge.ToUserId);
				if (vChallenge.FromUserId != vMe.UserId || vChallenge.LevelId != vLevelId || vTo == null || !m_State.IsRunning(vChallenge))
					continue;
				vData[Id(vTo.UserId)] = new Dictionary<string, object>
				{
					{ "username", vTo.Username },
					{ "tries", vChallenge.Tries.ToString(CultureInfo.InvariantCulture) },
					{ "target_score", Id(vChallenge.TargetScore) },
					{ "highscore", Id(vChallenge.HighScore) },
					{ "start", vChallenge.Start.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) },
					{ "rewarded", vChallenge.Rewarded ? "1" : "0" },
					{ "levelid", Id(vLevelId) },
				};
			}
			return new Dictionary<string, object>
			{
				{ "level_id", Id(vLevelId) },
				{ "challengesremaining", m_State.ChallengesRemaining(vMe.UserId) },
				{ "data", vData },
			};
		}

		// level_id, to_id (session; a friend) -> { challenge_id, challengesremaining }: a challenge starting now, whose
		// score to beat is the player's best score on the level. Refused while one runs to that friend on the level,
		// and when none is left today.
		object SendChallenge(Params p)
		{
			Account vMe = SessionAccount(p);
			uint vLevelId = (uint)Math.Max(0, p.Number("level_id"));
			uint vToId = (uint)Math.Max(0, p.Number("to_id"));
			if (m_State.FindFriendship(vMe.UserId, vToId) == null)
				throw new ServerError(ErrorIds.NotAFriend, "This player is not in your friend list.");
			if (m_State.FriendChallenges.Exists(c => c.FromUserId == vMe.UserId && c.ToUserId == vToId && c.LevelId == vLevelId && m_State.IsRunning(c)))
				throw new ServerError(ErrorIds.ChallengePending, "A challenge to this friend on this level is already running.");
			if (m_State.ChallengesRemaining(vMe.UserId) <= 0)
				throw new ServerError(ErrorIds.NoChallengeLeftToday, "No challenge left for today.");
			uint vBest = 0;
			foreach (ScoreEntry vScore in m_State.Scores)
			{
				if (vScore.UserId == vMe.UserId && vScore.LevelId == vLevelId)
					vBest = Math.Max(vBest, vScore.Score);
			}
			StoredLevel vLevel;
			m_State.Levels.TryGetValue(vLevelId, out vLevel);
			FriendChallenge vChallenge = m_State.AddFriendChallenge(vMe.UserId, vToId, vLevelId, vLevel != null ? vLevel.Name : string.Empty, vBest);
			// The game reads the tier 1-based (saving prices and rewards by tier): it follows the level's difficulty.
			vChallenge.Tier = Math.Clamp((vLevel != null ? vLevel.Difficulty : 0) + 1, 1, 3);
			return new Dictionary<string, object>
			{
				{ "challenge_id", Id(vChallenge.Id) },
				{ "challengesremaining", m_State.ChallengesRemaining(vMe.UserId) },
			};
		}
	}
}
