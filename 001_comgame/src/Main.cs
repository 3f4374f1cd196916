using Assets.Plugins.SDKManager;
using Assets.Scripts.com.game.module.KingWar;
using Com.Game.Module.Activity;
using Com.Game.Module.SystemSetting;
using com.game.data;
using com.game.manager;
using com.game.module.InvestPlan;
using com.game.module.login;
using com.game.module.Mall;
using com.game.start;
using UnityEngine;

namespace com.game
{
    /// <summary>The start of the main code, added by AppStart once the code bundle is loaded.</summary>
    public class Main : MonoBehaviour
    {
        public static SDKManager MySDKManager;

        private void Start()
        {
            MySDKManager = new SDKManager();
            MySDKManager.SDKType = AppStart.SDKType;
            BaseDataMgr.instance.Init();
            LanguageManager.Init();
            // Creating each control makes its NetListener register its messages.
            object[] controls = { LoginControl.Instance, ActivityControl.Instance, InvestPlanControl.Instance, MallControl.Instance, SystemSettingControl.Instance, KingWarControl.Instance };
            LoginView.Instance.OpenView();
        }
    }
}
