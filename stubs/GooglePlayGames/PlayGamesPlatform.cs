// Stand-in for Play Games (not the service): sign-in always succeeds for one fixed user,
// leaderboards keep each user's best score, achievements are those the host added. Every answer
// comes through the engine stand-in's queue, at the start of the next frame. No UI is rebuilt:
// the boards and achievements are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public string id { get { return "player-1"; } }
			public Texture2D image { get; } = new Texture2D(64, 64);

			public void Authenticate(Action<bool> callback)
			{
				EngineHost.Post(() =>
				{
					authenticated = true;
					callback(true);
				});
			}
		}

		class Achievement : IAchievement, IAchievementDescription
		{
			public string id { get; set; }
			public string title { get; set; }
			public bool completed { get; set; }
		}

		class Score : IScore
		{
			public string userID { get; set; }
			public long value { get; set; }
		}

		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

		LocalUser user = new LocalUser();
		List<Achievement> achievements = new List<Achievement>();
		Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

		public ILocalUser localUser { get { return user; } }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		/// <summary>
		/// Host and tests: a fresh service with no user signed in, no scores and no achievements.
		/// </summary>
		public static void Reset()
		{
			Instance = new PlayGamesPlatform();
		}

		/// <summary>
		/// Host: an achievement as the game's Play Games side lists it.
		/// </summary>
		public void AddAchievement(string id, string title)
		{
			achievements.Add(new Achievement { id = id, title = title });
		}

		public void SignOut()
		{
			user.authenticated = false;
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] result = achievements.ToArray();
			EngineHost.Post(() => callback(result));
		}

		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			IAchievementDescription[] result = achievements.ToArray();
			EngineHost.Post(() => callback(result));
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievement achievement = achievements.FirstOrDefault(a => a.id == achievementID);
			if (achievement != null && progress >= 100)
				achievement.completed = true;
			EngineHost.Post(() => callback(achievement != null));
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!boards.ContainsKey(board))
				boards[board] = new Dictionary<string, long>();
			if (!boards[board].TryGetValue(user.id, out long best) || score > best)
				boards[board][user.id] = score;
			EngineHost.Post(() => callback(true));
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			IScore[] result = Scores(leaderboardID);
			EngineHost.Post(() => callback(result));
		}

		public void ShowLeaderboardUI(string leaderboardID)
		{
			Console.WriteLine("leaderboard " + leaderboardID + ":");
			foreach (IScore score in Scores(leaderboardID))
				Console.WriteLine("  " + score.userID + " " + score.value);
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("achievements:");
			foreach (Achievement achievement in achievements)
				Console.WriteLine("  " + achievement.title + (achievement.completed ? " (unlocked)" : ""));
		}

		IScore[] Scores(string leaderboardID)
		{
			if (!boards.TryGetValue(leaderboardID, out Dictionary<string, long> board))
				return new IScore[0];
			return board.OrderByDescending(s => s.Value).Select(s => (IScore)new Score { userID = s.Key, value = s.Value }).ToArray();
		}
	}
}

namespace GooglePlayGames.BasicApi
{
}

namespace GooglePlayGames.BasicApi.SavedGame
{
}
