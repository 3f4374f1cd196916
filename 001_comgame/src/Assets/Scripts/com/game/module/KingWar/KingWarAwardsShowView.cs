/*
 * Lists King War reward tiers, either for the initial ranked stage or for the finals, as picked by
 * OpenView(ShowType). Init wires the close button, hides the row template and calls showView.
 * showView chooses the config table and the player's own rank or phase, clones one row per config
 * entry, and marks the row whose rank range holds the player. setItemInfo fills each row with a
 * rank icon or a name and up to three award slots.
 */
using System.Collections.Generic;
using System.Linq;
using com.game.data;
using com.game.manager;
using com.game.module.test;
using com.game.Public.UICommon;
using UnityEngine;

namespace Assets.Scripts.com.game.module.KingWar
{
    class KingWarAwardsShowView : BaseView<KingWarAwardsShowView>
    {
        /// <summary>
        /// finals reads SysKingwarFinals (ranking, desc, awards) and initial reads SysKingwarRank
        /// (rank, name, rank_awards).
        /// </summary>
        public enum ShowType : byte
        {
            initial = 0,
            finals = 1,
        }
        public override string url
        {
            get
            {
                return "UI/KingWar/KingWarAwardsShowView.assetbundle";
            }
        }

        public override ViewType viewType
        {
            get { return ViewType.CityView; }
        }

        public override ViewLayer layerType
        {
            get { return ViewLayer.MiddleLayer; }
        }

        public override bool isDestroy
        {
            get { return true; }
        }

        private UILabel txtTitle;
        private UILabel lab_myRank;
        private UILabel lab_title;
        private UILabel lab_timeDesc;

        private UIGrid itemGrid;
        private GameObject rankItemTemplate;

        private ShowType showType;

        public override void CloseView()
        {
            base.CloseView();
        }
        protected override void Init()
        {
            FindInChild<Button>("btn_close").onClick = (go) => { CloseView(); };
            txtTitle = FindInChild<UILabel>("title");
            // lab_title and txtTitle are bound to the same "title" label; showView writes through
            // txtTitle.
            lab_title = FindInChild<UILabel>("title");
            lab_myRank = FindInChild<UILabel>("lab_myRank");
            lab_timeDesc = FindInChild<UILabel>("lab_timeDesc");

            itemGrid = FindInChild<UIGrid>("panel/grid");
            rankItemTemplate = FindChild("panel/grid/rankItem");
            // The template stays hidden so that only its clones, activated one by one in showView,
            // are visible.
            rankItemTemplate.SetActive(false);

            // showView reads showType, so the value stored by OpenView(ShowType) must already be
            // assigned when Init runs; that overload assigns it before calling base.OpenView.
            showView();
        }

        public void OpenView(ShowType _showType)
        {
            showType = _showType;
            base.OpenView();
        }

        private void showView()
        {
            var showFinalAwards = showType == ShowType.finals;
            if (showFinalAwards)
            {
                lab_timeDesc.text = LanguageManager.GetWord("KingWarAwardsShowView_100");
                txtTitle.text = LanguageManager.GetWord("KingWarAwardsShowView_200");
            }
            else
            {
                lab_timeDesc.text = LanguageManager.GetWord("KingWarAwardsShowView_300");
                txtTitle.text = LanguageManager.GetWord("KingWarAwardsShowView_400");
            }
            // The rows keep the dictionary's value order. The range logic below pairs each row
            // with the one before it, so it relies on that order being ascending by rank.
            List<object> awardsConfigs = showFinalAwards ?
                BaseDataMgr.instance.GetDicByType<SysKingwarFinals>().Values.ToList() : BaseDataMgr.instance.GetDicByType<SysKingwarRank>().Values.ToList();

            int myRank = 0;
            if (showFinalAwards)
            {
                myRank = Singleton<KingWarMode>.Instance.FinalsRankInfo.myRank;
                string myRankStr = myRank.ToString();
                // A rank of zero or less counts as unranked and shows a fallback word in place of
                // a number.
                if (myRank <= 0) myRankStr = LanguageManager.GetWord("PVPDuelRankView_100");
                lab_myRank.text = LanguageManager.GetWord("PVPDuelRankView_200") + myRankStr;
            }
            else
            {
                // In the initial stage myRank holds the player's phase; it is matched against
                // SysKingwarRank.rank and used as the id for the phase name.
                myRank = Singleton<KingWarMode>.Instance.MyPrimaryInfo.phase;
                lab_myRank.text = LanguageManager.GetWord("KingWarAwardsShowView_500") + BaseDataMgr.instance.GetDataById<SysKingwarRank>((uint)myRank).name;
            }
            
            for (int i = 0; i < awardsConfigs.Count; i++)
            {
                object vo = awardsConfigs[i];
                object preVo = null;
                bool isInner = false;

                int rank = showFinalAwards ? (vo as SysKingwarFinals).ranking : (vo as SysKingwarRank).rank;
                int preRank = 0;
                int item1Rank = rank;
                int item2Rank = rank;
                if (i > 0)
                {
                    preVo = awardsConfigs[i - 1];
                    preRank = showFinalAwards ? (preVo as SysKingwarFinals).ranking : (preVo as SysKingwarRank).rank;
                }
                if (preVo != null)
                {
                    // A row covers the ranks after the previous row's rank, up to and including
                    // its own. Example: previous 3, current 10 gives the range 4..10, so a player
                    // at rank 7 highlights this row. With no gap, the row covers only its own
                    // rank.
                    if (rank - preRank > 1)
                    {
                        item1Rank = preRank + 1;
                    }
                }

                // A rank-0 row acts as a catch-all. It is marked when the player is past the
                // previous row's rank or has rank 0; on the first row preRank is 0, so any player
                // rank qualifies.
                if (rank == 0)
                {
                    isInner = myRank > preRank || myRank == 0;
                }
                else
                {
                    if (myRank >= item1Rank && myRank <= item2Rank)
                    {
                        isInner = true;
                    }
                    else
                    {
                        isInner = false;
                    }
                }

                GameObject item = NGUITools.AddChild(itemGrid.gameObject, rankItemTemplate);
                item.SetActive(true);
                setItemInfo(item, vo, isInner);
            }
        }

        private void setItemInfo(GameObject item, object vo, bool inner)
        {
            int rank = 0;
            string name = string.Empty;
            int[][] awards;
            if (vo is SysKingwarFinals)
            {
                SysKingwarFinals info = vo as SysKingwarFinals;
                rank = info.ranking;
                name = info.desc;
                awards = info.awards;
            }
            else
            {
                SysKingwarRank info = vo as SysKingwarRank;
                rank = info.rank;
                name = info.name;
                awards = info.rank_awards;
            }

            UISprite icon = NGUITools.FindInChild<UISprite>(item, "icon");
            UILabel label = NGUITools.FindInChild<UILabel>(item, "label");
            UISprite select = NGUITools.FindInChild<UISprite>(item, "select");
            NGUITools.SetActive(select, inner);

            if (vo is SysKingwarFinals)
            {
                // Finals ranks 1 to 3 show a rank sprite. Rank 0 and ranks 4 and up show the desc
                // text, and initial-stage rows always show their name.
                if (rank != 0 && rank < 4)
                {
                    NGUITools.SetActive(label, false);
                    NGUITools.SetActive(icon, true);
                    icon.spriteName = UIUtils.GetRankSpriteName((byte)rank);
                }
                else
                {
                    NGUITools.SetActive(label, true);
                    NGUITools.SetActive(icon, false);
                    label.text = name;
                }
            }
            else
            {
                NGUITools.SetActive(label, true);
                NGUITools.SetActive(icon, false);
                label.text = name;
            }
            

            // There are three fixed slots, btn_item1 to btn_item3. Awards past the third are not
            // shown, and unused slots are hidden. Each award entry is read as [goods id, count].
            for (int i = 0; i < 3; i++)
            {
                GameObject itemObj = NGUITools.FindChild(item, "items/btn_item" + (i + 1));
                if (i < awards.Length)
                {
                    itemObj.SetActive(true);
                    ItemContainer itemContainer = NGUITools.AddMissingComponent<ItemContainer>(itemObj).initContainer();
                    itemContainer.setGoods((uint)awards[i][0]);
                    itemContainer.setItemCount((uint)awards[i][1], true, false);
                    itemContainer.updateGoodsSprite();
                }
                else
                {
                    itemObj.SetActive(false);
                }
            }

            // The row's inner grid is laid out again after its slots have been shown or hidden.
            NGUITools.FindInChild<UIGrid>(item, "items").Reposition();
        }

        protected override void HandleAfterOpenView()
        {

        }


        protected override void HandleBeforeCloseView()
        {
        }
        public override void Destroy()
        {
        }
    }
}
