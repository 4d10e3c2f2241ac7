// Stand-in for the game's HTTP server (the servlets MianCamera asks): an HttpListener on 127.0.0.1 answering
// /FileServerTest/servlet/getServerTime with today's date as "year,month,day" (month counted from 0, as
// getTimeCallBack's new-year check 0/1 after 11/31 reads it) and /adsManager/servlet/getAdsRamData?game=ID with
// the ad networks' shares of video requests, "network,percent" pairs joined by ';' (only Unity Ads is here).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
	public static class GameServer
	{
		public static string Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string url = "http://127.0.0.1:" + port;
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url + "/");
			listener.Start();
			new Thread(() => { while (true) Answer(listener.GetContext()); }) { IsBackground = true }.Start();
			return url;
		}

		static void Answer(HttpListenerContext context)
		{
			string body = null;
			switch (context.Request.Url.AbsolutePath)
			{
				case "/FileServerTest/servlet/getServerTime":
					// SERVER_DATE (yyyy-mm-dd) sets the date, for tests of the daily reward
					string date = Environment.GetEnvironmentVariable("SERVER_DATE");
					DateTime now = date != null ? DateTime.Parse(date, System.Globalization.CultureInfo.InvariantCulture) : DateTime.Now;
					body = now.Year + "," + (now.Month - 1) + "," + now.Day;
					break;
				case "/adsManager/servlet/getAdsRamData":
					body = "unityads,100";
					break;
			}
			context.Response.StatusCode = body == null ? 404 : 200;
			byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
