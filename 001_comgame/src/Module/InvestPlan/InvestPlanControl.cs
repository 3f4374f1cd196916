/*
 * Connects the investment plan, pay activity and gift list features to the network. NetListener
 * registers one handler per command key. Each handler reads its message from the packet's memory
 * stream and then either passes the parsed data to InvestPlanMode.Instance or shows a result. The
 * send methods serialise a request with the Module_29 writer and send it as module 29 with the
 * sub-id that also names the matching Fun_29_N handler. The buy and reward reply handlers close
 * the waiting view that the clicked item opened, and report a nonzero code through
 * ErrorCodeManager.
 */
namespace com.game.module.InvestPlan
{
    using com.net;
    using System.IO;
    using com.net.interfaces;
    using Proto;
    using com.game.module.test;
    using Com.Game.Module.Waiting;
    using com.game.Public.Message;
    using com.game.manager;
    using com.game.vo;
    using com.game.consts;
    using Com.Game.Module.CommonNewItemsAlert;



    class InvestPlanControl : BaseControl<InvestPlanControl>
    {
        public InvestPlanControl()
        {

        }

        /// <summary>
        /// Binds each reply command key to its handler, grouped by feature in the regions below.
        /// </summary>
        protected override void NetListener()
        {
#region 投资计划
            AppNet.main.addCMD("7435", Fun_29_11);
            AppNet.main.addCMD("7436", Fun_29_12);
            AppNet.main.addCMD("7437", Fun_29_13);
#endregion
#region 充值活动
            AppNet.main.addCMD("7438", Fun_29_14);
            AppNet.main.addCMD("7439", Fun_29_15);
            AppNet.main.addCMD("7440", Fun_29_16);
#endregion
#region 豪礼
            AppNet.main.addCMD("7454", Fun_29_30);
            AppNet.main.addCMD("7455", Fun_29_31);
            AppNet.main.addCMD("7456", Fun_29_32);
            AppNet.main.addCMD("7457", Fun_29_33);

#endregion


            AppNet.main.addCMD("7461", Fun_29_37);

        }

        #region 网络数据
        #region 投资计划
        public void Fun_29_11(INetData data)
        {
            // Info replies carry no result code; the parsed info goes straight to the mode.
            GiftInvestmentPlanInfoMsg_29_11 msg = new GiftInvestmentPlanInfoMsg_29_11();
            msg.read(data.GetMemoryStream());

            InvestPlanMode.Instance.UpdateInvestInfo(msg.info);
        }

        public void Fun_29_12(INetData data)
        {
            GiftBuyInvestmentPlanMsg_29_12 msg = new GiftBuyInvestmentPlanMsg_29_12();
            msg.read(data.GetMemoryStream());

            // Closes the waiting view opened on click before the result is shown, on success and
            // failure alike.
            WaitingView.Instance.CloseView();
            // A code of 0 means success; any other value is looked up and shown as an error.
            if (msg.code != 0)
            {
                ErrorCodeManager.ShowError(msg.code);
            }
            else
            {
                MessageManager.Show(LanguageManager.GetWord("InvestPlanControl_100"));
            }
        }

        public void Fun_29_13(INetData data)
        {
            GiftGetInvestmentPlanRewardMsg_29_13 msg = new GiftGetInvestmentPlanRewardMsg_29_13();
            msg.read(data.GetMemoryStream());

            WaitingView.Instance.CloseView();
            if (msg.code != 0)
            {
                ErrorCodeManager.ShowError(msg.code);
            }
            else
            {
                MessageManager.Show(LanguageManager.GetWord("InvestPlanControl_200"));
            }
        }
        #endregion

        #region  充值活动
        public void Fun_29_14(INetData data)
        {
            GiftPayActivityInfoMsg_29_14 msg = new GiftPayActivityInfoMsg_29_14();
            msg.read(data.GetMemoryStream());

            InvestPlanMode.Instance.SetPayActivityInfo(msg.info);
        }

        public void Fun_29_15(INetData data)
        {
            GiftUpdatePayActivityInfoMsg_29_15 msg = new GiftUpdatePayActivityInfoMsg_29_15();
            msg.read(data.GetMemoryStream());

            InvestPlanMode.Instance.UpdatePayActivityInfo(msg.info);
        }

        public void Fun_29_16(INetData data)
        {
            GiftGetPayActivityRewardMsg_29_16 msg = new GiftGetPayActivityRewardMsg_29_16();
            msg.read(data.GetMemoryStream());

            // Success forwards the activity id and reward index to the mode; the waiting view is
            // not touched in this handler.
            if (msg.code == 0)
            {
                
                InvestPlanMode.Instance.GetPayActivityReward(msg.id, msg.index);
            }
            else
            {
                ErrorCodeManager.ShowError(msg.code);
            }
        }

        #endregion

        public void Fun_29_30(INetData data)
        {
            GiftSuperGiftInfoMsg_29_30 msg = new GiftSuperGiftInfoMsg_29_30();
            msg.read(data.GetMemoryStream());

            InvestPlanMode.Instance.UpdateHaoliList(msg.info);
        }
        public void Fun_29_31(INetData data)
        {
            GiftUpdateSuperGiftInfoMsg_29_31 msg = new GiftUpdateSuperGiftInfoMsg_29_31();
            msg.read(data.GetMemoryStream());

            // Pushes the new purchase count and state for one row, identified by activity id and
            // index.
            InvestPlanMode.Instance.UpdateHaoliInfo(msg.id, msg.index, msg.count, msg.state);
        }
        public void Fun_29_32(INetData data)
        {
            GiftGetSuperGiftRewardMsg_29_32 msg = new GiftGetSuperGiftRewardMsg_29_32();
            msg.read(data.GetMemoryStream());

            // Closes the waiting view that HaoliItem opened; on success the activity id and index
            // go to the mode's UpdateHaoliReward.
            WaitingView.Instance.CloseView();
            if (msg.code == 0)
            {
                InvestPlanMode.Instance.UpdateHaoliReward(msg.id, msg.index);
            }
            else
            {
                ErrorCodeManager.ShowError(msg.code);
            }
        }
        public void Fun_29_33(INetData data)
        {
            GiftUpdateSuperGiftLimitMsg_29_33 msg = new GiftUpdateSuperGiftLimitMsg_29_33();
            msg.read(data.GetMemoryStream());

            // Hands the received limit data to the mode as it arrives.
            InvestPlanMode.Instance.UpdateHaoliLimit(msg.data);
        }


        private void Fun_29_37(INetData data)
        {
            GiftFbShareMsg_29_37 msg = new GiftFbShareMsg_29_37();
            msg.read(data.GetMemoryStream());

            // Only success shows anything, a fixed single-item alert with its title; a nonzero
            // code is ignored.
            if (msg.code == 0)
            {
                CommonNewItemsAlertView.Instance.addOneGoods(100001, 20);
                CommonNewItemsAlertView.Instance.setTitle(LanguageManager.GetWord("InvestPlanControl_300"));
                CommonNewItemsAlertView.Instance.addComplete();
            }
        }

        #endregion

        #region 网络发送

        /// <summary>
        /// Each sender writes its arguments into a new stream with the matching Module_29 writer
        /// and sends it as module 29 with the same sub-id.
        /// </summary>
        public void GetFacebookReward(byte type)
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_37(stream, type);
            AppNet.gameNet.send(stream, 29, 37);
        }

        /// <summary>
        /// Requests one pay-activity reward by activity id and reward index.
        /// </summary>
        public void GetActivitiesReward(uint id, byte index)
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_16(stream, id, index);
            AppNet.gameNet.send(stream, 29, 16);
        }

        public void RequestActivitiesInfo()
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_14(stream);
            AppNet.gameNet.send(stream, 29, 14);
        }

        public void RequestInvestPlanInfo()
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_11(stream);
            AppNet.gameNet.send(stream, 29, 11);
        }

        public void BuyInvestPlan(ushort id)
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_12(stream, id);
            AppNet.gameNet.send(stream, 29, 12);
        }

        /// <summary>
        /// Called from InvestPlanItem, which opens a waiting view that Fun_29_13 closes.
        /// </summary>
        public void GetInvestPlanReward(ushort id)
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_13(stream, id);
            AppNet.gameNet.send(stream, 29, 13);
        }

        public void RequestHaoliInfo()
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_30(stream);
            AppNet.gameNet.send(stream, 29, 30);
        }

        /// <summary>
        /// Called from HaoliItem with the activity id and the row's 1-based index; Fun_29_32 closes
        /// the waiting view it opened.
        /// </summary>
        public void GetHaoliReward(uint id, byte index)
        {
            MemoryStream stream = new MemoryStream();
            Module_29.write_29_32(stream, id, index);
            AppNet.gameNet.send(stream, 29, 32);
        }

        #endregion

    }
}
