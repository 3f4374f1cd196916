// Stand-in for the platform SDK (billing and sign-in are not rebuilt). A pay request always
// answers unpaid through payCallback; the user centre and the store reach nothing.
using System;
using LitJson;
using UnityEngine;

namespace Assets.Plugins.SDKManager
{
    public class SDKPayData
    {
        public int amount;
        public string serverId;
        public string serverName;
        public string productId;
        public string zoneId;
        public string roleId;
        public string roleLevel;
        public string roleName;
        public string productNum;
        public string productName;
        public string extInfo;
        public string extInfo2;
        public int payMode;
        public bool sandboxMode;
        public string channel;
    }

    public class SDKManager
    {
        /// <summary>The channel this build runs on, as the platform gave it.</summary>
        public string SDKType;

        public Action<JsonData> payCallback;

        /// <summary>Answers unpaid: retCode -1, nothing saved, no bill.</summary>
        public virtual void SDKPay(SDKPayData payData)
        {
            Debug.Log("SDK pay " + payData.productName + " " + payData.amount + ": not paid");
            JsonData result = new JsonData();
            result["retCode"] = "-1";
            result["saveNum"] = "0";
            result["accessToken"] = string.Empty;
            result["billNo"] = string.Empty;
            if (payCallback != null)
            {
                payCallback(result);
            }
        }

        public virtual void SDKUserCenter()
        {
            Debug.Log("SDK user centre: no account to switch to");
        }
    }
}
