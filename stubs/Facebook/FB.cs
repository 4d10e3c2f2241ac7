// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB.Init, log-in, link/feed share, app invite
// and app-event/purchase logging. There is no Facebook here: init succeeds, log-in signs in, the dialogs
// complete not cancelled, and events are printed. Results arrive on the next frame, as from the SDK's dialogs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IAppInviteResult : IResult { }

	class Result : ILoginResult, IShareResult, IAppInviteResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
	}

	public static class FB
	{
		static string sToken;
		static int sPosts;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return sToken != null; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			// onHideUnity is kept but never called in this stub, whereas the SDK calls it when its
			// own UI hides or shows the game.
			Engine.NextFrame(() => { IsInitialized = true; if (onInitComplete != null) onInitComplete(); });
		}

		public static void ActivateApp() { Console.WriteLine("[facebook] activateApp"); }

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Engine.NextFrame(() => {
				sToken = Guid.NewGuid().ToString("N");
				string granted = string.Join(",", permissions);
				Console.WriteLine("[facebook] logged in (" + granted + ")");
				if (callback != null)
					callback(new Result { RawResult = "{\"access_token\":\"" + sToken + "\",\"user_id\":\"local\",\"granted_permissions\":\"" + granted + "\"}" });
			});
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			Share("link " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\" " + photoURL, callback);
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			Share("feed " + link + " \"" + linkName + "\" \"" + linkCaption + "\" \"" + linkDescription + "\" " + picture, callback);
		}

		static void Share(string what, FacebookDelegate<IShareResult> callback)
		{
			Console.WriteLine("[facebook] share " + what);
			Engine.NextFrame(() => {
				string id = "local_" + (++sPosts);
				if (callback != null)
					callback(new Result { RawResult = "{\"postId\":\"" + id + "\"}" });
			});
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string line = "[facebook] event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "");
			if (parameters != null)
				foreach (KeyValuePair<string, object> p in parameters)
					line += " " + p.Key + "=" + p.Value;
			Console.WriteLine(line);
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			// The parameters are neither printed nor used in this stub, unlike in LogAppEvent
			// above, whereas the SDK sends them along with the purchase.
			Console.WriteLine("[facebook] purchase " + logPurchase + " " + currency);
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Console.WriteLine("[facebook] invite " + appLinkUrl + " " + previewImageUrl);
				Engine.NextFrame(() => {
					if (callback != null)
						callback(new Result { RawResult = "{\"didComplete\":true,\"completionGesture\":\"post\"}" });
				});
			}
		}
	}
}
