/*
 * Handles the mall's server messages. Pay info goes to MallMode, which notifies its listeners. An
 * order answer with code 0 continues the pay through the SDK. A Tencent confirm with code 0 drops
 * the order from PayView. Any other code on either answer is shown as an error.
 */
using com.game.module.test;
using com.game.Public.Message;
using com.net.interfaces;
using Proto;

namespace com.game.module.Mall
{
    public class MallControl : BaseControl<MallControl>
    {
        protected override void NetListener()
        {
            // These are registered when MallControl.Instance is first created, since the base
            // constructor calls NetListener.
            AppNet.main.addCMD("11521", Fun_45_1);
            AppNet.main.addCMD("11523", Fun_45_3);
            AppNet.main.addCMD("11550", Fun_45_30);
        }

        private void Fun_45_1(INetData data)
        {
            PayInfoMsg_45_1 msg = new PayInfoMsg_45_1();
            msg.read(data.GetMemoryStream());
            MallMode.Instance.UpdatePayInfo(msg);
        }

        private void Fun_45_3(INetData data)
        {
            PayOrderInfoMsg_45_3 msg = new PayOrderInfoMsg_45_3();
            msg.read(data.GetMemoryStream());
            if (msg.code == 0)
            {
                // PayWithOrder uses the pay data saved by ApplyPayOrderInfo, so this answer must
                // follow that request.
                MallMode.Instance.PayWithOrder(msg);
            }
            else
            {
                ErrorCodeManager.ShowError(msg.code);
            }
        }

        /// <summary>The server has the Tencent order: it is no longer kept to be confirmed.</summary>
        private void Fun_45_30(INetData data)
        {
            PayTencentConfirmMsg_45_30 msg = new PayTencentConfirmMsg_45_30();
            msg.read(data.GetMemoryStream());
            if (msg.code == 0)
            {
                PayView.Instance.ClearTencentOrder(msg.billno);
            }
            else
            {
                ErrorCodeManager.ShowError(msg.code);
            }
        }
    }
}
