/*
 * Drives one gift row. SetInfo stores the gift and its list index, picks the condition text by
 * gift id and fills up to four goods slots. The status setter switches the Get button between its
 * claimable and disabled labels. A click sends the claim request that matches the gift id to
 * ActivityMode and opens WaitingView. SetInfo must run before any click, since OnGetClick reads
 * the stored gift and index.
 */
using System.Collections.Generic;
using com.game.data;
using com.game.manager;
using com.game.module.Activity;
using Com.Game.Module.Waiting;
using UnityEngine;

namespace Com.Game.Module.Activity
{
    /// <summary>
    /// The value 0 is cantGet, so a row whose status was never set reads as cantGet, though its
    /// button keeps whatever state the prefab gave it.
    /// </summary>
    public enum StatusReward
    {
        cantGet = 0,
        Get,
        hadGet,
    }

    /// <summary>One gift row of an ActivityRewardView: its condition, its goods and its Get button.</summary>
    public class ActivityItem : MonoBehaviour
    {
        public UIButton btn_get;

        public List<ItemContainer> itemContainerList = new List<ItemContainer>();

        private SysGiftVo gift;
        private byte index;
        private StatusReward _status;

        private void Awake()
        {
            // This lookup runs in Awake, so btn_get exists before the status setter uses it.
            btn_get = NGUITools.FindInChild<UIButton>(gameObject, "btn_get");
            btn_get.onClick = OnGetClick;
        }

        /// <summary>index is the gift's place in its list; the claims send it counted from 1.</summary>
        public void SetInfo(SysGiftVo gift, byte index)
        {
            this.gift = gift;
            this.index = index;
            // Any gift id not matched below, the login gift included, uses the ActivityItem_100
            // text, and gift.type fills in the format.
            string condition = "ActivityItem_100";
            if (gift.id == ActivityConstant.LEVEL_REWARD)
            {
                condition = "ActivityItem_200";
            }
            else if (gift.id == ActivityConstant.ONLINE_REWARD)
            {
                condition = "ActivityItem_300";
            }
            else if (gift.id == ActivityConstant.ZHANLI_REWARD)
            {
                condition = "ActivityItem_400";
            }
            NGUITools.FindInChild<UILabel>(gameObject, "condition").text = string.Format(LanguageManager.GetWord(condition), gift.type);
            // The list is cleared on each call, so it holds only the containers of the current
            // gift.
            itemContainerList.Clear();
            // The row has four fixed slots, items/0 to items/3, and goods past the fourth are not
            // shown. For example, with two goods, slots 0 and 1 are filled and slots 2 and 3 are
            // hidden.
            for (int i = 0; i < 4; i++)
            {
                GameObject slot = NGUITools.FindChild(gameObject, "items/" + i);
                slot.SetActive(i < gift.goods.Length);
                if (i < gift.goods.Length)
                {
                    // AddMissingComponent reuses the container already on the slot when SetInfo
                    // runs again for this row.
                    ItemContainer container = NGUITools.AddMissingComponent<ItemContainer>(slot).initContainer();
                    // Each goods entry is a pair: [0] is the goods id and [1] is its count.
                    container.setGoods((uint)gift.goods[i][0]);
                    container.setItemCount((uint)gift.goods[i][1]);
                    container.updateGoodsSprite();
                    itemContainerList.Add(container);
                }
            }
        }

        /// <summary>Get can be clicked; the others show taken or not yet.</summary>
        public StatusReward status
        {
            get { return _status; }
            set
            {
                _status = value;
                btn_get.isEnabled = value == StatusReward.Get;
                if (value == StatusReward.Get)
                {
                    btn_get.label.text = LanguageManager.GetWord("ActivityView_200");
                }
                else
                {
                    // hadGet shows the taken text, and cantGet shows the not-yet text.
                    btn_get.label.text = LanguageManager.GetWord(value == StatusReward.hadGet ? "ActivityItem_500" : "ActivityItem_600");
                }
            }
        }

        private void OnGetClick(GameObject go)
        {
            if (gift.id == ActivityConstant.LOGIN_REWARD)
            {
                // Claims number gifts from 1, so index 0 is sent as 1.
                Singleton<ActivityMode>.Instance.ApplyAward((byte)(index + 1));
            }
            else if (gift.id == ActivityConstant.LEVEL_REWARD)
            {
                Singleton<ActivityMode>.Instance.ApplyGetLevelGift((byte)(index + 1));
            }
            else if (gift.id == ActivityConstant.ONLINE_REWARD)
            {
                // The online gift claim carries no index.
                Singleton<ActivityMode>.Instance.ApplyGetOnlineGift();
            }
            else
            {
                Singleton<ActivityMode>.Instance.ApplyGetZhanliGift((uint)(index + 1));
            }
            // This opens right after the request is sent, while the claim's answer is awaited.
            Singleton<WaitingView>.Instance.OpenView();
        }
    }
}
