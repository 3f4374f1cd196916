using UnityEngine;

namespace com.game.Public.LocalVar
{
    /// <summary>Values kept on this device between runs.</summary>
    public class LocalVarManager
    {
        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }
    }
}

namespace com.game.module.SystemData
{
    /// <summary>The game server's clock: its time at login, run on by this device's clock.</summary>
    public class ServerTime : Singleton<ServerTime>
    {
        private uint loginTime;
        private float loginAt;

        public uint Timestamp
        {
            get { return loginTime + (uint)(Time.realtimeSinceStartup - loginAt); }
        }

        public void SetServerTime(uint timestamp)
        {
            loginTime = timestamp;
            loginAt = Time.realtimeSinceStartup;
        }
    }
}
