using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;

/// <summary>
/// Ads. The server's getAdsRamData gives the ad networks' shares of the video requests as
/// "network,percent" pairs joined by ';' (e.g. "unityads,100"); each video request picks a
/// network by those weights. Only Unity Ads ("unityads") is built in; until the server answers
/// it takes every request. The network's name is passed on to the video callback.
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
    private const string mUnityAds = "unityads";
    private static List<string> mNetworks = new List<string>{ mUnityAds };
    private static List<int> mWeights = new List<int>{ 100 };

    public static void initAds()
    {
        Advertisement.Initialize(mGameId);
    }

    public static void adsDataCallback(int state, string data)
    {
        if (state == 0)
        {
            return;
        }
        List<string> networks = new List<string>();
        List<int> weights = new List<int>();
        string[] items = data.Trim().Split(';');
        for (int i = 0; i < items.Length; i++)
        {
            string[] kv = items[i].Split(',');
            int weight;
            if (kv.Length == 2 && int.TryParse(kv[1], out weight) && weight > 0)
            {
                networks.Add(kv[0].Trim());
                weights.Add(weight);
            }
        }
        if (networks.Count > 0)
        {
            mNetworks = networks;
            mWeights = weights;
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
        int total = 0;
        for (int i = 0; i < mWeights.Count; i++)
        {
            total += mWeights[i];
        }
        int roll = Random.Range(0, total);
        string network = mNetworks[mNetworks.Count - 1];
        for (int i = 0; i < mWeights.Count; i++)
        {
            if (roll < mWeights[i])
            {
                network = mNetworks[i];
                break;
            }
            roll -= mWeights[i];
        }
        if (network != mUnityAds)
        {
            videoResult(network, false);
            return;
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = result => videoResult(network, result == ShowResult.Finished);
        Advertisement.Show("rewardedVideo", options);
    }

    static void videoResult(string network, bool success)
    {
        if (mVideoCallback != null)
        {
            mVideoCallback(success, network);
        }
    }
}
