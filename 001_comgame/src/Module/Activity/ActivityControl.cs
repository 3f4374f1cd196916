/*
 * Receives the server's module 29 gift and activity replies and hands each decoded message to
 * ActivityMode or a view. NetListener binds each command key to a handler. Each handler creates
 * the matching message object, reads it from the packet's memory stream, then forwards it. The
 * claim handlers close WaitingView first, then either update ActivityMode on code 0 or show the
 * error code. The notice handler keeps a flag so that the type-2 activity notice is stored only
 * once.
 */
using com.game;
using Com.Game.Module.Waiting;
using com.game.module.Activity;
using com.game.module.main;
using com.game.module.test;
using com.game.Public.Message;
using com.game.Utils;
using UnityEngine;
using Proto;
using com.net.interfaces;

namespace Com.Game.Module.Activity
{
    public class ActivityControl : BaseControl<ActivityControl>
    {
        /// <summary>
        /// Each key string equals 29 × 256 plus the suffix of its handler's name, which matches the
        /// module and command numbers ActivityMode passes to send. For example, 7441 = 7424 + 17
        /// goes to Fun_29_17.
        /// </summary>
        protected override void NetListener()
        {
            AppNet.main.addCMD("7424", Fun_29_0);
            AppNet.main.addCMD("7425", Fun_29_1);
            AppNet.main.addCMD("7429", Fun_29_5);
            AppNet.main.addCMD("7430", Fun_29_6);
            AppNet.main.addCMD("7431", Fun_29_7);
            AppNet.main.addCMD("7432", Fun_29_8);
            AppNet.main.addCMD("7444", Fun_29_20);

            AppNet.main.addCMD("7441", Fun_29_17);

            AppNet.main.addCMD("7463", Fun_29_39);
            

            AppNet.main.addCMD("7464", Fun_29_40);
            AppNet.main.addCMD("7465", Fun_29_41);
            AppNet.main.addCMD("7466", Fun_29_42);
            
        }

        /// <summary>
        /// Shows the QQ invite data directly in QQInviteFriendView without storing it in
        /// ActivityMode.
        /// </summary>
        private void Fun_29_39(INetData data)
        {
            GiftQqInviteFriendMsg_29_39 msg = new GiftQqInviteFriendMsg_29_39();
            msg.read(data.GetMemoryStream());
            Singleton<QQInviteFriendView>.Instance.ShowInfo(msg);
        }

        private void Fun_29_17(INetData data)
        {
            GiftWeixinGiftMsg_29_17 msg = new GiftWeixinGiftMsg_29_17();
            msg.read(data.GetMemoryStream());
            Singleton<ActivityMode>.Instance.UpdateWeixin(msg);
        }

        /// <summary>
        /// Reply to ActivityMode.ApplyDayInfo, carrying the current day and the per-day status
        /// list.
        /// </summary>
        private void Fun_29_0(INetData data)
        {
            GiftLoginGiftStatusMsg_29_0 msg = new GiftLoginGiftStatusMsg_29_0();
            msg.read(data.GetMemoryStream());
            Singleton<ActivityMode>.Instance.UpdateDayInfo(msg);

        }
        
        /// <summary>
        /// Reply to ActivityMode.ApplyAward.
        /// </summary>
        private void Fun_29_1(INetData data)
        {
            GiftGetLoginGiftMsg_29_1 msg = new GiftGetLoginGiftMsg_29_1();
            msg.read(data.GetMemoryStream());
            // Closed before checking the code so the waiting overlay goes away on both success and
            // failure.
            Singleton<WaitingView>.Instance.CloseView();
            if (msg.code == 0)
            {
                Singleton<ActivityMode>.Instance.UpdateAward(msg);
            }
            else
            {
                ErrorCodeManager.ShowError(msg.code);
            }
        }

        /// <summary>
        /// Reply to ActivityMode.ApplyOnlineGiftInfo, carrying the countdown and the current gift
        /// type.
        /// </summary>
        private void Fun_29_5(INetData data)
        {
            GiftOnlineGiftMsg_29_5 msg = new GiftOnlineGiftMsg_29_5();
            msg.read(data.GetMemoryStream());
            Singleton<ActivityMode>.Instance.UpdateOnlineGift(msg);

        }

        /// <summary>
        /// Reply to ActivityMode.ApplyGetOnlineGift; on failure ActivityMode is left unchanged.
        /// </summary>
        private void Fun_29_6(INetData data)
        {
            GiftGetOnlineGiftMsg_29_6 msg = new GiftGetOnlineGiftMsg_29_6();
            msg.read(data.GetMemoryStream());
            Singleton<WaitingView>.Instance.CloseView();
            if (msg.code == 0)
            {
                Singleton<ActivityMode>.Instance.UpdateGetOnlineGift(msg);
            }
            else
            {
                ErrorCodeManager.ShowError(msg.code);
            }
                

        }

        /// <summary>
        /// Reply to ActivityMode.ApplyLevelGiftInfo with the list of level gift types already
        /// received.
        /// </summary>
        private void Fun_29_7(INetData data)
        {
            GiftLevelGiftMsg_29_7 msg = new GiftLevelGiftMsg_29_7();
            msg.read(data.GetMemoryStream());
            Singleton<ActivityMode>.Instance.UpdateLevelGiftInfo(msg);
        }

        /// <summary>
        /// Reply to ActivityMode.ApplyGetLevelGift; only code 0 adds the type to LevelGiftList.
        /// </summary>
        private void Fun_29_8(INetData data)
        {
            GiftGetLevelGiftMsg_29_8 msg = new GiftGetLevelGiftMsg_29_8();
            msg.read(data.GetMemoryStream());
            Singleton<WaitingView>.Instance.CloseView();
            if (msg.code == 0)
            {
                Singleton<ActivityMode>.Instance.UpdateGetLevelGift(msg);
            }
            else
            {
                ErrorCodeManager.ShowError(msg.code);
            }

        }

        /// <summary>
        /// Reply to ActivityMode.ApplyZhanliGiftInfo with the fight-point gift list.
        /// </summary>
        private void Fun_29_41(INetData data)
        {
            GiftFightpointGiftMsg_29_41 msg = new GiftFightpointGiftMsg_29_41();
            msg.read(data.GetMemoryStream());
            Singleton<ActivityMode>.Instance.UpdateZhanliGiftInfo(msg);
        }

        /// <summary>
        /// Reply to ActivityMode.ApplyGetZhanliGift, handled like the level gift claim.
        /// </summary>
        private void Fun_29_42(INetData data)
        {
            GiftGetFightpointGiftMsg_29_42 msg = new GiftGetFightpointGiftMsg_29_42();
            msg.read(data.GetMemoryStream());
            Singleton<WaitingView>.Instance.CloseView();
            if (msg.code == 0)
            {
                Singleton<ActivityMode>.Instance.UpdateGetZhanliGift(msg);
            }
            else
            {
                ErrorCodeManager.ShowError(msg.code);
            }

        }

        /// <summary>
        /// Reply to ActivityMode.QueryTestMode; the status is copied straight into isTestMode and
        /// no DataUpdate is raised.
        /// </summary>
        private void Fun_29_20(INetData data)
        {
            GiftIsTestModeMsg_29_20 msg = new GiftIsTestModeMsg_29_20();
            msg.read(data.GetMemoryStream());
            Singleton<ActivityMode>.Instance.isTestMode = msg.status;
        }

        /// <summary>
        /// Becomes true after the first type-2 notice is stored, and nothing here resets it.
        /// </summary>
        private bool isNoticeLoaded;
        private void Fun_29_40(INetData data)
        {
            GiftActivityNoticeMsg_29_40 msg = new GiftActivityNoticeMsg_29_40();
            msg.read(data.GetMemoryStream());
            // Type 1 is the announcement stored as gongGaoMsg; it is replaced on every reply and
            // always raises GONGGAO_INFO.
            if (msg.type == 1)
            {
                Singleton<ActivityMode>.Instance.gongGaoMsg = msg;
                // isGongGao is only ever set true here; an empty announcement list leaves its
                // earlier value.
                if (msg.info.Count >= 1)
                {
                    
                    Singleton<ActivityMode>.Instance.isGongGao = true;
                }
                Singleton<ActivityMode>.Instance.DataUpdate(ActivityMode.GONGGAO_INFO);
            }
            else
            {
                // Only the first type-2 reply is kept, so later ones are dropped and
                // ActivityMode's notice cursor keeps walking the first list. Other type values are
                // ignored.
                if (!isNoticeLoaded && msg.type == 2)
                {
                    Singleton<ActivityMode>.Instance.activityNoticeMsg = msg;
                    if (msg.info.Count >= 1)
                    {
                        Singleton<ActivityMode>.Instance.ShowGongGaoTips = true;
                    }
                    isNoticeLoaded = true;
                }

            }
        }
    }
}
