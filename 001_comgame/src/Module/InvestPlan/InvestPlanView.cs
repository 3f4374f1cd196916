/*
 * Shows the investment plan rows and the buy button. Init builds one PlanVo per SysInvestmentVo
 * row, wraps the prefab's first grid item as a row, and sets the price and condition text from
 * plan 1001. On open, and whenever InvestPlanMode raises UPDATE_INVEST_INFO, UpdateGridItems sets
 * the buy button from whether anything is bought. It then adds rows until there is one per plan,
 * marks the claimed plans and fills the rows. The buy button sends defaultPlanId to
 * InvestPlanControl.
 */
using System.Collections.Generic;
using com.game.data;
using com.game.manager;
using com.game.module.test;
using com.game.utils;
using com.game.vo;
using UnityEngine;

namespace com.game.module.InvestPlan
{
	class InvestPlanView:BaseView<InvestPlanView>
	{
        public override ViewLayer layerType { get { return ViewLayer.NoneLayer; } }

        public override bool isDestroy { get { return false; } }

        public UIScrollView scrollView;
        public UIGrid grid;
        public GameObject baseGridItem;

        private List<InvestPlanItem> investItemList;
        private Button btnBuy;
        private UILabel buyCost;
        private UILabel buyCondition;
        private UILabel getReward;
        private List<PlanVo> _planVos;
        public bool getingReward = false;// 是否正在领奖，如果是，那么某些刷新会被忽略
        /// <summary>
        /// Set true once investItems is non-empty; it is not cleared anywhere in this view.
        /// </summary>
        public bool hasBuy = false;
        private uint defaultGroupId = 1;
        /// <summary>
        /// Used both for the price and condition text and for the buy request; Init dereferences
        /// its config row, so that id must exist in SysInvestmentVo.
        /// </summary>
        private ushort defaultPlanId = 1001;

		protected override void Init()
		{
            scrollView = NGUITools.FindInChild<UIScrollView>(gameObject, "scrollView");
            grid = NGUITools.FindInChild<UIGrid>(gameObject, "scrollView/grid");
            baseGridItem = NGUITools.FindChild(gameObject, "scrollView/grid/item");

            investItemList = new List<InvestPlanItem>();
			// The prefab item itself becomes the first row, so the row count is the template plus
			// its clones.
			InvestPlanItem invest = new InvestPlanItem();
			invest.Init(baseGridItem);
			investItemList.Add(invest);
            btnBuy = FindInChild<Button>("head/btn_queding");
            btnBuy.onClick += onBuyClicked;
            buyCost = FindInChild<UILabel>("head/lingshi");
            buyCondition = FindInChild<UILabel>("head/info2");
            getReward = FindInChild<UILabel>("head/getReward");

            // Every grid reposition also resets the scroll view's position.
            grid.onReposition = scrollView.ResetPosition;

            getReward.text = LanguageManager.GetWord("InvestPlanView_100");
            SysInvestmentVo planVo = BaseDataMgr.instance.GetDataById<SysInvestmentVo>(defaultPlanId);
            buyCost.text = planVo.price.ToString();
            buyCondition.text = LanguageManager.GetWord("InvestPlanView_200") + planVo.vip_limit + LanguageManager.GetWord("InvestPlanView_300");

            _planVos = new List<PlanVo>();

            var plans = BaseDataMgr.instance.GetDicByType<SysInvestmentVo>().Values;
            foreach (SysInvestmentVo plan in plans)
            {
                PlanVo planData = new PlanVo();
                planData.planId = (ushort)plan.id;
                // need and goods are config strings parsed into ints: need[1] is the level and
                // goods gives [reward id, count]. Shorter arrays leave the PlanVo defaults at 0.
                int[] need = StringUtils.GetArrayStringToInt(plan.need);
                if (need.Length >= 2)
                {
                    planData.level = need[1];
                }
                int[] reward = StringUtils.GetArrayStringToInt(plan.goods);
                if (reward.Length >= 2)
                {
                    planData.rewardId = (uint)reward[0];
                    planData.num = (uint)reward[1];
                }
                _planVos.Add(planData);
            }
		}

        protected override void HandleAfterOpenView()
        {
            UpdateGridItems();
            getingReward = false;
        }

        private void onBuyClicked(GameObject go)
        {
            Singleton<InvestPlanControl>.Instance.BuyInvestPlan(defaultPlanId);
        }

        public override void RegisterUpdateHandler()
        {
            Singleton<InvestPlanMode>.Instance.dataUpdated += DataUpdated;
        }

        public override void CancelUpdateHandler()
        {
            Singleton<InvestPlanMode>.Instance.dataUpdated -= DataUpdated;
        }

        protected override void HandleBeforeCloseView()
        {
        }

        public override void DataUpdated(object sender, int code)
        {
            if (code == Singleton<InvestPlanMode>.Instance.UPDATE_INVEST_INFO)
            {
                UpdateGridItems();
            }
        }

        private void UpdateGridItems()
        {
            List<uint> gotPlanIds = new List<uint>();
            if (Singleton<InvestPlanMode>.Instance.investItems.Count > 0)
            {
                hasBuy = true;
                gotPlanIds = Singleton<InvestPlanMode>.Instance.investItems[0].value;
                btnBuy.label.text = LanguageManager.GetWord("InvestPlanView_400");
                NGUITools.SetButtonEnabled(btnBuy, false);
            }
            else
            {
                btnBuy.label.text = LanguageManager.GetWord("InvestPlanView_500");
                NGUITools.SetButtonEnabled(btnBuy, true);
            }

            int investlength = investItemList.Count;
            int planlength = _planVos.Count;
            

            // Only missing rows are created, and rows are never destroyed. Example: 1 row and 7
            // plans gives 6 clones on the first call and none later.
            for (int i = 0; i < planlength - investlength; ++i)
            {
                GameObject itemObj = Object.Instantiate(baseGridItem) as GameObject;
                itemObj.name = baseGridItem.name;
                itemObj.transform.parent = baseGridItem.transform.parent;
                itemObj.transform.localPosition = Vector3.zero;
                itemObj.transform.localRotation = Quaternion.identity;
                itemObj.transform.localScale = Vector3.one;
                NGUITools.SetLayer(itemObj, LayerMask.NameToLayer("NGUI"));
                InvestPlanItem invest = new InvestPlanItem();
                invest.Init(itemObj);
                investItemList.Add(invest);
            }

            // hasGet is recomputed on every call from the claimed id list; the ushort planId
            // widens to uint for Contains.
            for (int j = 0; j < _planVos.Count; j++)
            {
                _planVos[j].hasGet = false;
                if (hasBuy && gotPlanIds.Contains(_planVos[j].planId))
                {
                    _planVos[j].hasGet = true;
                }
            }

            for (int i = 0; i < investItemList.Count; i++)
            {
                if (i < planlength)
                {
                    investItemList[i].SetPlanInfo(_planVos[i]);
                }
                else
                {
                    // Rows beyond the plan count are hidden rather than removed.
                    investItemList[i].item.SetActive(false);
                }
            }
            // A call made while getingReward is set skips the reposition, and the flag is then
            // cleared, so at most one refresh is skipped.
            if (!getingReward)
            {
                grid.Reposition();
            }
            getingReward = false;
        }
    }
}
