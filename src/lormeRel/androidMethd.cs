using UnityEngine;

namespace lormeRel
{
    /// <summary>
    /// Bridge to the game's Android plug-in: every call goes to the player activity's method of
    /// the same name. Analytics (onEvent, onUse, onPurchase, onTdReward, mission and level
    /// events), the store purchase (Pauches, answered by PauchesComplete("id,state") on the main
    /// camera), store rating, web links, toasts and the progress spinner.
    /// </summary>
    public static class androidMethd
    {
        static void call(string method, params object[] args)
        {
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call(method, args);
        }

        public static void onEvent(string eventId, string param)
        {
            call("onEvent", eventId, param);
        }

        public static void onUse(string item, int num)
        {
            call("onUse", item, num);
        }

        public static void onPurchase(string item, int num, float price)
        {
            call("onPurchase", item, num, price);
        }

        public static void onTdReward(string reason, int num)
        {
            call("onTdReward", reason, num);
        }

        public static void onMissionBegin(string mission)
        {
            call("onMissionBegin", mission);
        }

        public static void onMissionFaild(string mission, string cause)
        {
            call("onMissionFaild", mission, cause);
        }

        public static void onMissionSuccess(string mission)
        {
            call("onMissionSuccess", mission);
        }

        public static void EventLevel(int level)
        {
            call("EventLevel", level);
        }

        public static void Pauches(int id, string productId, string name, float price, int num)
        {
            call("Pauches", id, productId, name, price, num);
        }

        public static void Rate()
        {
            call("Rate");
        }

        public static void toWeb(string url)
        {
            call("toWeb", url);
        }

        public static void showMobileToast(string msg)
        {
            call("showMobileToast", msg);
        }

        public static void showProgress()
        {
            call("showProgress");
        }

        public static void DisProgress()
        {
            call("DisProgress");
        }
    }
}
