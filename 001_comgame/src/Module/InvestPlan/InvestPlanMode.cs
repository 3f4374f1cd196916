/*
 * Holds client-side state for three reward features: the investment plan, pay activities and the
 * super gifts under the Haoli names. Callers push server data into it, and it signals views
 * through DataUpdate with the codes below. investItems[0].value is read as the list of plan ids
 * already claimed and is compared with the SysInvestmentVo table. ActivitiesData and HaoliInfo are
 * replaced whole, then patched in place by id and index. Each patch recomputes one of two tip
 * flags, and ShowTips ORs them. The Haoli patch methods index HaoliInfo directly, so
 * UpdateHaoliList must have run before them.
 */
using System;
using System.Collections.Generic;
using com.game.data;
using com.game.manager;
using com.game.module.test;
using com.game.utils;
using com.game.vo;

namespace com.game.module.InvestPlan
{
    class InvestPlanMode : BaseMode<InvestPlanMode>
    {
        /// <summary>
        /// BUY_TYPE values are compared with a gift's type, and STATE values with a gift entry's
        /// state.
        /// </summary>
        public static byte BUY_TYPE_PAY = 0;
        public static byte BUY_TYPE_DIAMAND = 1;
        public static byte STATE_CAN_BUY = 0;
        public static byte STATE_CAN_REWARD = 1;

        /// <summary>
        /// Codes passed to DataUpdate; listeners such as InvestPlanView compare the code they
        /// receive with these fields.
        /// </summary>
        public readonly int UPDATE_INVEST_INFO = 1;
        public readonly int UPDATE_ACTIVITIES_REWARD = 3;
        public readonly int UPDATE_HAOLI_BUY = 5;
        public readonly int UPDATE_HAOLI_REWARD = 6;

        public List<PCustomDataType.PItem> investItems = new List<PCustomDataType.PItem>();
        public List<PCustomDataType.PPayActivityInfo> ActivitiesData { get; private set; }
        public List<PCustomDataType.PSuperGift> HaoliInfo { get; private set; }
        public uint RewardId { get; private set; }
        public byte RewardIndex { get; private set; }
        public uint RewardHaoliType { get; private set; }
        public uint RewardHaoliId { get; private set; }
        public byte RewardHaoliIndex { get; private set; }
        /// <summary>
        /// Set true by UpdateHaoliReward and false by UpdateHaoliInfo. Both raise
        /// UPDATE_HAOLI_REWARD, so this flag is what tells a listener which of them ran.
        /// </summary>
        public bool IsRewardMode = false;

        private bool _Tips = false;
        private bool _HaoliTips = false;
        public override bool ShowTips
        {
            get { return _Tips || _HaoliTips; }
        }

        public bool HaoLiOpen()
        {
            if (HaoliInfo != null && HaoliInfo.Count > 0) return true;
            return false;
        }

        /// <summary>
        /// False when nothing has been bought (no investItems). Otherwise true once the claimed id
        /// count reaches the plan count. Example: 7 plans with 6 ids claimed gives false, and with
        /// 7 gives true. Only investItems[0] is consulted.
        /// </summary>
        public bool InvestAllGet
        {
            get 
            {
                if (investItems.Count <= 0) return false;
                if(BaseDataMgr.instance.GetDicByType<SysInvestmentVo>().Values.Count > investItems[0].value.Count)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Like InvestAllGet, but any non-empty ActivitiesData list also makes it false, whatever
        /// the entries' states are.
        /// </summary>
        public bool AllGet
        {
            get
            {
                if (investItems.Count <= 0) return false;
                if (BaseDataMgr.instance.GetDicByType<SysInvestmentVo>().Values.Count > investItems[0].value.Count)
                {
                    return false;
                }
                if (ActivitiesData != null && ActivitiesData.Count > 0) return false;
                return true;
            }
        }

        public void UpdateInvestInfo(List<PCustomDataType.PItem> items)
        {
            investItems = items;
            DataUpdate(UPDATE_INVEST_INFO);
            CheckTips();
        }

        /// <summary>
        /// Only the tip flag is recomputed here; no DataUpdate is raised.
        /// </summary>
        public void SetPayActivityInfo(List<PCustomDataType.PPayActivityInfo> activitiesData)
        {
            ActivitiesData = activitiesData;
            CheckTips();
        }

        public void UpdateHaoliList(List<PCustomDataType.PSuperGift> info)
        {
            HaoliInfo = info;
            // Each gift's entries are sorted in place by ascending index through SortGift.
            for (int i = 0; i < HaoliInfo.Count; i++ )
            {
                HaoliInfo[i].data.Sort(SortGift);
            }
            CheckHaoliTips();
        }


        /// <summary>
        /// Finds the gift by id, then the entry by index, and overwrites its count and state while
        /// recording which gift was touched. If the id is not found, the Reward fields keep their
        /// earlier values, but the flags and the notification still run.
        /// </summary>
        public void UpdateHaoliInfo(uint id, byte index, byte count, byte state)
        {
            for (int i = 0; i < HaoliInfo.Count; ++i)
            {
                if (HaoliInfo[i].id == id)
                {
                    RewardHaoliType = HaoliInfo[i].type;
                    RewardHaoliId = HaoliInfo[i].id;
                    for (int j = 0; j < HaoliInfo[i].data.Count; ++j)
                    {
                        if (HaoliInfo[i].data[j].index == index)
                        {
                            RewardHaoliIndex = index;
                            HaoliInfo[i].data[j].count = count;
                            HaoliInfo[i].data[j].state = state;
                            break;
                        }
                    }
                    break;
                }
            }
            IsRewardMode = false;
            CheckHaoliTips();
            DataUpdate(UPDATE_HAOLI_REWARD);
        }


        /// <summary>
        /// Patches limit and vip per (id, index) pair and ignores pairs that don't match. It raises
        /// no notification and does not recompute tips.
        /// </summary>
        public void UpdateHaoliLimit(List<PCustomDataType.PSuperGiftLimit> list)
        {
            for (int i = 0; i < list.Count; i++ )
            {
                UpdateHaoliLimitOne(list[i]);
            }
        }

        private void UpdateHaoliLimitOne(PCustomDataType.PSuperGiftLimit limit)
        {
            for (int i = 0; i < HaoliInfo.Count; ++i)
            {
                if (HaoliInfo[i].id == limit.id)
                {
                    for (int j = 0; j < HaoliInfo[i].data.Count; ++j)
                    {
                        if (HaoliInfo[i].data[j].index == limit.index)
                        {
                            HaoliInfo[i].data[j].limit = limit.limit;
                            HaoliInfo[i].data[j].vip = limit.vip;
                            break;
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// After a reward, the entry goes back to STATE_CAN_BUY. For diamond-type gifts its count
        /// also rises by one, capped at limit. Example: limit 3 and count 2 gives 3, and count 3
        /// stays at 3.
        /// </summary>
        public void UpdateHaoliReward(uint id, byte index)
        {
            for (int i = 0; i < HaoliInfo.Count; ++i)
            {
                if (HaoliInfo[i].id == id)
                {
                    RewardHaoliType = HaoliInfo[i].type;
                    RewardHaoliId = HaoliInfo[i].id;
                    for (int j = 0; j < HaoliInfo[i].data.Count; ++j)
                    {
                        if (HaoliInfo[i].data[j].index == index)
                        {
                            RewardHaoliIndex = index;
                            HaoliInfo[i].data[j].state = STATE_CAN_BUY;
                            if (RewardHaoliType == BUY_TYPE_DIAMAND) 
                                HaoliInfo[i].data[j].count = (byte)Math.Min(HaoliInfo[i].data[j].limit, HaoliInfo[i].data[j].count + 1);
                            
                            break;
                        }
                    }
                    break;
                }
            }
            IsRewardMode = true;
            CheckHaoliTips();
            DataUpdate(UPDATE_HAOLI_REWARD);
        }

        /// <summary>
        /// Orders entries by index ascending and returns 0 on equal indices. List.Sort is not
        /// stable, so the order of entries that tie is not fixed.
        /// </summary>
        public int SortGift(PCustomDataType.PSuperGiftData x,PCustomDataType.PSuperGiftData y)
        {
            if(x.index<y.index)
            {
                return -1;
            }
            else if(x.index>y.index)
            {
                return 1;
            }else{
                return 0;
            }
        }

        /// <summary>
        /// Applies partial updates. Each matching activity gets the new value, and each key/val
        /// pair sets the state of the entry whose index equals the key. Unknown ids or indexes are
        /// ignored, and the whole update is dropped while ActivitiesData is null.
        /// </summary>
        public void UpdatePayActivityInfo(List<PCustomDataType.PPayActivityUpdate> info)
        {
            if (ActivitiesData == null) return;
            foreach (var activiyUpdateInfo in info)
            {
                foreach (var activityInfo in ActivitiesData)
                {
                    if (activityInfo.id == activiyUpdateInfo.id)
                    {
                        activityInfo.value = activiyUpdateInfo.value;
                        foreach (var state in activiyUpdateInfo.state)
                        {
                            foreach (var data in activityInfo.data)
                            {
                                if (data.index == state.key)
                                {
                                    data.state = (byte)state.val;
                                    break;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            CheckTips();
        }

        /// <summary>
        /// The claimed entry is set to state 2 locally, while state 1 is what CheckTips treats as
        /// claimable. RewardId and RewardIndex stay readable by listeners of
        /// UPDATE_ACTIVITIES_REWARD.
        /// </summary>
        public void GetPayActivityReward(uint id, byte index)
        {
            RewardId = id;
            RewardIndex = index;
            foreach (var activityInfo in ActivitiesData)
            {
                if (activityInfo.id == RewardId)
                {
                    foreach (var data in activityInfo.data)
                    {
                        if (data.index == RewardIndex)
                        {
                            data.state = 2;
                            break;
                        }
                    }
                    break;
                }
            }
            CheckTips();
            DataUpdate(UPDATE_ACTIVITIES_REWARD);
        }

        /// <summary>
        /// _Tips turns true on the first claimable investment plan or the first activity entry in
        /// state 1; otherwise it stays false.
        /// </summary>
        private void CheckTips()
        {
            _Tips = false;
            if (HasInvestPlanReward())
            {
                _Tips = true;
                return;
            }
            if (ActivitiesData != null)
            {
                foreach (var activityInfo in ActivitiesData)
                {
                    foreach (var data in activityInfo.data)
                    {
                        if (data.state == 1)
                        {
                            _Tips = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the plan was bought, not every plan is claimed, and some plan whose
        /// need[1] level the player has reached is missing from the claimed list. Example: need
        /// parsing to [x, 30], player level 35, plan id not claimed gives true. Plans whose need
        /// parses to fewer than two numbers never count.
        /// </summary>
        public bool HasInvestPlanReward()
        {
            if (investItems != null && investItems.Count > 0)
            {
                var planConfig = BaseDataMgr.instance.GetDicByType<SysInvestmentVo>().Values;
                if (investItems[0].value.Count < planConfig.Count)
                {
                    foreach (SysInvestmentVo plan in planConfig)
                    {
                        var need = StringUtils.GetArrayStringToInt(plan.need);
                        if (need.Length >= 2 && MeVo.instance.Level >= need[1])
                        {
                            bool canGet = true;
                            foreach (var item in investItems[0].value) 
                            {
                                if (item == plan.id)
                                {
                                    canGet = false;
                                    break;
                                }
                            }
                            if (canGet)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same state-1 test as CheckTips, limited to one activity id.
        /// </summary>
        public bool CheckActivityTips(uint id)
        {
            if (ActivitiesData != null)
            {
                foreach (var activityInfo in ActivitiesData)
                {
                    if (activityInfo.id == id) 
                    {
                        foreach (var data in activityInfo.data)
                        {
                            if (data.state == 1)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Per-gift check used for a single gift's marker; CheckHaoliTips() below checks every
        /// gift.
        /// </summary>
        public bool CheckHaoliTips(uint id)
        {
            if (HaoliInfo != null)
            {
                foreach (var info in HaoliInfo)
                {
                    if (info.id == id) 
                    {
                        foreach (var data in info.data)
                        {
                            if (data.state == STATE_CAN_REWARD)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        private void CheckHaoliTips()
        {
            _HaoliTips = false;
            if (HaoliInfo != null)
            {
                foreach (var info in HaoliInfo)
                {
                    foreach (var data in info.data)
                    {
                        if (data.state == STATE_CAN_REWARD)
                        {
                            _HaoliTips = true;
                            return;
                        }
                    }
                }
            }
        }
    }
}
