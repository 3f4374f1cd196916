/*
 * Keeps the king war data the server sends. KingWarControl registers three handlers when its
 * singleton is created; each handler reads its message from the data stream and stores it in
 * KingWarMode. The result message also opens KingWarAlert, and the stored result can be read back
 * through GetKingWarResultTipsRole. The rank and primary info fields start as empty messages and
 * are replaced whole, so they are not null before any message arrives.
 */
using com.game.module.test;
using com.net.interfaces;
using Proto;

namespace Assets.Scripts.com.game.module.KingWar
{
    /// <summary>The king war as the server told it: the result to show, and the role's ranks.</summary>
    public class KingWarMode : BaseMode<KingWarMode>
    {
        /// <summary>
        /// This is null until the first result message, and each new result replaces it.
        /// </summary>
        private KingwarResultMsg_50_1 result;

        public KingwarFinalsRankMsg_50_2 FinalsRankInfo = new KingwarFinalsRankMsg_50_2();

        public KingwarPrimaryInfoMsg_50_3 MyPrimaryInfo = new KingwarPrimaryInfoMsg_50_3();

        /// <summary>The winner to show with its rank, or null while there is no result.</summary>
        public KingwarResultMsg_50_1 GetKingWarResultTipsRole()
        {
            return result;
        }

        public void UpdateResult(KingwarResultMsg_50_1 msg)
        {
            result = msg;
        }
    }

    public class KingWarControl : BaseControl<KingWarControl>
    {
        protected override void NetListener()
        {
            // These are registered from the BaseControl constructor, so they are in place only
            // once KingWarControl.Instance has been created.
            AppNet.main.addCMD("12801", Fun_50_1);
            AppNet.main.addCMD("12802", Fun_50_2);
            AppNet.main.addCMD("12803", Fun_50_3);
        }

        private void Fun_50_1(INetData data)
        {
            KingwarResultMsg_50_1 msg = new KingwarResultMsg_50_1();
            msg.read(data.GetMemoryStream());
            KingWarMode.Instance.UpdateResult(msg);
            // The result is stored before the alert opens, so it is already in place when the
            // alert shows.
            KingWarAlert.Instance.OpenView();
        }

        private void Fun_50_2(INetData data)
        {
            KingwarFinalsRankMsg_50_2 msg = new KingwarFinalsRankMsg_50_2();
            msg.read(data.GetMemoryStream());
            KingWarMode.Instance.FinalsRankInfo = msg;
        }

        private void Fun_50_3(INetData data)
        {
            KingwarPrimaryInfoMsg_50_3 msg = new KingwarPrimaryInfoMsg_50_3();
            msg.read(data.GetMemoryStream());
            KingWarMode.Instance.MyPrimaryInfo = msg;
        }
    }
}
