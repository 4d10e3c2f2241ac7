// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi): the client
// configuration, PlayGamesPlatform as Social.Active (sign-in succeeds, achievements kept in memory and printed)
// and its saved-game client (SavedGameClient.cs).
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public bool IsEnablingSavedGames { get; private set; }

		public class Builder
		{
			bool mSavedGames;
			public Builder EnableSavedGames() { mSavedGames = true; return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { IsEnablingSavedGames = mSavedGames }; }
		}
	}

	public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	// The game imports this namespace and uses nothing from it.
	class Unused { }
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		static PlayGamesClientConfiguration sConfig;
		static PlayGamesPlatform sInstance;
		readonly SavedGameClient mSavedGames;
		readonly System.Collections.Generic.Dictionary<string, int> mSteps = new System.Collections.Generic.Dictionary<string, int>();

		public static bool DebugLogEnabled { get; set; }

		PlayGamesPlatform(PlayGamesClientConfiguration config)
		{
			if (config.IsEnablingSavedGames)
				mSavedGames = new SavedGameClient(this);
		}

		public static PlayGamesPlatform Instance { get { return sInstance ?? (sInstance = new PlayGamesPlatform(sConfig)); } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (sInstance == null)
				sConfig = configuration;
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ISavedGameClient SavedGame { get { return mSavedGames; } }

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			// The achievement's step total is set in the Play console, not here: the steps are kept and printed.
			int old;
			mSteps.TryGetValue(achievementID, out old);
			bool ok = localUser.authenticated;
			if (ok)
			{
				mSteps[achievementID] = old + steps;
				Console.WriteLine("[social] achievement " + achievementID + " " + (old + steps) + " steps");
			}
			if (callback != null)
				Engine.NextFrame(() => callback(ok));
		}
	}
}
