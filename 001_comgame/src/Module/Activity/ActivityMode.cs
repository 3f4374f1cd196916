/*
 * Holds the client-side state of the gift activities and sends their requests. Each Apply or Query
 * method writes a module 29 request into a new MemoryStream and sends it. ActivityControl passes
 * the replies to the Update methods, which store the fields, recompute the tip flags where
 * relevant, and call DataUpdate with one of the byte codes below so listeners know what changed.
 * The online gift countdown is kept as an absolute end time on Time.realtimeSinceStartup. Notice
 * messages are stored here and handed out to the notice views one at a time.
 */
using com.game;
using com.game.module.test;
using com.game.vo;
using System;
using System.Collections.Generic;
using System.IO;
using Proto;
using PCustomDataType;
using com.game.data;
using UnityEngine;
using com.game.manager;
using com.game.module.Activity;

namespace Com.Game.Module.Activity
{
    public class ActivityMode : BaseMode<ActivityMode>
    {
        /// <summary>
        /// Codes passed to DataUpdate; each one identifies which reply has just been applied.
        /// </summary>
        public const byte UPDATE_AWARD_INFO = 1;
		public const byte UPDATE_GET_AWARD = 2;
        public const byte ONLINE_GIFT_INFO = 3;
        public const byte ONLINE_GIFT_AWAR = 4;
        public const byte LEVEL_GIFT_INFO = 5;
        public const byte LEVEL_GIFT_AWAR = 6;

        public const byte GONGGAO_INFO = 7;

        public const byte ZHANLI_GIFT_INFO = 8;
        public const byte ZHANLI_GIFT_AWAR = 9;


        public byte Day { get; private set; }
        public List<byte> Status { get; private set; }

        /// <summary>
        /// Holds the last value computed or set for the countdown; reads always recompute it from
        /// OnlineEndTime.
        /// </summary>
        private float _onlineGiftTime;
        public float OnlineEndTime;

        /// <summary>
        /// Works with the remaining seconds. The setter turns them into an end time, and the getter
        /// derives what is left. For example, setting 300 at realtime 1000 gives an end of 1300; a
        /// read at 1250 returns 50, and any read after 1300 returns 0.
        /// </summary>
        public float OnlineGiftTime {
            get
            {
                if(OnlineEndTime < Time.realtimeSinceStartup)
                {
                    return 0;
                }
                else
                {
                    _onlineGiftTime = OnlineEndTime - Time.realtimeSinceStartup;
                    return _onlineGiftTime;
                }
                
            }

            set
            {
                _onlineGiftTime = value;
                OnlineEndTime = _onlineGiftTime + Time.realtimeSinceStartup;
            }
        }

        public byte OnlineGiftType { get; private set; }

        /// <summary>The first gift of the online list, whose title names its tab.</summary>
        public SysGiftVo OnlineGiftInfo
        {
            get { return BaseDataMgr.instance.GetGiftListByID(ActivityConstant.ONLINE_REWARD)[0]; }
        }

        public List<byte> LevelGiftList { get; private set; }

        public byte LevelGiftType { get; private set; }


        public List<uint> ZhanliGiftList { get; private set; }

        public uint ZhanliGiftType { get; private set; }
        

        public bool isTestMode;
        public bool isTestModeSee;
        public bool isWeiXinSee;
        public bool ZhanliTips { get; set; }
        public bool LoginTips{ get; set; }
        public bool LevelTips { get; set; }

        public PWeixinGift WeixinGift { get; set; }

        /// <summary>
        /// The reply comes back through ActivityControl.Fun_29_0 to UpdateDayInfo.
        /// </summary>
        public void ApplyDayInfo()
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_0(stream);
            AppNet.gameNet.send(stream, 29, 0);
        }
        public void ApplyQQInviteInfo()
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_39(stream);
            AppNet.gameNet.send(stream, 29, 39);
        }

        /// <summary>
        /// Requests the login reward for the given day; the reply is handled in Fun_29_1.
        /// </summary>
        public void ApplyAward(byte day)
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_1(stream,day);
            AppNet.gameNet.send(stream, 29, 1);
        }

        public void ApplyOnlineGiftInfo()
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_5(stream);
            AppNet.gameNet.send(stream, 29, 5);
        }

        /// <summary>
        /// The reply arrives in UpdateGetOnlineGift only when its code is 0.
        /// </summary>
        public void ApplyGetOnlineGift()
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_6(stream);
            AppNet.gameNet.send(stream, 29, 6);
        }

        public void QueryTestMode()
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_20(stream);
            AppNet.gameNet.send(stream, 29, 20);
        }

        public void ApplyLevelGiftInfo()
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_7(stream);
            AppNet.gameNet.send(stream, 29, 7);
        }

        /// <summary>
        /// Claims the level gift of the given type; on success UpdateGetLevelGift records it.
        /// </summary>
        public void ApplyGetLevelGift(byte type)
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_8(stream, type);
            AppNet.gameNet.send(stream, 29, 8);
        }
        

        public void ApplyZhanliGiftInfo()
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_41(stream);
            AppNet.gameNet.send(stream, 29, 41);
        }

        /// <summary>
        /// Claims the fight-point gift of the given type; on success UpdateGetZhanliGift records
        /// it.
        /// </summary>
        public void ApplyGetZhanliGift(uint type)
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_42(stream, type);
            AppNet.gameNet.send(stream, 29, 42);
        }

        /// <summary>
        /// Status is the list from the message, not a copy.
        /// </summary>
        public void UpdateDayInfo(GiftLoginGiftStatusMsg_29_0 msg)
        {
            Day = msg.day;
            Status = msg.status;
            // The tip is on while there are fewer status entries than days reached. For example,
            // Day 3 with 2 entries sets LoginTips true, and Day 3 with 3 entries clears it.
            if(Status.Count < Day)
            {
                LoginTips = true;
            }
            else
            {
                LoginTips = false;
            }
            DataUpdate(UPDATE_AWARD_INFO);
        }

        /// <summary>
        /// Only Day changes here; Status and LoginTips keep their values until the next day info
        /// reply.
        /// </summary>
        public void UpdateAward(GiftGetLoginGiftMsg_29_1 msg)
        {
            Day = msg.day;
            DataUpdate(UPDATE_GET_AWARD);
        }

        public void UpdateOnlineGift(GiftOnlineGiftMsg_29_5 msg)
        {
            OnlineGiftTime = msg.remainTime;
            OnlineGiftType = msg.type;
            DataUpdate(ONLINE_GIFT_INFO);

        }

        /// <summary>
        /// Updates only the type; the countdown is left as it was until a new online gift info
        /// reply arrives.
        /// </summary>
        public void UpdateGetOnlineGift(GiftGetOnlineGiftMsg_29_6 msg)
        {
            OnlineGiftType = msg.type;
            DataUpdate(ONLINE_GIFT_AWAR);

        }

        public void UpdateLevelGiftInfo(GiftLevelGiftMsg_29_7 msg)
        {
            LevelGiftList = msg.typeList;
            // Must run after LevelGiftList is assigned, since the check compares against its
            // count.
            checkLevelTips();

            DataUpdate(LEVEL_GIFT_INFO);
        }

        public void UpdateZhanliGiftInfo(GiftFightpointGiftMsg_29_41 msg)
        {
            ZhanliGiftList = msg.list;
            checkZhanliTips();
            DataUpdate(ZHANLI_GIFT_INFO);
        }

        /// <summary>
        /// Counts the level gifts whose threshold (the type field) is at or below the player's
        /// level, and raises the tip when more are reachable than have been received. For example,
        /// level 25 with thresholds 10, 20 and 30 reaches 2; with 1 received LevelTips is true.
        /// LevelGiftList must be set before this is called.
        /// </summary>
        public void checkLevelTips()
        {
            int canRewardnum = 0;
            List<SysGiftVo> giftDataList = BaseDataMgr.instance.GetGiftListByID(ActivityConstant.LEVEL_REWARD);
            foreach (SysGiftVo item in giftDataList)
            {
                if (item.type <= MeVo.instance.Level)
                    canRewardnum++;
            }
            if (canRewardnum > LevelGiftList.Count)
                LevelTips = true;
            else
                LevelTips = false;
        }

        /// <summary>
        /// Same rule as checkLevelTips, but it compares thresholds to MeVo.instance.FightPoint and
        /// counts against ZhanliGiftList, which must be set.
        /// </summary>
        public void checkZhanliTips()
        {
            int canRewardnum = 0;
            List<SysGiftVo> giftDataList = BaseDataMgr.instance.GetGiftListByID(ActivityConstant.ZHANLI_REWARD);
            foreach (SysGiftVo item in giftDataList)
            {
                if (item.type <= MeVo.instance.FightPoint)
                    canRewardnum++;
            }
            if (canRewardnum > ZhanliGiftList.Count)
                ZhanliTips = true;
            else
                ZhanliTips = false;
        }

        public void UpdateGetLevelGift(GiftGetLevelGiftMsg_29_8 msg)
        {
            LevelGiftType = msg.type;
            // A null list means no info reply has arrived yet, so the claim is not recorded. The
            // IndexOf check keeps a type from being added twice.
            if(LevelGiftList != null && LevelGiftList.IndexOf(LevelGiftType) == -1)
            {
                LevelGiftList.Add(LevelGiftType);
            }
            DataUpdate(LEVEL_GIFT_AWAR);

        }

        public void UpdateGetZhanliGift(GiftGetFightpointGiftMsg_29_42 msg)
        {
            ZhanliGiftType = msg.type;
            // Same guard as the level gift: nothing is added before the list exists, and
            // duplicates are skipped.
            if (ZhanliGiftList != null && ZhanliGiftList.IndexOf(ZhanliGiftType) == -1)
            {
                ZhanliGiftList.Add(ZhanliGiftType);
            }
            DataUpdate(ZHANLI_GIFT_AWAR);

        }

        /// <summary>
        /// Stores the gift only; no DataUpdate is raised for it.
        /// </summary>
        public void UpdateWeixin(GiftWeixinGiftMsg_29_17 msg)
        {
            WeixinGift = msg.info;
        }

        public bool ShowGongGaoTips { get; set; }

        /// <summary>
        /// gongGaoMsg holds the type-1 announcement and activityNoticeMsg the type-2 activity
        /// notices, both filled by ActivityControl.Fun_29_40.
        /// </summary>
        public GiftActivityNoticeMsg_29_40 gongGaoMsg;
        public GiftActivityNoticeMsg_29_40 activityNoticeMsg;
        

        public bool isGongGao;
        /// <summary>
        /// The reply is routed by its type field in Fun_29_40.
        /// </summary>
        public void ApplyGetGongGao(byte type)
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_40(stream, type);
            AppNet.gameNet.send(stream, 29, 40);
        }

        /// <summary>
        /// Searches the stored announcement linearly for the entry whose order equals type. It
        /// returns null when no announcement has arrived or no entry matches.
        /// </summary>
        public PActivityNotice GetGongGaoInfo(ushort type)
        {
            if (gongGaoMsg != null)
            {
                for (int i = 0; i < gongGaoMsg.info.Count;i++ )
                {
                    if(type == gongGaoMsg.info[i].order)
                        return gongGaoMsg.info[i];
                }
            }
            return null;
        }


        #region 活动列表公告
        /// <summary>
        /// Cursor into activityNoticeMsg.info; it only moves forward.
        /// </summary>
        private int activityNum;
        /// <summary>
        /// Returns the notice at the cursor and advances it, returning null once the list runs out.
        /// ShowGongGaoTips stays true only while unread notices remain. With 2 notices, the first
        /// call returns info[0] with tips on, the second returns info[1] with tips off, and later
        /// calls return null.
        /// </summary>
        public PActivityNotice GetActivityNotice()
        {
            PActivityNotice activityInfo = null;
            if(activityNoticeMsg != null)
            {
                if (activityNum < activityNoticeMsg.info.Count)
                {
                    activityInfo = activityNoticeMsg.info[activityNum];
                }
                else
                {
                    activityInfo = null;

                }
                activityNum++;
            }
            if (activityNoticeMsg != null && activityNum < activityNoticeMsg.info.Count)
            {
                ShowGongGaoTips = true;
            }
            else
            {
                ShowGongGaoTips = false;
            }
            
            return activityInfo;
        }

        #endregion


    }
}
