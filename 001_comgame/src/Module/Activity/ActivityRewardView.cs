/*
 * Builds the reward list for one gift table, chosen by type, and tracks a claim state for each
 * entry. Init loads the table and fills statusList in parallel with giftList, so both share the
 * same index. InitItemList then creates an item for each unclaimed entry through ItemAsynCreater,
 * and setItemStatus keeps the items in step with statusList.
 */
using com.game.data;
using com.game.manager;
using com.game.module.main;
using com.game.module.test;
using com.game.Utils;
using com.game.vo;
using UnityEngine;
using System.Collections.Generic;

namespace Com.Game.Module.Activity
{
    public class ActivityRewardView : SimpleView
    {
        /// <summary>
        /// Gift-list id passed to GetGiftListByID; it must be set before Init runs.
        /// </summary>
        public int type;

        public ItemAsynCreater itemCreater;

        public GameObject itemTemplete;

        /// <summary>
        /// Keyed by the gift's index in giftList, not by its position on screen.
        /// </summary>
        public Dictionary<byte,ActivityItem> itemDic = new Dictionary<byte, ActivityItem>();

        public List<SysGiftVo> giftList;

        public List<StatusReward> statusList = new List<StatusReward>();
        

        protected override void Init()
        {
            // The first grid child serves only as the template to copy, so it is hidden.
            itemTemplete = FindChild("grid/1");
            itemTemplete.SetActive(false);
            GameObject itemList = FindChild("grid");
            itemCreater = NGUITools.AddMissingComponent<ItemAsynCreater>(itemList);
            itemCreater.interval = 5;
            itemCreater.parent = itemList;
            itemCreater.itemTemplete = itemTemplete;
            giftList = BaseDataMgr.instance.GetGiftListByID(type);
            for (int i = 0; i < giftList.Count; i++)
            {
                // Every entry starts as cantGet until setItemStatus changes it.
                statusList.Add(StatusReward.cantGet);
            }
        }
        private bool isInit;
        /// <summary>
        /// Runs once per view. Entries already marked hadGet are skipped, but each item keeps its
        /// original index so statusList and itemDic stay aligned with giftList.
        /// </summary>
        public void InitItemList()
        {
            if (isInit) return;
            isInit = true;
            int num = 0;
            for (int i = 0; i < giftList.Count;i++ )
            {
                if (statusList[i] == StatusReward.hadGet)
                    continue;
                ItemInfo iteminfo = new ItemInfo();
                iteminfo.giftVO = giftList[i];
                iteminfo.index = (byte)i;
                // num counts the items queued so far. The first three (num 1 to 3) are created at
                // once and the rest asynchronously.
                if (++num < 4)
                {
                    itemCreater.Add<ActivityItem>(OnItemCreateComplete, iteminfo);
                }
                else
                {
                    itemCreater.AddAsyn<ActivityItem>(OnItemCreateComplete, iteminfo);
                }
            }
        }

        /// <summary>
        /// Applies the entry's state from statusList at creation time, so states set before the
        /// item exists are still shown.
        /// </summary>
        private void OnItemCreateComplete(ActivityItem item, object data)
        {
            ItemInfo templetinfo = data as ItemInfo;
            item.SetInfo(templetinfo.giftVO,templetinfo.index);
            item.status = statusList[templetinfo.index];
            itemDic.Add(templetinfo.index, item);
            itemCreater.Reposition();


        }
        

        /// <summary>
        /// Updates the stored state and, if the item already exists, the item as well; items
        /// created later read the new state from statusList.
        /// </summary>
        public void setItemStatus(int i,StatusReward state)
        {
            statusList[i] = state;
            if(itemDic.ContainsKey((byte)i)) 
                itemDic[(byte)i].status = state;
        }
    }

}
