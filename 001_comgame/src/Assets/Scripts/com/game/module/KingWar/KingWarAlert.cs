/*
 * Shows a popup for the King War finals result role. OpenView asks KingWarMode for that role and
 * opens only when there is one, storing its rank and role data first. Init binds the labels, head
 * icon, buttons and two reward slots. HandleAfterOpenView fills the name, level and rank text from
 * the stored data, and loads up to two rewards from the finals config row keyed by the rank. The
 * flower button opens FlowerView for the role's id, and closing the view clears the stored role.
 */
using com.game.vo;
using com.game.data;
using com.game.manager;
using com.game.module.test;
using com.game.utils;
using Com.Game.Module.Role;
using Com.Game.Module.Manager;
using Assets.Scripts.com.game.module.Flower;
using UnityEngine;

namespace Assets.Scripts.com.game.module.KingWar
{
    class KingWarAlert : BaseView<KingWarAlert>
    {

        public override string url
        {
            get
            {
                return "UI/KingWar/KingWarAlertView.assetbundle";
            }
        }

        public override ViewLayer layerType
        {
            get { return ViewLayer.MiddleLayer; }
        }

        public override ViewType viewType
        {
            get { return ViewType.CityView; }
        }
        public override bool IsFullUI
        {
            get { return false; }
        }
        private UILabel txtName;
        private UILabel txtLv;
        private UILabel txtFightPoint;
        private UILabel txtDesc;
        private UILabel txtRank;
        private UISprite spHeadIcon;
        private Button btnClose;
        private Button btnFlower;
        private Button btnVip;
        private ItemContainer reward1;
        private ItemContainer reward2;

        /// <summary>
        /// Set only by OpenView and read by HandleAfterOpenView and onFlowerClick; playerVo is
        /// cleared again in HandleBeforeCloseView, so each showing needs a fresh OpenView call.
        /// </summary>
        private PCustomDataType.PKwFinalRole playerVo;
        private byte rank;
        public override bool isDestroy
        {
            get { return true; }
        }
        protected override void Init()
        {
            txtName = NGUITools.FindInChild<UILabel>(gameObject, "window/name");
            txtLv = NGUITools.FindInChild<UILabel>(gameObject, "window/head/lv");
            txtFightPoint = NGUITools.FindInChild<UILabel>(gameObject, "window/zhanli/zhanliTxt");
            txtRank = NGUITools.FindInChild<UILabel>(gameObject, "window/rank");
            txtDesc = NGUITools.FindInChild<UILabel>(gameObject, "window/desc");
            spHeadIcon = NGUITools.FindInChild<UISprite>(gameObject, "window/head/icon");
            btnClose = NGUITools.FindInChild<Button>(gameObject, "window/btn_close");
            btnVip = NGUITools.FindInChild<Button>(gameObject, "window/btn_vip");
            btnFlower = NGUITools.FindInChild<Button>(gameObject, "window/btn_flower");
            // AddMissingComponent reuses an ItemContainer already on the node or adds one; both
            // slots are then shrunk to 70% in x and y, with z set to 0.
            reward1 = NGUITools.AddMissingComponent<ItemContainer>(FindChild("window/item1")).initContainer();
            reward1.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0f);
            reward2 = NGUITools.AddMissingComponent<ItemContainer>(FindChild("window/item2")).initContainer();
            reward2.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0f);
            btnFlower.onClick = onFlowerClick;
            btnClose.onClick = onCloseClick;
        }

        protected override void HandleAfterOpenView()
        {
            txtName.text = playerVo.name;
            txtLv.text = playerVo.lvl.ToString();
            txtDesc.text = LanguageManager.GetWord("KingWarAlert_200");
            // Only ranks 1, 2 and 3 have rank text; for any other rank txtRank is left as it was.
            switch (rank)
            {
                case 1:
                    txtRank.text = ColorUtils.GetColorText("[FFFFFF]", LanguageManager.GetWord("KingWarAlert_300")) + ColorUtils.GetColorText("[FED600]", LanguageManager.GetWord("KingWarAlert_400"));
                    break;
                case 2:
                    txtRank.text = ColorUtils.GetColorText("[FFFFFF]", LanguageManager.GetWord("KingWarAlert_600")) + ColorUtils.GetColorText("[FED600]", LanguageManager.GetWord("KingWarAlert_700"));
                    break;
                case 3:
                    txtRank.text = ColorUtils.GetColorText("[FFFFFF]", LanguageManager.GetWord("KingWarAlert_900")) + ColorUtils.GetColorText("[FED600]", LanguageManager.GetWord("KingWarAlert_1000"));
                    break;
            }
            // The rank is also the config id. Each server_awards entry is read as [goods id,
            // count], and entries with fewer than two numbers are skipped. Example: {{A, 5}} fills
            // reward1 with goods A x5 and leaves reward2 untouched.
            SysKingwarFinals finalData = BaseDataMgr.instance.GetDataById<SysKingwarFinals>(rank);
            if (finalData.server_awards.Length > 0)
            {
                if (finalData.server_awards[0].Length > 1)
                {
                    reward1.setGoods((uint)finalData.server_awards[0][0]);
                    reward1.updateGoodsSprite();
                    reward1.setItemCount((uint)finalData.server_awards[0][1]);
                }
                if (finalData.server_awards.Length > 1 && finalData.server_awards[1].Length > 1)
                {
                    reward2.setGoods((uint)finalData.server_awards[1][0]);
                    reward2.updateGoodsSprite();
                    reward2.setItemCount((uint)finalData.server_awards[1][1]);
                }
            }
            spHeadIcon.atlas = Singleton<AtlasManager>.Instance.GetAtlas("CommonIcon");
            // The head sprite is chosen from the role's job, not from an icon id.
            spHeadIcon.spriteName = Singleton<RoleMode>.Instance.GetPlayerHeadSpriteName(playerVo.job);
        }

        protected override void HandleBeforeCloseView()
        {
            playerVo = null;
        }

        /// <summary>
        /// Returns without opening when KingWarMode has no result role, so this path never opens
        /// the view with playerVo unset.
        /// </summary>
        public override void OpenView()
        {
            var kingReward = Singleton<KingWarMode>.Instance.GetKingWarResultTipsRole();
            if (kingReward == null) return;
            rank = kingReward.rank;
            playerVo = kingReward.role;
            base.OpenView();
        }

        private void onFlowerClick(GameObject go)
        {
            // The id is read before CloseView, while playerVo is still set.
            Singleton<FlowerView>.Instance.OpenView(playerVo.id);
            CloseView();
        }

        private void onCloseClick(GameObject go)
        {
            CloseView();
        }
    }
}
