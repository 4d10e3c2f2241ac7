// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the active platform, its
// local user, achievement progress and the achievements UI. The default platform is Unity's local one: sign-in
// succeeds and achievement progress is kept in memory and printed. PlayGamesPlatform.Activate replaces it.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform sActive;
		public static ISocialPlatform Active
		{
			get { return sActive ?? (sActive = new Local()); }
			set { sActive = value; }
		}
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}

	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback)
			{
				Engine.NextFrame(() => { authenticated = true; Console.WriteLine("[social] signed in"); if (callback != null) callback(true); });
			}
		}

		readonly User mUser = new User();
		readonly SortedDictionary<string, double> mProgress = new SortedDictionary<string, double>();

		public ILocalUser localUser { get { return mUser; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = mUser.authenticated;
			if (ok)
			{
				double old;
				mProgress.TryGetValue(achievementID, out old);
				mProgress[achievementID] = Math.Max(old, Math.Min(progress, 100.0));
				Console.WriteLine("[social] achievement " + achievementID + " " + mProgress[achievementID] + "%" + (mProgress[achievementID] >= 100.0 ? " unlocked" : ""));
			}
			if (callback != null)
				Engine.NextFrame(() => callback(ok));
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("[social] achievements UI: " + mProgress.Count + " reported");
			foreach (KeyValuePair<string, double> a in mProgress)
				Console.WriteLine("[social]   " + a.Key + " " + a.Value + "%");
		}
	}
}
