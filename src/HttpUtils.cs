/*
 * A coroutine that sends a GET request and reports through a callback: state 1 with the body on
 * success, or 0 with the error text. Run it with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class HttpUtils  {

	public delegate void httpCallBack(int state,string data);

	public static IEnumerator  GET (string url,Dictionary<string, string> get, HttpUtils.httpCallBack callback) {
		string Parameters;
		if (get != null && get.Count > 0)
		{
			// Get request has a parameters.
			bool first = true;
			// Pairs are appended unescaped, so {a:1, b:2} becomes "?a=1&b=2".
			Parameters = "?";
			foreach (KeyValuePair<string, string> kv in get)
			{
				if (first)
					first = false;
				else
					Parameters += "&";
				
				Parameters = Parameters + kv.Key + "=" + kv.Value;
			}

		}else
			Parameters = string.Empty;

		WWW www = new WWW(url + Parameters);
		yield return www;
		if(www.error != null)
		{
			Debug.LogError("httpError :"+www.error);
			callback(0,www.error);
		}else
			callback(1,www.text);
		www.Dispose();
	}
}
