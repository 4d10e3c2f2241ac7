/*
 * Wraps the Facebook SDK behind one lazily created instance. The constructor starts SDK
 * initialization, or activates the app if the SDK is already initialized. Login, link share, feed
 * share and app invite results are reported through the public delegate fields. A share or invite
 * requested while logged out is stored in a pending struct with its enable flag set, and Login is
 * then called. When the login callback sees a logged-in user, it replays the first pending request
 * and clears all three flags.
 */
using System;
using UnityEngine;
using Facebook.Unity;
using lormeRel;
using System.Collections.Generic;

public class FaceBookUtils
{
	static FaceBookUtils mInstance = null;

	public delegate void FBInitComplete(bool islogin,bool isinit);
	public delegate void FBLoginComplete(string result);
	public delegate void InviteResult(bool success,string result);
	public delegate void ShareResult(bool success,string result);

	public FBInitComplete mInitCallBack;
	public FBLoginComplete mLoginCallBack;
	public ShareResult mShareCallBack;
	public ShareResult mInviteCallBack;
	private bool isInit;
	public bool isLogin;
	
	/// <summary>
	/// Set when Login runs before the SDK is initialized; OnInitComplete resets it and retries
	/// Login once initialization succeeds.
	/// </summary>
	private bool initWithLogin;

	/// <summary>
	/// Holds the arguments of a request made while logged out; enable marks it as waiting to be
	/// replayed after login.
	/// </summary>
	struct st_FbLinkShareData
	{
		public bool enable;
		public string url;
		public string title;
		public string Description;
		public string imageurl;
	};

	struct st_FbFeedShareData
	{
		public bool enable;
		public string url;
		public string title;
		public string caption;
		public string Description;
		public string imageurl;
	};

	struct st_FbInviteData
	{
		public bool enable;
		public string url;
		public string imgurl;
	};

	private st_FbLinkShareData mShareLinkData;
	private st_FbFeedShareData mShareFeedData;
	private st_FbInviteData mInviteData;

	private FaceBookUtils()
	{
		isInit = false;
		isLogin = false;

		mShareFeedData = new st_FbFeedShareData ();
		mShareFeedData.enable = false;

		mShareLinkData = new st_FbLinkShareData ();
		mShareLinkData.enable = false;

		mInviteData = new st_FbInviteData ();
		mInviteData.enable = false;

		initWithLogin = false;
		

		if(FB.IsInitialized)
		{
			//已经初始化过，直接激活应用
			FB.ActivateApp();
		}
		else
		{
			FB.Init(OnInitComplete,OnHideUnity);	
		}
	}

	public static FaceBookUtils FaceBookInstance
	{
		get{
			if(mInstance == null)
				mInstance = new FaceBookUtils();
			return mInstance;
		}
	}

	/// <summary>
	/// mInitCallBack is raised before the deferred Login, so it sees the login state from before
	/// that attempt.
	/// </summary>
	void OnInitComplete()
	{
		isLogin = FB.IsLoggedIn;
		isInit = FB.IsInitialized;
		if(mInitCallBack != null)
			mInitCallBack(isLogin,isInit);

		if (isInit && initWithLogin){
			initWithLogin = false;
			Login();
		}
		FB.ActivateApp();
	}

	void OnHideUnity(bool isGameShown)
	{
	}

	public void Login()
	{
		if (!FB.IsInitialized)
		{
			initWithLogin = true;
			FB.Init(OnInitComplete,OnHideUnity);			
		}
		else
		{
			FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, FaceBookLogCallBack);
		}
	}


	/// <summary>
	/// Maps the result to one string for mLoginCallBack: null for a null result, an error or an
	/// empty raw result; "Cancelled:" plus the raw result; or "Success" followed directly by the
	/// raw result with no separator.
	/// </summary>
	void FaceBookLogCallBack(IResult result)
	{
		isLogin = FB.IsLoggedIn;
		if(result == null)
		{
			if(mLoginCallBack != null)
				mLoginCallBack(null);
			return;
		}

		if (!string.IsNullOrEmpty (result.Error)) {
			if(mLoginCallBack != null)
				mLoginCallBack(null);
		} else if (result.Cancelled) {
			if(mLoginCallBack != null)
				mLoginCallBack("Cancelled:" + result.RawResult);
		} else if (!string.IsNullOrEmpty(result.RawResult)) {
			if(mLoginCallBack != null)
				mLoginCallBack("Success" + result.RawResult);
		} else {
			if(mLoginCallBack != null)
				mLoginCallBack(null);
		}

		// Only one pending request is replayed, checked in the order link, feed, invite; all three
		// flags are cleared afterwards, so a second pending request is dropped.
		if (FB.IsLoggedIn) {
			if(mShareLinkData.enable)
			{
				shareLink(mShareLinkData.url,mShareLinkData.title,mShareLinkData.Description,mShareLinkData.imageurl);
			}
			else if(mShareFeedData.enable)
			{
				shareFeed(mShareFeedData.url,mShareFeedData.title,mShareFeedData.caption,mShareFeedData.Description,mShareFeedData.imageurl);
			}
			else if(mInviteData.enable)
			{
				InviteFriends(mInviteData.url,mInviteData.imgurl);
			}

			mShareLinkData.enable = false;
			mShareFeedData.enable = false;
			mInviteData.enable = false;

			androidMethd.onEvent("fbLoginSuccess","param," + 1);
		}
		
	}

	public void shareLink(string url,string title,string Description,string imageurl)
	{
		if (!FB.IsLoggedIn) {
			mShareLinkData.url = url;
			mShareLinkData.title = title;
			mShareLinkData.Description = Description;
			mShareLinkData.imageurl = imageurl;
			mShareLinkData.enable = true;
			Login();
			return;
		}
		mShareLinkData.enable = false;
		// The title argument is only kept for the replay; the share itself passes a fixed title
		// literal. url and imageurl must be absolute URIs, or the Uri constructor throws.
		FB.ShareLink(new Uri(url),"Zombie Shoot:Pandemic Survivor", Description,new Uri(imageurl), FaceBookSharCallBack);
	}
	
	public void shareFeed(string url,string title,string caption,string Description,string imageurl)
	{
		if (!FB.IsLoggedIn) {

			mShareFeedData.url = url;
			mShareFeedData.title = title;
			mShareFeedData.caption = caption;
			mShareFeedData.Description = Description;
			mShareFeedData.imageurl = imageurl;
			mShareFeedData.enable = true;

			Login();
			return;
		}

		mShareFeedData.enable = false;
		FB.FeedShare(string.Empty,new Uri(url),"Zombie Shoot:Pandemic Survivor",caption,Description,new Uri(imageurl),string.Empty,FaceBookSharCallBack);
	}
	
	/// <summary>
	/// Reports success only when the raw result is non-empty, Error is null or empty and the share
	/// was not cancelled; otherwise a cancellation reports (false, "Cancelled") and anything else
	/// reports (false, Error).
	/// </summary>
	void FaceBookSharCallBack(IShareResult result)
	{
		if(result != null && !string.IsNullOrEmpty(result.RawResult))
		{
			if(result.Error == null || result.Error.Length <= 0)
			{
				if(!result.Cancelled)
				{
					if(mShareCallBack != null)
						mShareCallBack(true,result.RawResult);
					return;
				}
			}
		}

		if(result.Cancelled)
		{
			if(mShareCallBack != null)
				mShareCallBack(false,"Cancelled");
			return;
		}

		if(mShareCallBack != null)
			mShareCallBack(false,result.Error);

	}

	public void InviteFriends(string linkurl,string imgurl = null)
	{
		if (!FB.IsLoggedIn) {

			mInviteData.url = linkurl;
			mInviteData.imgurl = imgurl;
			mInviteData.enable = true;
			Login();
			return;
		}
		mInviteData.enable = false;
		// A null imgurl sends no preview image; the result goes to mInviteCallBack, which uses the
		// ShareResult signature.
		if (imgurl == null) {
			FB.Mobile.AppInvite (new System.Uri (linkurl), null, InviteCallBack);
		} else {
			FB.Mobile.AppInvite (new System.Uri (linkurl),new Uri(imgurl), InviteCallBack);
		}
	}

	void InviteCallBack(IAppInviteResult result)
	{
		if(result.Cancelled)
		{
			if(mInviteCallBack != null)
				mInviteCallBack(false,"Cancelled");
			return;
		}

		if(result != null && !string.IsNullOrEmpty(result.RawResult))
		{
			if(result.Error == null || result.Error.Length <= 0)
			{
				if(mInviteCallBack != null)
					mInviteCallBack(true,result.RawResult);
				return;
			}
		}

		if(mInviteCallBack != null)
			mInviteCallBack(false,result.Error);

	}

	/// <summary>
	/// param is key,value pairs separated by semicolons, e.g. "level,3;mode,hard" gives two entries
	/// with string values; a segment without a comma throws at nArray[1], and a repeated key throws
	/// in Add.
	/// </summary>
	public void LogEvent(string key,string param)
	{
		Dictionary<string , object > pa = new Dictionary<string, object>();
		string[] sArray = param.Split(';');
		for(int i =0;i<sArray.Length;i++)
		{
			string[] nArray = sArray[i].Split(',');
			pa.Add(nArray[0],nArray[1]);
		}

		FB.LogAppEvent (key,null,pa);
	}

	/// <summary>
	/// Logs the amount with a fixed USD currency code.
	/// </summary>
	public void LogPuches(float price)
	{
		FB.LogPurchase (price, "USD");
	}

}
