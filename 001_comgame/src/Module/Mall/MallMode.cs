using System.Collections.Generic;
using System.IO;
using Assets.Plugins.SDKManager;
using com.game.module.test;
using Proto;

namespace com.game.module.Mall
{
    public class MallMode : BaseMode<MallMode>
    {
        public readonly int UPDATE_PAY_INFO = 1;

        public int mouthCardLeftDay;

        /// <summary>The amounts already paid once, which get no first-pay double bonus.</summary>
        public List<uint> moneyList;

        private SDKPayData orderPayData;

        public void UpdatePayInfo(PayInfoMsg_45_1 msg)
        {
            mouthCardLeftDay = msg.mouthCardLeftDay;
            moneyList = msg.moneyList;
            DataUpdate(UPDATE_PAY_INFO);
        }

        /// <summary>The store's product code for an amount.</summary>
        public string GetGoodsCode(int money)
        {
            return "diamond_" + money;
        }

        /// <summary>For the channels that pay against the game server's order: asks for the order, whose answer pays.</summary>
        public void ApplyPayOrderInfo(SDKPayData payData)
        {
            orderPayData = payData;
            MemoryStream stream = new MemoryStream();
            Module_45.write_45_3(stream, payData.amount, payData.productId);
            AppNet.gameNet.send(stream, 45, 3);
        }

        public void PayWithOrder(PayOrderInfoMsg_45_3 msg)
        {
            orderPayData.extInfo = msg.orderId;
            Main.MySDKManager.SDKPay(orderPayData);
        }
    }
}
