// Stand-in for the Unity engine (not the engine): the Social API, which hands every call to the
// active platform (Play Games' stand-in once activated), and the interfaces it uses.
using System;

namespace UnityEngine
{
	public static class Social
	{
		public static SocialPlatforms.ISocialPlatform Active { get; set; }
		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }

		public static void LoadAchievements(Action<SocialPlatforms.IAchievement[]> callback) { Active.LoadAchievements(callback); }
		public static void LoadAchievementDescriptions(Action<SocialPlatforms.IAchievementDescription[]> callback) { Active.LoadAchievementDescriptions(callback); }
		public static void LoadScores(string leaderboardID, Action<SocialPlatforms.IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadAchievements(Action<IAchievement[]> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}

	public interface IUserProfile
	{
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		bool completed { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; }
	}
}

namespace UnityEngine.UI
{
}
