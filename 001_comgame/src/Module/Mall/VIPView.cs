/*
 * VIPModel keeps the level and exp and raises update code 1 on each change. VIPView reads them
 * each time it is shown and looks up the next level's info to show the exp against. When there is
 * no next level, the PayView_100 text replaces the numbers.
 */
using com.game.data;
using com.game.manager;
using com.game.module.test;

namespace Assets.Scripts.com.game.module.VIP
{
    public class VIPModel : BaseMode<VIPModel>
    {
        public uint vipLevel;
        public uint exp;

        public void UpdateVip(uint vipLevel, uint exp)
        {
            this.vipLevel = vipLevel;
            this.exp = exp;
            // Code 1 is the only update code VIPModel raises.
            DataUpdate(1);
        }
    }

    /// <summary>The player's VIP level and the exp the next one needs.</summary>
    public class VIPView : BaseView<VIPView>
    {
        public override string url
        {
            get { return "UI/VIP/VIPView.assetbundle"; }
        }

        protected override void Init()
        {
            FindInChild<Button>("btn_close").onClick = (go) => { CloseView(); };
        }

        protected override void HandleAfterOpenView()
        {
            VIPModel vip = Singleton<VIPModel>.Instance;
            // For example, at level 3 with 120 exp, where level 4 needs 500, the label reads
            // 120/500.
            SysVipInfoVo next = BaseDataMgr.instance.GetVIPInfoVo(vip.vipLevel + 1);
            FindInChild<UILabel>("level").text = "VIP" + vip.vipLevel;
            FindInChild<UILabel>("exp").text = next == null ? LanguageManager.GetWord("PayView_100") : vip.exp + "/" + next.exp;
        }
    }
}
