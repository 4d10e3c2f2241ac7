using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Ads, through Unity Ads, the only network built in. The server's getAdsRamData names the video
/// network with its share of the requests ("unityads,100"); with one network there is nothing to
/// share out, and its name is passed on to the video callback.
/// </summary>
public static class AdsScript
{
    public delegate void VideoComplete(bool success, string platform);
    /// <summary>
    /// Called with the result of the video started by RequestVideo; the subscribers remove
    /// themselves.
    /// </summary>
    public static VideoComplete mVideoCallback;

    private const string mGameId = "1000000";
    private static string mNetwork = "unityads";

    public static void initAds()
    {
        Advertisement.Initialize(mGameId);
    }

    public static void adsDataCallback(int state, string data)
    {
        if (state == 1 && data.Length > 0)
        {
            mNetwork = data.Split(',')[0];
        }
    }

    // Unity Ads has no banners, and no other network is built in: the views' banner calls have
    // nothing to show or hide.
    public static void showBanner()
    {
    }

    public static void DisBanner()
    {
    }

    public static void RequestInterstitial()
    {
        if (Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
        }
    }

    public static void RequestVideo()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            if (mVideoCallback != null)
            {
                mVideoCallback(result == ShowResult.Finished, mNetwork);
            }
        };
        Advertisement.Show("rewardedVideo", options);
    }
}
