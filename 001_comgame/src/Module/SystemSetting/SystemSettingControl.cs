/*
 * Receives the map line messages. The line list sets both the current line and every line of the
 * map, and redraws the settings view only if it is open. A switch answer with code 0 stores the
 * new line and tells the view. Any other code shows the error and changes nothing.
 */
using com.game.module.test;
using com.game.Public.Message;
using com.net.interfaces;
using Proto;

namespace Com.Game.Module.SystemSetting
{
    public class SystemSettingControl : BaseControl<SystemSettingControl>
    {
        protected override void NetListener()
        {
            AppNet.main.addCMD("1025", Fun_4_1);
            AppNet.main.addCMD("1026", Fun_4_2);
        }

        private void Fun_4_1(INetData data)
        {
            MapMyInstanceMsg_4_1 msg = new MapMyInstanceMsg_4_1();
            msg.read(data.GetMemoryStream());
            SystemSettingMode.Instance.My_instance = msg.myInstance;
            SystemSettingMode.Instance.MyMap_instance = msg.list;
            // The data is stored either way, and the view is drawn only while it is open.
            if (SystemSettingView.Instance.IsOpened)
            {
                SystemSettingView.Instance.UpdateMyInstance();
            }
        }

        private void Fun_4_2(INetData data)
        {
            MapChangeInstanceMsg_4_2 msg = new MapChangeInstanceMsg_4_2();
            msg.read(data.GetMemoryStream());
            if (msg.code != 0)
            {
                ErrorCodeManager.ShowError(msg.code);
                return;
            }
            SystemSettingMode.Instance.My_instance = msg.myInstance;
            SystemSettingView.Instance.UpdateInstanceOk(msg.myInstance);
        }
    }
}
