// Stand-in for the English channels' Android SDK and the platform's order bridge (not rebuilt):
// tips are logged, a password change and the store's order lists reach nothing.
using System;
using LitJson;
using UnityEngine;

namespace Com.Game
{
    public class EngAndroidSDKManager
    {
        private static EngAndroidSDKManager instance = new EngAndroidSDKManager();

        public Action<JsonData> payCallback;

        public bool IsFacebook;

        public static EngAndroidSDKManager GetInstance()
        {
            return instance;
        }

        /// <summary>Puts another instance in the platform's place (a test's, to see the calls).</summary>
        public static void SetInstance(EngAndroidSDKManager value)
        {
            instance = value;
        }

        public virtual void ShowTip(string tip)
        {
            Debug.Log("SDK tip: " + tip);
        }

        public virtual void CallChgPswApi(string oldPassword, string newPassword)
        {
            ShowTip("no account server to change the password on");
        }

        /// <summary>The store holds no unfinished purchases.</summary>
        public virtual void QueryInventory()
        {
        }
    }
}

namespace Assets.Plugins.SDKManager
{
    public static class PlatformInterface
    {
        public static Action<JsonData> PayCallback;

        /// <summary>The platform holds no unconfirmed orders.</summary>
        public static void getOrderList(string serverId, string roleId)
        {
        }
    }
}
