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
		static bool initialized, showing;

		public static void Initialize(string gameId, bool testMode = false)
		{
			Console.WriteLine("[ads] initialize " + gameId + (testMode ? " test" : ""));
			Engine.NextFrame(() => initialized = true);
		}

		public static bool IsReady(string placementId = null) { return initialized && !showing; }

		public static void Show(string placementId = null, ShowOptions showOptions = null)
		{
			ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
			Console.WriteLine("[ads] show " + (placementId ?? "default") + ": " + result);
			showing = result == ShowResult.Finished;
			Engine.NextFrame(() => {
				showing = false;
				if (showOptions != null && showOptions.resultCallback != null)
					showOptions.resultCallback(result);
			});
		}
	}
}
