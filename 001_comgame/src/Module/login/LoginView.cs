/*
 * The login screen lets the player pick a server and enter it. On open, it shows the current
 * choice and starts loading the server list. When SelectServerMode reports the list,
 * ServerListUpdated picks a server if none is chosen yet and refreshes the label. The enter button
 * passes Info to LoginControl.Login.
 */
using com.game.manager;
using com.game.module.test;
using com.game.Public.LocalVar;

namespace com.game.module.login
{
    /// <summary>The start screen: the chosen server, the server list, and entering the game.</summary>
    public class LoginView : BaseView<LoginView>
    {
        /// <summary>The chosen server, shared with SelectServerView.</summary>
        public ServerInfo Info;

        public override string url
        {
            get { return "UI/Login/LoginView.assetbundle"; }
        }

        /// <summary>The server last entered, kept on this device; 0 before the first.</summary>
        public int ServerId
        {
            // With nothing stored this is 0, which finds a server only if one has id 0.
            get { return int.Parse(LocalVarManager.GetString("LoginView_ServerId", "0")); }
            set { LocalVarManager.SetString("LoginView_ServerId", value.ToString()); }
        }

        protected override void Init()
        {
            FindInChild<Button>("btn_server").onClick = (go) => { SelectServerView.Instance.OpenView(); };
            FindInChild<Button>("btn_enter").onClick = (go) =>
            {
                // With no server chosen yet, the enter button does nothing.
                if (Info != null)
                {
                    LoginControl.Instance.Login(Info);
                }
            };
        }

        protected override void HandleAfterOpenView()
        {
            SetCurrentServerInfo();
            // When the list loads, it raises an update that ServerListUpdated handles. If loading
            // fails nothing is raised, and the label keeps the "LoginView_100" word.
            CoroutineManager.StartCoroutine(SelectServerMode.Instance.LoadServerList(), true);
        }

        public override void RegisterUpdateHandler()
        {
            SelectServerMode.Instance.dataUpdated += ServerListUpdated;
        }

        public override void CancelUpdateHandler()
        {
            // This removes the handler added in RegisterUpdateHandler, so a closed view no longer
            // reacts to list loads.
            SelectServerMode.Instance.dataUpdated -= ServerListUpdated;
        }

        /// <summary>Until one is chosen, the server last entered, else the default one.</summary>
        private void ServerListUpdated(object sender, int code)
        {
            if (Info == null)
            {
                // For example, a stored id of 5 that is missing from the list gives null, so the
                // first server of the list is chosen.
                Info = SelectServerMode.Instance.GetServerInfoByServerId(ServerId) ?? SelectServerMode.Instance.GetDefaultServer();
            }
            SetCurrentServerInfo();
        }

        public void SetCurrentServerInfo()
        {
            // For server 3 named "S3", this shows "3", the "SelectServerView_300" word, then " S3
            // " and the state text.
            FindInChild<UILabel>("server/name").text = Info == null ? LanguageManager.GetWord("LoginView_100")
                : Info.Id + LanguageManager.GetWord("SelectServerView_300") + " " + Info.Name + " " + Info.ServerStateStr();
        }
    }
}
