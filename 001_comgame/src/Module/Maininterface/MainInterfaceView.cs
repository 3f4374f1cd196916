/*
 * Builds the base-layer main interface. Init binds each button once, either to open its module
 * window or, for the QQ invite button, to send ActivityMode's request. Each time the view is
 * shown, it writes the role's name and level from MeVo. The two king war buttons open the same
 * awards view with different ShowType values.
 */
using Assets.Scripts.com.game.module.KingWar;
using Com.Game.Module.Activity;
using Com.Game.Module.SystemSetting;
using com.game.module.InvestPlan;
using com.game.module.Mall;
using com.game.module.test;
using com.game.vo;

namespace Com.Game.Module.Maininterface
{
    /// <summary>The main interface after login: the role, and a button for each module window.</summary>
    public class MainInterfaceView : BaseView<MainInterfaceView>
    {
        public override string url
        {
            get { return "UI/Maininterface/MainInterfaceView.assetbundle"; }
        }

        public override ViewLayer layerType
        {
            get { return ViewLayer.BaseLayer; }
        }

        protected override void Init()
        {
            // Each handler is assigned rather than added, so binding again replaces it instead of
            // stacking a second handler.
            FindInChild<Button>("btn_activity").onClick = (go) => { ActivityView.Instance.OpenView(); };
            FindInChild<Button>("btn_notice").onClick = (go) => { ActivityNoticeView.Instance.OpenView(); };
            FindInChild<Button>("btn_qqinvite").onClick = (go) => { ActivityMode.Instance.ApplyQQInviteInfo(); };
            FindInChild<Button>("btn_invest").onClick = (go) => { InvestPlanMainView.Instance.OpenView(InvestPlanMainView.OpenType.Investplan); };
            FindInChild<Button>("btn_mall").onClick = (go) => { MallMainView.Instance.OpenView(); };
            FindInChild<Button>("btn_setting").onClick = (go) => { SystemSettingView.Instance.OpenView(); };
            FindInChild<Button>("btn_kingwar_initial").onClick = (go) => { KingWarAwardsShowView.Instance.OpenView(KingWarAwardsShowView.ShowType.initial); };
            FindInChild<Button>("btn_kingwar_finals").onClick = (go) => { KingWarAwardsShowView.Instance.OpenView(KingWarAwardsShowView.ShowType.finals); };
        }

        protected override void HandleAfterOpenView()
        {
            // This label is refreshed only when the view is shown, not while it stays open.
            FindInChild<UILabel>("role").text = MeVo.instance.Name + " Lv." + MeVo.instance.Level;
        }
    }
}
