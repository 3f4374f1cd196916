/*
 * Draws one level-based investment plan reward row from a PlanVo and sends its claim request. Init
 * must run first: it caches the button, labels, collected stamp and reward slot, and hides the
 * row. The row stays hidden until SetPlanInfo fills it. SetPlanInfo picks among the collected,
 * claimable and locked states using InvestPlanView.Instance.hasBuy and the player's level.
 */
namespace com.game.module.InvestPlan
{
    using com.game.manager;
    using com.game.module.test;
    using Com.Game.Module.Manager;
    using com.game.vo;
    using com.game.consts;
    using Com.Game.Module.Waiting;

    public class InvestPlanItem
    {
        public UnityEngine.GameObject item;
        public PlanVo planInfo;
        
        private UILabel labCondition;
        private UILabel labInfo;
        private Button btnGet;
        private UISprite hasGet;
        private ItemContainer rewardContainer;

        public InvestPlanItem()
        {

        }

        public void Init(UnityEngine.GameObject obj)
        {
            item = obj;
            // Hidden until SetPlanInfo sets it active, so an unfilled row never shows.
            item.SetActive(false);
            initView();
        }

        private void initView()
        {
            btnGet = NGUITools.FindInChild<Button>(item, "btn_quxiao");
            labCondition = NGUITools.FindInChild<UILabel>(item, "condition");
            labInfo = NGUITools.FindInChild<UILabel>(item, "info");
            hasGet = NGUITools.FindInChild<UISprite>(item, "hasget");
            UnityEngine.GameObject itemIcon = NGUITools.FindChild(item, "reward");
            rewardContainer = NGUITools.AddMissingComponent<ItemContainer>(itemIcon);
            rewardContainer.initContainer();
            // The slot starts on the empty icon until a plan's reward is set.
            ItemManager.Instance.InitItem(rewardContainer, ItemManager.Instance.EMPTY_ICON, ItemType.BaseGoods);
            btnGet.onClick = GetOnClick;
        }

        public void SetPlanInfo(PlanVo planInfo)
        {
            this.planInfo = planInfo;
            labCondition.text = LanguageManager.GetWord("InvestPlanItem_100") + planInfo.level + LanguageManager.GetWord("InvestPlanItem_200");
            labInfo.text = "Lv." + planInfo.level + LanguageManager.GetWord("InvestPlanItem_300");
            // Collected wins over every other state. Otherwise the button is enabled only when the
            // plan was bought and the player's level reaches the plan level; for example, level 25
            // against a level 30 plan stays gray even after buying.
            if (planInfo.hasGet)
            {
                btnGet.SetActive(false);
                NGUITools.SetActive(hasGet, true);
            }
            else
            {
                if (InvestPlanView.Instance.hasBuy && MeVo.instance.Level >= planInfo.level)
                {
                    btnGet.label.text = LanguageManager.GetWord("InvestPlanItem_400");
                    btnGet.isEnabled = true;
                    btnGet.label.color = btnGet.background.color = UnityEngine.Color.white;
                    NGUITools.SetActive(hasGet, false);
                }
                else
                {
                    btnGet.label.text = LanguageManager.GetWord("InvestPlanItem_500");
                    btnGet.isEnabled = false;
                    btnGet.label.color = btnGet.background.color = UnityEngine.Color.gray;
                    NGUITools.SetActive(hasGet, false);
                }
            }

            rewardContainer.SetActive(true);
            rewardContainer.setTipsActive(true);
            rewardContainer.setGoods(planInfo.rewardId);
            rewardContainer.updateGoodsSprite();
            rewardContainer.setItemCount(planInfo.num);
            item.SetActive(true);
        }

        /// <summary>
        /// Sends the claim by plan id, shows a waiting view tied to the button and flags
        /// InvestPlanView as waiting for a reward.
        /// </summary>
        private void GetOnClick(UnityEngine.GameObject go)
        {
            InvestPlanControl.Instance.GetInvestPlanReward(planInfo.planId);
            WaitingView.Instance.DelayOpenView(btnGet);
            InvestPlanView.Instance.getingReward = true;
        }




    }
}
