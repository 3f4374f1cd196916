using System.Collections;
using System.Collections.Generic;
using com.game.module.test;
using com.game.vo;
using UnityEngine;

namespace com.game.module.login
{
    public class LoginMode : Singleton<LoginMode>
    {
        public readonly int UPDATE_SERVER = 1;

        /// <summary>The account this device logs in with; no sign-in service stands behind it.</summary>
        public string accountName = SystemInfo.deviceUniqueIdentifier;

        public string serverName;

        /// <summary>The url of the servers the account has logged in on, from the settings; empty where there is none.</summary>
        public string LoginedServerListUrl
        {
            get { return string.Format(ClientUpdate.GetSetting("loginedServerListUrl"), WWW.EscapeURL(accountName)); }
        }

        /// <summary>The role's number in the pay system.</summary>
        public string PayExtentInfo
        {
            get { return MeVo.instance.serverId + "_" + MeVo.instance.Id; }
        }
    }

    /// <summary>The game servers, from the server list at the settings' serverListUrl, in its order.</summary>
    public class SelectServerMode : BaseMode<SelectServerMode>
    {
        private readonly Dictionary<int, ServerInfo> servers = new Dictionary<int, ServerInfo>();

        public List<int> serverIdList = new List<int>();

        /// <summary>The servers the account has logged in on; null until they are fetched.</summary>
        public List<ServerInfo> loginServerList;

        /// <summary>Loads the list (server elements with the attributes ServerInfo reads) and tells UPDATE_SERVER.</summary>
        public IEnumerator LoadServerList()
        {
            WWW www = new WWW(ClientUpdate.GetSetting("serverListUrl"));
            yield return www;
            if (www.error != null)
            {
                Debug.LogError("server list not loaded: " + www.error);
                yield break;
            }
            servers.Clear();
            serverIdList.Clear();
            foreach (XMLNode node in XMLNode.Parse(www.text).GetNodeList("server"))
            {
                ServerInfo info = new ServerInfo(node);
                servers[info.Id] = info;
                serverIdList.Add(info.Id);
            }
            DataUpdate(Singleton<LoginMode>.Instance.UPDATE_SERVER);
        }

        public ServerInfo GetServerInfoByServerId(int id)
        {
            ServerInfo info;
            servers.TryGetValue(id, out info);
            return info;
        }

        /// <summary>The first server of the list.</summary>
        public ServerInfo GetDefaultServer()
        {
            return serverIdList.Count > 0 ? servers[serverIdList[0]] : null;
        }

        public ServerInfo GetNewServer()
        {
            return GetServerByState(ServerInfo.SERVER_STATE_NEW);
        }

        public ServerInfo GetRecomServer()
        {
            return GetServerByState(ServerInfo.SERVER_STATE_REC);
        }

        private ServerInfo GetServerByState(int state)
        {
            foreach (int id in serverIdList)
            {
                if (servers[id].State == state)
                {
                    return servers[id];
                }
            }
            return null;
        }

        public void SetLoginServers(List<int> ids)
        {
            loginServerList = new List<ServerInfo>();
            foreach (int id in ids)
            {
                if (servers.ContainsKey(id))
                {
                    loginServerList.Add(servers[id]);
                }
            }
        }
    }
}
