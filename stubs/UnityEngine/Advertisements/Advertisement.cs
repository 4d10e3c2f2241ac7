// Stand-in for Unity Ads (UnityEngine.Advertisements): Initialize, readiness and Show. There is no ad network:
// initializing completes on the next frame, and a shown ad is watched to the end, reporting
// ShowResult.Finished on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get; private set; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			Console.WriteLine("[ads] initialize " + gameId + (testMode ? " test" : ""));
			Engine.NextFrame(() => isInitialized = true);
		}

		public static bool IsReady(string placementId = null) { return isInitialized && !isShowing; }

		public static void Show(string placementId = null, ShowOptions showOptions = null)
		{
			ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
			Console.WriteLine("[ads] show " + (placementId ?? "default") + ": " + result);
			isShowing = result == ShowResult.Finished;
			Engine.NextFrame(() => {
				isShowing = false;
				if (showOptions != null && showOptions.resultCallback != null)
					showOptions.resultCallback(result);
			});
		}
	}
}
