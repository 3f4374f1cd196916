/*
 * Logs the account in to a chosen game server and sets up the client from the server's reply.
 * Login shows the waiting view, connects to the server's IP and port and, once connected, sends
 * the account name and server id. The reply comes back through the handler that NetListener
 * registers under "256". Fun_1_0 then fills MeVo, VIP and server time, closes the login screen,
 * sends the entering requests and opens the main interface.
 */
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.com.game.module.VIP;
using Com.Game.Module.Activity;
using Com.Game.Module.Maininterface;
using Com.Game.Module.Waiting;
using com.game.manager;
using com.game.module.InvestPlan;
using com.game.module.Mall;
using com.game.module.SystemData;
using com.game.module.test;
using com.game.Public.Message;
using com.game.vo;
using com.net.interfaces;
using Proto;
using UnityEngine;

namespace com.game.module.login
{
    public class LoginControl : BaseControl<LoginControl>
    {
        protected override void NetListener()
        {
            // On a successful connect, only Fun_1_0 closes the waiting view, so without this
            // handler the login never leaves it.
            AppNet.main.addCMD("256", Fun_1_0);
        }

        /// <summary>An HTTP GET; callback gets the text, or "" where it fails.</summary>
        public static IEnumerator RequestCommonAuth(string url, Action<string> callback)
        {
            WWW www = new WWW(url);
            yield return www;
            // A failed request and an empty reply both give "", so callers cannot tell them apart.
            callback(www.error == null ? www.text : string.Empty);
        }

        /// <summary>Connects to the server and logs the account in; the server answers the role.</summary>
        public void Login(ServerInfo info)
        {
            WaitingView.Instance.OpenView();
            AppNet.gameNet.connect(info.IP, info.Port, (ok) =>
            {
                // On a failed connect nothing is sent and the login screen stays open for another
                // try.
                if (!ok)
                {
                    WaitingView.Instance.CloseView();
                    MessageManager.ShowError(LanguageManager.GetWord("LoginControl_100"));
                    return;
                }
                MemoryStream stream = new MemoryStream();
                // The server id is narrowed to ushort, so only ids up to 65535 reach the server
                // unchanged.
                Module_1.write_1_0(stream, LoginMode.Instance.accountName, (ushort)info.Id);
                AppNet.gameNet.send(stream, 1, 0);
            });
        }

        private void Fun_1_0(INetData data)
        {
            LoginRoleInfoMsg_1_0 msg = new LoginRoleInfoMsg_1_0();
            msg.read(data.GetMemoryStream());
            WaitingView.Instance.CloseView();
            // A non-zero code shows the word "ErrorCode_" plus the code and leaves the login
            // screen open.
            if (msg.code != 0)
            {
                ErrorCodeManager.ShowError(msg.code);
                return;
            }
            // The server is read from LoginView's Info, not from the one given to Login, so Info
            // must not change while the reply is awaited.
            ServerInfo info = LoginView.Instance.Info;
            MeVo me = MeVo.instance;
            me.Id = msg.id;
            me.Name = msg.name;
            me.Level = msg.level;
            me.FightPoint = msg.fightPoint;
            me.vip = msg.vip;
            me.accountName = LoginMode.Instance.accountName;
            // serverId and qqZoneId both take the same server id.
            me.serverId = info.Id;
            me.qqZoneId = info.Id;
            VIPModel.Instance.UpdateVip(msg.vip, msg.vipExp);
            ServerTime.Instance.SetServerTime(msg.serverTime);
            LoginMode.Instance.serverName = info.Name;
            // Saves the server on the device, so the next ServerListUpdated chooses it again.
            LoginView.Instance.ServerId = info.Id;
            LoginView.Instance.CloseView();
            // The entering requests go out before the main interface opens.
            EnterGame();
            MainInterfaceView.Instance.OpenView();
        }

        /// <summary>The info a client asks for on entering the game.</summary>
        private void EnterGame()
        {
            ActivityMode.Instance.ApplyGetGongGao(1);
            ActivityMode.Instance.ApplyGetGongGao(2);
            ActivityMode.Instance.QueryTestMode();
            InvestPlanControl.Instance.RequestActivitiesInfo();
            InvestPlanControl.Instance.RequestHaoliInfo();
            PayView.Instance.GetOrderList();
            PayView.Instance.CheckTencentConfirmOrder();
        }
    }
}
