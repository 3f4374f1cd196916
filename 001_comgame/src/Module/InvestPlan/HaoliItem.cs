/*
 * Binds one row of a gift list to a PSuperGiftData record and turns a click on its button into
 * either a payment or a reward request. The constructor caches the row's labels, button and four
 * reward slots once. SetData can then be called many times to redraw the same row from new data,
 * reading the shared activity type and name list from HaoliView.Instance. After the server
 * confirms a reward, HaoliView calls SetData again and then RewardOk to show the items gained.
 */
namespace com.game.module.InvestPlan
{
    using System.Collections.Generic;
    using Com.Game.Module.CommonNewItemsAlert;
    using com.game.Public.Message;
    using com.game.manager;
    using com.game.module.Mall;
    using com.game.module.test;
    using com.game.vo;
    using Com.Game.Module.Waiting;
    using com.game.utils;
    using com.game.consts;

    public class HaoliItem
    {
        /// <summary>
        /// Root object of the row; HaoliView sets it inactive for rows beyond the data count and
        /// checks activeSelf before matching a row to an update.
        /// </summary>
        public UnityEngine.GameObject item;
        /// <summary>
        /// Record last passed to SetData; the click handler and RewardOk read it, so both assume
        /// SetData has run at least once.
        /// </summary>
        public PCustomDataType.PSuperGiftData giftData;

        private UILabel sellout;
        private Button btnGet;
        private UILabel labPrice;
        private UILabel labNumTip;
        private UILabel labName;

        private List<ItemContainer> rewardItems;
        /// <summary>
        /// Name chosen in SetData and reused as the product name when opening the payment view.
        /// </summary>
        private string productName;

        public HaoliItem(UnityEngine.GameObject obj)
        {
            item = obj;

            sellout = NGUITools.FindInChild<UILabel>(item,"sellout");
            labPrice = NGUITools.FindInChild<UILabel>(item,"value");
            labNumTip = NGUITools.FindInChild<UILabel>(item,"numtip");
            labName = NGUITools.FindInChild<UILabel>(item,"name");
            btnGet = NGUITools.FindInChild<Button>(item, "btn_get");
            
            rewardItems = new List<ItemContainer>();
            // Exactly four reward slots are expected, as children item0 to item3; rewards past the
            // fourth are not shown.
            for (int i = 0; i < 4; i++)
            {
                ItemContainer itemContainer = NGUITools.AddMissingComponent<ItemContainer>(NGUITools.FindChild(item,"item" + i)).initContainer();
                rewardItems.Add(itemContainer);
            }
            btnGet.onClick = GetOnClick;
        }

        public void SetData(PCustomDataType.PSuperGiftData data)
        {
            item.SetActive(true);
            this.giftData = data;
            // The price suffix depends on the activity type of the view that owns every row, not
            // on this row's own data.
            if (HaoliView.Instance.activityInfo.type == InvestPlanMode.BUY_TYPE_DIAMAND)
            {
                labPrice.text = data.value + LanguageManager.GetWord("HaoliItem_100");
            }
            else
            {
                labPrice.text = data.value + LanguageManager.GetWord("HaoliItem_200");
            }
            // data.index is treated as 1-based: index 2 reads activityNames[1]. If the '|'
            // separated name list has fewer entries than the index, a generic word is shown
            // instead.
            if (HaoliView.Instance.activityNames.Length >= data.index)
            {
                productName = HaoliView.Instance.activityNames[data.index - 1];
            }
            else
            {
                productName = LanguageManager.GetWord("HaoliItem_300");
            }
            labName.text = productName;
            // Remaining purchases, clamped so an over-limit count shows 0: limit 5 and count 7
            // give max(0, -2) = 0.
            int count = System.Math.Max(0,data.limit - data.count);
            labNumTip.text = string.Format(LanguageManager.GetWord("HaoliItem_400"),data.vip,count,data.limit);
            // Green only when purchases remain and the player's VIP level reaches the row's
            // requirement; failing either turns it red.
            if (count > 0 && MeVo.instance.vip >= data.vip)
            {
                labNumTip.color = UnityEngine.Color.green;
            }
            else
            {
                labNumTip.color = UnityEngine.Color.red;
            }

            // Sold out replaces the button entirely, so a click can only reach GetOnClick while
            // count was below limit when the row was drawn.
            if (data.count >= data.limit)
            {
                NGUITools.SetActive(sellout,true);
                btnGet.SetActive(false);
            }
            else
            {
                NGUITools.SetActive(sellout, false);
                btnGet.SetActive(true);
                
                if (data.state == InvestPlanMode.STATE_CAN_BUY)
                {
                    btnGet.label.text = LanguageManager.GetWord("HaoliItem_500");
                }
                else
                {
                    btnGet.label.text = LanguageManager.GetWord("HaoliItem_600");
                }
            }
            
            // Slots beyond the reward count are hidden, so a row reused for a shorter reward list
            // shows no stale items.
            for (int i = 0; i < rewardItems.Count; i++)
            {
                if (data.reward.Count > i)
                {
                    rewardItems[i].SetActive(true);
                    rewardItems[i].setGoods((uint)data.reward[i].key);
                    rewardItems[i].setItemCount((uint)data.reward[i].val);
                    rewardItems[i].updateGoodsSprite();
                }
                else
                {
                    rewardItems[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// A purchasable row in a pay-type activity rechecks the limit and then opens payment. In
        /// every other case, including a diamond-type activity or a row not in the buy state, it
        /// sends the reward request with the activity id and the row's index. It then shows a
        /// waiting view tied to the button.
        /// </summary>
        private void GetOnClick(UnityEngine.GameObject go)
        {
            if (giftData.state == InvestPlanMode.STATE_CAN_BUY)
            {
                if (HaoliView.Instance.activityInfo.type == InvestPlanMode.BUY_TYPE_PAY)
                {
                    if (giftData.count >= giftData.limit)
                    {
                        MessageManager.ShowError(LanguageManager.GetWord("HaoliItem_700"));
                    }
                    else
                    {
                        GoToPay();
                    }
                }
                else
                {
                    InvestPlanControl.Instance.GetHaoliReward(
                        HaoliView.Instance.activityInfo.id, giftData.index);
                    WaitingView.Instance.DelayOpenView(btnGet);
                }
            }
            else
            {
                InvestPlanControl.Instance.GetHaoliReward(
                    HaoliView.Instance.activityInfo.id, giftData.index);
                WaitingView.Instance.DelayOpenView(btnGet);
            }
        }

        private void GoToPay()
        {
            // Both of the first two arguments are the gift value cast to int.
            PayView.Instance.GoToPay((int)giftData.value,
                (int)giftData.value, "1", productName);
        }

        public void RewardOk()
        {
            // Queues every reward in the alert before setting its title and calling addComplete.
            for (int i = 0; i < giftData.reward.Count; i++)
            {
                CommonNewItemsAlertView.Instance.addOneGoods((uint)giftData.reward[i].key, (uint)giftData.reward[i].val);
            }
            CommonNewItemsAlertView.Instance.setTitle(LanguageManager.GetWord("HaoliItem_800"));
            CommonNewItemsAlertView.Instance.addComplete();
        }

        public void BuyOk()
        {
            
        }
    }
}
