// Stand-in for the game's server: the levels it hands out (daily challenge, discovery playlists, a challenge's
// level), the scores and ranks, failed rounds, levels saved by players, votes, and friend-challenge results.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>A level the server hands out; Data is the game's level text (LoadingManager.ReadLevel).</summary>
	public sealed class StoredLevel
	{
		public uint Id;
		public string Name = string.Empty;
		public int Difficulty;
		public int Version = 1;
		public string Data = string.Empty;
		public int Likes;
		public int Dislikes;
	}

	/// <summary>A playlist of discovery levels; its id is its index in GameState.Playlists.</summary>
	public sealed class Playlist
	{
		public string Name = string.Empty;
		public int Cost;
		public readonly List<uint> LevelIds = new List<uint>();
	}

	public static partial class ErrorIds
	{
		public const int UnknownLevel = 600;
		public const int UnknownPlaylist = 601;
		public const int LevelNotEnoughCoins = 602;
		public const int LevelAlreadySaved = 603;
		public const int ChallengeNotWon = 604;
	}

	public sealed partial class GameState
	{
		// Free tries of a player in a daily challenge round, then the price of one more.
		public int DailyAttempts = 3;
		public int DailyAttemptCost = 100;
		// Price of saving a discovery level; a lost challenge's level costs ChallengeSavePrices[tier - 1], and a
		// won challenge gives ChallengeRewardCoins[tier - 1] (the game's ShopManager tables).
		public int LevelSaveCost = 50;
		public int[] ChallengeSavePrices = { 100, 200, 300 };
		public int[] ChallengeRewardCoins = { 50, 100, 150 };

		public readonly Dictionary<uint, StoredLevel> Levels = new Dictionary<uint, StoredLevel>();
		public readonly List<Playlist> Playlists = new List<Playlist>();
		// Failed rounds (Score 0; LevelId 0 for a discovery level).
		public readonly List<ScoreEntry> Fails = new List<ScoreEntry>();
		// User id -> the levels the player saved.
		public readonly Dictionary<uint, HashSet<uint>> SavedLevels = new Dictionary<uint, HashSet<uint>>();
		// (user id, daily level) -> free tries used; (user id, playlist) -> levels handed out.
		public readonly Dictionary<(uint, uint), int> DailyTries = new Dictionary<(uint, uint), int>();
		public readonly Dictionary<(uint, int), int> PlaylistPositions = new Dictionary<(uint, int), int>();

		/// <summary>Host side too: a level the server can hand out.</summary>
		public StoredLevel AddLevel(uint i_Id, string i_Name, int i_Difficulty, string i_Data)
		{
			lock (Sync)
			{
				StoredLevel vLevel = new StoredLevel { Id = i_Id, Name = i_Name, Difficulty = i_Difficulty, Data = i_Data };
				Levels[i_Id] = vLevel;
				return vLevel;
			}
		}

		/// <summary>The player's rank on a level's board: 1 + the players whose best score is higher.</summary>
		public int Rank(uint i_LevelId, uint i_UserId)
		{
			Dictionary<uint, uint> vBest = new Dictionary<uint, uint>();
			foreach (ScoreEntry vEntry in Scores)
			{
				uint vKnown;
				if (vEntry.LevelId == i_LevelId && (!vBest.TryGetValue(vEntry.UserId, out vKnown) || vEntry.Score > vKnown))
					vBest[vEntry.UserId] = vEntry.Score;
			}
			uint vMine;
			vBest.TryGetValue(i_UserId, out vMine);
			int vRank = 1;
			foreach (uint vScore in vBest.Values)
			{
				if (vScore > vMine)
					vRank++;
			}
			return vRank;
		}

		public HashSet<uint> SavedLevelsOf(uint i_UserId)
		{
			HashSet<uint> vLevels;
			if (!SavedLevels.TryGetValue(i_UserId, out vLevels))
				SavedLevels[i_UserId] = vLevels = new HashSet<uint>();
			return vLevels;
		}
	}

	public sealed partial class Actions
	{
		partial void AddLevelActions(Dictionary<string, Func<Params, object>> i_Handlers)
		{
			i_Handlers["postscore"] = PostScore;
			i_Handlers["faildailychallenge"] = FailDailyChallenge;
			i_Handlers["startdailychallenge"] = StartDailyChallenge;
			i_Handlers["getplaylists"] = GetPlaylists;
			i_Handlers["getlevelplaylist"] = GetLevelPlaylist;
			i_Handlers["getlevel"] = GetLevel;
			i_Handlers["savefromplaylist"] = SaveFromPlaylist;
			i_Handlers["savelevelfromchallenge"] = SaveLevelFromChallenge;
			i_Handlers["votelevel"] = VoteLevel;
		}

		// level_id, score, time, coins, challenge_id, daily_level_id (session) -> { rank, coins, reward }: the score is
		// recorded on the daily round's level (daily_level_id) or on level_id, its coins added to the account. On a
		// challenge sent to the player, the challenge keeps the best score, and each score at or above the target
		// wins it: the tier's reward coins are added (as the game adds them on each win).
		object PostScore(Params p)
		{
			Account vMe = SessionAccount(p);
			uint vDaily = Id(p, "daily_level_id");
			ScoreEntry vEntry = new ScoreEntry
			{
				UserId = vMe.UserId,
				LevelId = vDaily != 0 ? vDaily : Id(p, "level_id"),
				Score = Id(p, "score"),
				TimePlayed = p.Number("time"),
				Coins = (int)Math.Max(0, p.Number("coins")),
			};
			int vReward = 0;
			uint vChallengeId = Id(p, "challenge_id");
			if (vChallengeId != 0)
			{
				FriendChallenge vChallenge = MyChallenge(vMe, vChallengeId);
				vChallenge.HighScore = Math.Max(vChallenge.HighScore, vEntry.Score);
				if (vEntry.Score >= vChallenge.TargetScore)
				{
					vChallenge.Rewarded = true;
					vReward = Tiered(m_State.ChallengeRewardCoins, vChallenge.Tier);
				}
			}
			m_State.AddScore(vEntry);
			vMe.Coins += vEntry.Coins + vReward;
			return new Dictionary<string, object> { { "rank", m_State.Rank(vEntry.LevelId, vMe.UserId) }, { "coins", vMe.Coins }, { "reward", vReward } };
		}

		// level_id, time, discovery (session) -> { fails }: a failed round is recorded.
		object FailDailyChallenge(Params p)
		{
			Account vMe = SessionAccount(p);
			m_State.Fails.Add(new ScoreEntry { UserId = vMe.UserId, LevelId = Id(p, "level_id"), TimePlayed = p.Number("time") });
			return new Dictionary<string, object> { { "fails", m_State.Fails.FindAll(f => f.UserId == vMe.UserId).Count } };
		}

		// (session) -> the round's level and { remaining_attempts, cost_attempt, started, paid }: a free try is used
		// while one is left, else the account's coins pay one; otherwise the round does not start.
		object StartDailyChallenge(Params p)
		{
			Account vMe = SessionAccount(p);
			StoredLevel vLevel = FindLevel(m_State.DailyLevelId);
			int vUsed;
			m_State.DailyTries.TryGetValue((vMe.UserId, vLevel.Id), out vUsed);
			bool vFree = vUsed < m_State.DailyAttempts;
			bool vPaid = !vFree && vMe.Coins >= m_State.DailyAttemptCost;
			if (vFree)
				m_State.DailyTries[(vMe.UserId, vLevel.Id)] = ++vUsed;
			else if (vPaid)
				vMe.Coins -= m_State.DailyAttemptCost;
			Dictionary<string, object> vReply = LevelReply(vLevel);
			vReply["remaining_attempts"] = m_State.DailyAttempts - vUsed;
			vReply["cost_attempt"] = m_State.DailyAttemptCost;
			vReply["started"] = vFree || vPaid;
			vReply["paid"] = vPaid;
			return vReply;
		}

		// -> { playlists: [ { playlist_id, name, cost } ], save_cost }.
		object GetPlaylists(Params p)
		{
			List<object> vList = new List<object>();
			for (int i = 0; i < m_State.Playlists.Count; i++)
				vList.Add(new Dictionary<string, object> { { "playlist_id", i }, { "name", m_State.Playlists[i].Name }, { "cost", m_State.Playlists[i].Cost } });
			return new Dictionary<string, object> { { "playlists", vList }, { "save_cost", m_State.LevelSaveCost } };
		}

		// playlist_id (session) -> the playlist's next level for the player (in turn, round and round) and { cost,
		// coins }: the playlist's cost is taken, unless the player has the "worldtraveler" privilege.
		object GetLevelPlaylist(Params p)
		{
			Account vMe = SessionAccount(p);
			int vId = (int)p.Number("playlist_id");
			if (vId < 0 || vId >= m_State.Playlists.Count || m_State.Playlists[vId].LevelIds.Count == 0)
				throw new ServerError(ErrorIds.UnknownPlaylist, "This playlist does not exist.");
			Playlist vPlaylist = m_State.Playlists[vId];
			int vCost = m_State.InventoryOf(vMe).Privileges.Contains("worldtraveler") ? 0 : vPlaylist.Cost;
			Pay(vMe, vCost);
			int vPosition;
			m_State.PlaylistPositions.TryGetValue((vMe.UserId, vId), out vPosition);
			m_State.PlaylistPositions[(vMe.UserId, vId)] = vPosition + 1;
			Dictionary<string, object> vReply = LevelReply(FindLevel(vPlaylist.LevelIds[vPosition % vPlaylist.LevelIds.Count]));
			vReply["cost"] = vCost;
			return vReply;
		}

		// level_id -> { level_id, name, difficulty, version, data }.
		object GetLevel(Params p)
		{
			return LevelReply(FindLevel(Id(p, "level_id")));
		}

		// level_id, level_ver, challenge_id (session; with a challenge: its tier's price) -> { level_id, price, coins }:
		// the level joins the player's saved levels, paid with the account's coins.
		object SaveFromPlaylist(Params p)
		{
			Account vMe = SessionAccount(p);
			StoredLevel vLevel = FindLevel(Id(p, "level_id"));
			uint vChallengeId = Id(p, "challenge_id");
			int vPrice = vChallengeId != 0 ? Tiered(m_State.ChallengeSavePrices, MyChallenge(vMe, vChallengeId).Tier) : m_State.LevelSaveCost;
			if (m_State.SavedLevelsOf(vMe.UserId).Contains(vLevel.Id))
				throw new ServerError(ErrorIds.LevelAlreadySaved, "You already saved this level.");
			Pay(vMe, vPrice);
			m_State.SavedLevelsOf(vMe.UserId).Add(vLevel.Id);
			return new Dictionary<string, object> { { "level_id", vLevel.Id }, { "price", vPrice }, { "coins", vMe.Coins } };
		}

		// challenge_id (session; a challenge the player won) -> { level_id }: its level is saved for free.
		object SaveLevelFromChallenge(Params p)
		{
			Account vMe = SessionAccount(p);
			FriendChallenge vChallenge = MyChallenge(vMe, Id(p, "challenge_id"));
			if (!vChallenge.Rewarded)
				throw new ServerError(ErrorIds.ChallengeNotWon, "This challenge is not won yet.");
			m_State.SavedLevelsOf(vMe.UserId).Add(vChallenge.LevelId);
			return new Dictionary<string, object> { { "level_id", vChallenge.LevelId } };
		}

		// level_id, like (session) -> { likes, dislikes }.
		object VoteLevel(Params p)
		{
			SessionAccount(p);
			StoredLevel vLevel = FindLevel(Id(p, "level_id"));
			if (p.Number("like") != 0)
				vLevel.Likes++;
			else
				vLevel.Dislikes++;
			return new Dictionary<string, object> { { "likes", vLevel.Likes }, { "dislikes", vLevel.Dislikes } };
		}

		StoredLevel FindLevel(uint i_Id)
		{
			StoredLevel vLevel;
			if (!m_State.Levels.TryGetValue(i_Id, out vLevel))
				throw new ServerError(ErrorIds.UnknownLevel, "This level does not exist.");
			return vLevel;
		}

		FriendChallenge MyChallenge(Account i_Me, uint i_Id)
		{
			FriendChallenge vChallenge = m_State.FriendChallenges.Find(c => c.Id == i_Id && c.ToUserId == i_Me.UserId);
			if (vChallenge == null)
				throw new ServerError(ErrorIds.UnknownChallenge, "This challenge is unknown or was not sent to you.");
			return vChallenge;
		}

		void Pay(Account i_Account, int i_Price)
		{
			if (i_Account.Coins < i_Price)
				throw new ServerError(ErrorIds.LevelNotEnoughCoins, "You do not have enough coins.");
			i_Account.Coins -= i_Price;
		}

		static int Tiered(int[] i_Table, int i_Tier)
		{
			return i_Table[Math.Clamp(i_Tier - 1, 0, i_Table.Length - 1)];
		}

		static uint Id(Params p, string i_Name)
		{
			return (uint)Math.Max(0, p.Number(i_Name));
		}

		static Dictionary<string, object> LevelReply(StoredLevel i_Level)
		{
			return new Dictionary<string, object>
			{
				{ "level_id", i_Level.Id }, { "name", i_Level.Name }, { "difficulty", i_Level.Difficulty }, { "version", i_Level.Version }, { "data", i_Level.Data },
			};
		}
	}
}
