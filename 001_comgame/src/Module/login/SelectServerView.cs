/*
 * Builds the server-selection screen from the server data held by SelectServerMode. ServerInfo
 * reads one server's XML attributes and turns its numeric state into localized, color-marked text
 * and an icon sprite name. SelectServerView fills three highlight slots (current, new,
 * recommended), a page of up to twelve servers picked through generated page tabs, and up to ten
 * previously used servers fetched from a URL on demand. UpdateServerData runs once from Init and
 * again on each dataUpdated event while registered, and choosing any slot writes the selection
 * shared with LoginView and closes the view.
 */
using UnityEngine;
using com.game.module.test;
using System.Collections.Generic;
using com.game.Public.Message;
using LitJson;
using com.game.manager;

namespace com.game.module.login
{
    public class ServerInfo
    {
        /// <summary>
        /// Numeric state codes that State is compared against; they are static but not readonly, so
        /// changing one changes the mapping for every instance.
        /// </summary>
        public static int SERVER_STATE_NEW = 1;
        public static int SERVER_STATE_REC = 2;
		public static int SERVER_STATE_BUSY = 3;
		public static int SERVER_STATE_CLOSE = 4;
		public static int SERVER_STATE_NORMAL = 5;
        public static int SERVER_STATE_PREPARE_OPEN = 6;

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string IP { get; private set; }
        public int Port { get; private set; }
        public int State { get; private set; }
        public string StateDesc { get; private set; }
        public int OpenTime { get; private set; }

        /// <summary>
        /// Every numeric attribute goes through int.Parse, so non-numeric text throws a
        /// FormatException and no ServerInfo is built for that node.
        /// </summary>
        public ServerInfo(XMLNode server)
        {
            Id = int.Parse(server["@id"].ToString());
            Name = server["@name"].ToString();
            IP = server["@ip"].ToString();
            Port = int.Parse(server["@port"].ToString());
            State = int.Parse(server["@state"].ToString());
            StateDesc = server["@state_desc"].ToString();
            OpenTime = int.Parse(server["@open_time"].ToString());
        }
        /// <summary>
        /// 显示服务器的状态
        /// </summary>
		public string ServerStateStr(string color = "")
        {
			// A State outside the six known codes keeps this empty, so only the color markup,
			// without text, is returned.
			string state = string.Empty;

            if (State == SERVER_STATE_NEW)
            {
                state = LanguageManager.GetWord("ServerInfo_100");
            }
            else if (State == SERVER_STATE_REC)
            {
                state = LanguageManager.GetWord("ServerInfo_200");
            }
            else if (State == SERVER_STATE_BUSY)
            {
                state = LanguageManager.GetWord("ServerInfo_300");
            }
            else if (State == SERVER_STATE_CLOSE)
            {
                state = LanguageManager.GetWord("ServerInfo_400");
            }
            else if (State == SERVER_STATE_NORMAL)
            {
                state = LanguageManager.GetWord("ServerInfo_500");
            }
            else if (State == SERVER_STATE_PREPARE_OPEN)
            {
                state = LanguageManager.GetWord("ServerInfo_600");
            }
			
			// With no color passed, the state's own markup is used; any format passed in must
			// contain {0} for the state text to appear.
			if (color == string.Empty) {
				color = GetStateColor();
			}
			return string.Format(color, state);
        }

        public string GetStateColor()
        {
            // NGUI bracket markup wrapping {0}; this default applies to unknown states and is the
            // same markup as the NEW state.
            string color = "[FED600]{0}[-]";
            if (State == SERVER_STATE_NEW)
            {
                color = "[FED600]{0}[-]";
            }
            else if (State == SERVER_STATE_REC)
            {
                color = "[03cc04]{0}[-]";
            }
            else if (State == SERVER_STATE_NORMAL)
            {
                color = "[03cc04]{0}[-]";
            }
            else if (State == SERVER_STATE_BUSY)
            {
                color = "[db0d0d]{0}[-]";
            }
            else if (State == SERVER_STATE_CLOSE)
            {
                color = "[a3a3a3]{0}[-]";
            }
            else if (State == SERVER_STATE_PREPARE_OPEN)
            {
                color = "[a3a3a3]{0}[-]";
            }
            return color;
        }

        public string GetIconName()
        {
            // Only the CLOSE state gets icon_page_4; PREPARE_OPEN and any unknown state fall
            // through to icon_page_2.
            if (State == SERVER_STATE_REC || State == SERVER_STATE_NEW)
            {
                return "icon_page_2";
            }
            if(State == SERVER_STATE_NORMAL)
            {
                return "icon_page_2";
            }
            if (State == SERVER_STATE_BUSY)
            {
                return "icon_page_2";
            }
            if (State == SERVER_STATE_CLOSE)
            {
                return "icon_page_4";
            }
            return "icon_page_2";
        }
    }

    public class SelectServerView : BaseView<SelectServerView>
    {
        GameObject lastSVObj;
        GameObject defaultSVObj;
        GameObject newSVObj;

        /// <summary>
        /// Twelve slots make one page; the array length is the page size in all the paging math of
        /// InitCurPath and UpdateServerData.
        /// </summary>
        GameObject[] severList = new GameObject[12];
        GameObject[] loginServerList = new GameObject[10];

        GameObject tabModel;
        UIGrid grid;

        /// <summary>
        /// Zero-based index of the shown page, set from the clicked tab's name and pulled back into
        /// range when the list shrinks.
        /// </summary>
        int curPage;

        public override string url {
            get { return "UI/ServerList/ServerListView.assetbundle"; }
        }

        public override bool isDestroy
        {
            get { return true; }
        }

        UIToggle chkLoginServer;
        UILabel labLoginServer;

        /// <summary>
        /// Proxies LoginView's Info, so a choice made here is what the login screen reads, and this
        /// view starts from the login screen's choice.
        /// </summary>
        private ServerInfo Info
        {
            get { return Singleton<LoginView>.Instance.Info; }
            set
            {
                Singleton<LoginView>.Instance.Info = value;
            }
        }

        protected override void Init()
        {
            FindInChild<Button>("btn_close").onClick = (obj) => {
                CloseView();
            };

            lastSVObj = FindChild("firstList/0");
            lastSVObj.GetComponent<Button>().onClick = SelectServer;
            newSVObj = FindChild("firstList/1");
            newSVObj.GetComponent<Button>().onClick = SelectServer;
            defaultSVObj = FindChild("firstList/2");
            defaultSVObj.GetComponent<Button>().onClick = SelectServer;
            
            for(int i = 0; i < severList.Length; i++)
            {
                severList[i] = FindChild("severList/" + i);
                severList[i].GetComponent<Button>().onClick = SelectServer;
            }

            for (int i = 0; i < loginServerList.Length; i++)
            {
                // Children are named 1 to 10, so slot i maps to child i + 1; all start hidden
                // until ShowLoginServer fills them.
                loginServerList[i] = FindChild("loginList/" + (i + 1));
                loginServerList[i].SetActive(false);
                loginServerList[i].GetComponent<Button>().onClick = SelectServer;
            }
			
			
			
			
            chkLoginServer = FindInChild<UIToggle>("logined");
            chkLoginServer.startsActive = false;
            labLoginServer = FindInChild<UILabel>("loginList/login_server/name");
            EventDelegate.Add(chkLoginServer.onChange, LoginServerOnClick);

            grid = FindInChild<UIGrid>("left/Grid");
            tabModel = FindChild("left/Grid/0");
            // Renaming the template to the page-0 name lets the "{0:D5}" lookup in
            // UpdateServerData find and reuse it as the first tab instead of cloning it.
            tabModel.name = "00000";
            tabModel.SetActive(false);

            // A direct call fills the view from data already loaded when it opens, without waiting
            // for a dataUpdated event.
            UpdateServerData(null, Singleton<LoginMode>.Instance.UPDATE_SERVER);
        }

        private void OnStateChange(bool state)
        {
            if (state)
            {
				// Tabs are named with zero-padded page numbers, so "00002" parses to page 2.
				curPage = int.Parse(UIToggle.current.name);
                InitCurPath();
            }
        }

        private void LoginServerOnClick()
        {
            UIToggle toggle = UIToggle.current;
            // The toggle fires on both on and off; the list is only shown when the toggle turns
            // on.
            if (toggle.Equals(chkLoginServer) && toggle.value)
            {
                ShowLoginServer();
            }
        }

        /// <summary>
        /// 显示已登录服务器信息
        /// </summary>
        private void ShowLoginServer()
        {
            List<ServerInfo> l = Singleton<SelectServerMode>.Instance.loginServerList;
            // Null means the list was never fetched; the request's callback stores the list and
            // calls this method again, while an empty list is not null and does not refetch.
            if (l == null)
            {
                RequestLoginedServerList();
                return;
            }
            for (int i = 0; i < loginServerList.Length; i++)
            {
                // Slots past the list length are hidden, and entries past the tenth have no slot
                // and are not shown.
                if (i < l.Count)
                {
                    loginServerList[i].SetActive(true);
                    SetServerInfo(loginServerList[i], l[i]);
                }
                else
                {
                    loginServerList[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// 获取登录服务器列表
        /// </summary>
        public void RequestLoginedServerList()
        {
            string url = Singleton<LoginMode>.Instance.LoginedServerListUrl;
            // Without a URL nothing happens and the waiting view is never opened.
            if (url == string.Empty)
            {
                return;
            }

            Singleton<Com.Game.Module.Waiting.WaitingView>.Instance.OpenView();
            CoroutineManager.StartCoroutine(LoginControl.RequestCommonAuth(url, (result) =>
            {
                Singleton<Com.Game.Module.Waiting.WaitingView>.Instance.CloseView();
                // An empty reply shows a localized message and leaves the stored list untouched,
                // so the next toggle tries again.
                if (result == string.Empty)
                {
					MessageManager.Show(LanguageManager.GetWord("SelectServerView_400"), MessageManager.ShowType.NORMAL);
                    return;
                }
                JsonData data = JsonMapper.ToObject(result);
                if (data.IsObject)
                {
                    // Only result 0 is handled; other codes and non-object replies are dropped
                    // without a message.
                    int r = (int)data["result"];
                    if (r == 0)
                    {
                        List<int> l = new List<int>();
                        // A missing or non-array "list" is passed on as an empty id list rather
                        // than null.
                        JsonData list = data.ContainsKey("list") ? data["list"] : null;
                        if (list != null && list.IsArray)
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                l.Add((int)list[i]);
                            }
                        }
                        
                        Singleton<SelectServerMode>.Instance.SetLoginServers(l);
                        ShowLoginServer();
                    }
                }
            }), true);
        }

        private void InitCurPath()
        {
			List<int> curList = Singleton<SelectServerMode>.Instance.serverIdList;
            for (int i = 0; i < severList.Length; i++)
            {
                severList[i].SetActive(false);
                // Maps a slot to a position in the full id list; on page 1, slot 3 shows index 3 +
                // 1 * 12 = 15.
                int index = i + curPage * severList.Length;
                if (index < curList.Count)
                {
					ServerInfo info = Singleton<SelectServerMode>.Instance.GetServerInfoByServerId(curList[index]);
                    // An id with no ServerInfo leaves its slot hidden, so a page can show gaps.
                    if (info != null)
                    {
                        SetServerInfo(severList[i], info);
                        severList[i].SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// 选择服务器
        /// </summary>
        /// <param name="obj"></param>
        private void SelectServer(GameObject obj)
        {
            // The id is read back from the "id" label that SetServerInfo wrote into the clicked
            // slot.
            string idStr = NGUITools.FindInChild<UILabel>(obj, "id").text;
            int id = int.Parse(idStr);
            ServerInfo info = Singleton<SelectServerMode>.Instance.GetServerInfoByServerId(id);
            if (info == null)
            {
                return;
            }

            Info = info;

            // The selection is stored either way; the login screen is refreshed right away only
            // when it is open.
            if (Singleton<LoginView>.Instance.IsOpened)
            {
                Singleton<LoginView>.Instance.SetCurrentServerInfo();
            }
            CloseView();
        }

        public override void RegisterUpdateHandler()
        {
            // Paired with CancelUpdateHandler so the view stops reacting once it is closed.
            Singleton<SelectServerMode>.Instance.dataUpdated += UpdateServerData;
        }
    
        public override void CancelUpdateHandler()
        {
            Singleton<SelectServerMode>.Instance.dataUpdated -= UpdateServerData;
        }



        private void UpdateServerData(System.Object send, int code)
        {
            // Other update codes are ignored, and the whole refresh runs only for UPDATE_SERVER.
            if (code == Singleton<LoginMode>.Instance.UPDATE_SERVER)
            {
                // Re-resolves the current choice against fresh data by id, then falls back to
                // LoginView's ServerId, then to the default server.
                if (Info != null)
                {
                    Info = Singleton<SelectServerMode>.Instance.GetServerInfoByServerId(Info.Id);
                }
                if (Info == null) 
                {
                    Info = Singleton<SelectServerMode>.Instance.GetServerInfoByServerId(Singleton<LoginView>.Instance.ServerId);
                }
                //默认第一个属
                if (Info == null)
                {
                    Info = Singleton<SelectServerMode>.Instance.GetDefaultServer();
                }

                if (Info != null) 
                {
                    SetServerInfo(lastSVObj, Info);

					ServerInfo newServer = Singleton<SelectServerMode>.Instance.GetNewServer();
					if(newServer != null)
					{
						SetServerInfo(newSVObj, newServer);
						newSVObj.SetActive(true);
					}

					ServerInfo recomServer = Singleton<SelectServerMode>.Instance.GetRecomServer();
					if(recomServer != null)
					{
						SetServerInfo(defaultSVObj, recomServer);
						defaultSVObj.SetActive(true);
					}
                }

                List<int> l = Singleton<SelectServerMode>.Instance.serverIdList;
                // Ceiling division: 25 ids give (25 + 11) / 12 = 3 pages, and 0 ids give 0 pages.
                int pageCount = (l.Count + severList.Length - 1) / severList.Length;
                if (curPage >= pageCount && pageCount > 0)
                {
                    curPage = pageCount - 1;
                }

                if (l.Count > 0)
                {
                    // Counting down from the larger of the last page and the last existing tab
                    // also reaches tabs left over from a longer list, which get hidden.
                    for (int i = Mathf.Max(pageCount - 1, grid.transform.childCount - 1); i >= 0; i--)
                    {
                        // Five-digit zero padding, e.g. 2 becomes "00002", matching the template's
                        // "00000" and the parse in OnStateChange.
                        string name = string.Format("{0:D5}", i);
                        GameObject obj = NGUITools.FindChild(grid.gameObject, name);
                        if (i >= pageCount)
                        {
                            obj.SetActive(false);
                            continue;
                        }
                        if (obj == null)
                        {
                            // Clones are made from the inactive template, so they stay hidden
                            // until SetActive(true) below.
                            obj = Object.Instantiate(tabModel) as GameObject;
                            
                        }
                        obj.transform.parent = grid.transform;
                        obj.transform.localScale = Vector3.one;
                        obj.transform.localPosition = Vector3.zero;
                        obj.name = name;
                        // For 25 ids, page 2 gets start 24 and end 35, which is clamped to 24, the
                        // last index.
                        int start = i * severList.Length;
                        int end = (i + 1) * severList.Length - 1;
                        if (end >= l.Count) 
                        {
                            end = l.Count - 1;
                        }
                        UILabel lab = NGUITools.FindInChild<UILabel>(obj, "name");
                        // A page holding one server shows only that id with its own suffix.
                        if (end == start)
                        {
                            lab.text = l[start] + LanguageManager.GetWord("SelectServerView_100");
                        }
                        else
                        {
                            // The label names the id at the page's last position first and the id
                            // at its first position second.
                            lab.text = l[end] + "-" + l[start] + LanguageManager.GetWord("SelectServerView_200"); 
                        }
                        

                        UIToggle toggle = obj.GetComponent<UIToggle>();
                        toggle.onStateChange = OnStateChange;
						
                        obj.SetActive(true);
                    }
                }
                // Repositions after tabs were shown or hidden so the grid has no gaps.
                grid.Reposition();

                // Fills the server slots for the possibly clamped current page.
                InitCurPath();
            }
        }

        private void SetServerInfo(GameObject obj, ServerInfo info)
        {
			// This first call returns the state text already wrapped in markup, which is then
			// passed as the format string for the second call.
			string color = info.ServerStateStr();
            NGUITools.FindInChild<UILabel>(obj, "id").text = info.Id.ToString();
            NGUITools.FindInChild<UILabel>(obj, "name").text = info.Name;
			NGUITools.FindInChild<UILabel>(obj, "qu").text = info.Id + LanguageManager.GetWord("SelectServerView_300");
            NGUITools.FindInChild<UILabel>(obj, "state").text = info.ServerStateStr(color);
            // The sprite depends only on State, using the mapping in GetIconName.
            NGUITools.FindInChild<UISprite>(obj, "icon").spriteName = info.GetIconName();
        }
    }
}
