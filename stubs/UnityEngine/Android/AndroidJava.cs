// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass; UnityEngine) and, behind it, the game's
// Android plug-in (AndroidPlugin: the activity that UnityPlayer.currentActivity names). The plug-in takes calls by
// method name: analytics and progress print a line, toasts print "[toast] TEXT", store and web links it is asked
// to open are printed, and a purchase ("Pauches": shop id first) is answered on the next frame by sending
// "PauchesComplete" "<id>,0" (unpaid; "<id>,1" only when a test sets AnswerPaid) to the main camera, as
// UnitySendMessage would. Its back-key dialog sends "QuitGame".
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string mClassName;

		public AndroidJavaObject(string className, params object[] args) { mClassName = className; }

		public void Call(string methodName, params object[] args) { AndroidPlugin.Call(methodName, args); }

		public T GetStatic<T>(string fieldName)
		{
			if (mClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			throw new InvalidOperationException("no static field " + mClassName + "." + fieldName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidPlugin
	{
		public static bool AnswerPaid;

		internal static void Call(string method, object[] args)
		{
			switch (method)
			{
				case "showMobileToast":
					Console.WriteLine("[toast] " + args[0]);
					break;
				case "Rate":
					Console.WriteLine("[android] Rate: open market://details?id=" + Application.bundleIdentifier);
					break;
				case "toWeb":
					Console.WriteLine("[android] toWeb: open " + args[0]);
					break;
				case "Pauches":
					Console.WriteLine("[android] Pauches " + string.Join(" ", args));
					string answer = args[0] + "," + (AnswerPaid ? 1 : 0);
					Engine.NextFrame(() => Send("PauchesComplete", answer));
					break;
				default:
					Console.WriteLine("[android] " + method + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
					break;
			}
		}

		public static void BackKey()
		{
			Console.WriteLine("[android] back key: quit");
			Send("QuitGame", "");
		}

		static void Send(string method, string arg)
		{
			Camera cam = Camera.main;
			if (cam == null)
				Console.WriteLine("[android] UnitySendMessage " + method + ": no main camera");
			else
				cam.gameObject.SendMessage(method, arg);
		}
	}
}
