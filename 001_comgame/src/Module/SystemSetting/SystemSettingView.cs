/*
 * Runs the system settings window: it binds sound, player, chat, voice-channel and quality toggles
 * to the SystemSettingMode singleton and offers account, password and instance-switching controls.
 * Init finds the widgets, wires the handlers and chooses which buttons show for the current
 * platform and SDK channel. HandleAfterOpenView requests the current instance and copies the
 * stored settings into the toggles. Each toggle handler writes its value straight back to the
 * singleton, and HandleBeforeCloseView saves those settings locally. The instance list panel is
 * built lazily on first use, and UpdateMyInstance and UpdateInstanceOk refresh the label or report
 * a completed switch.
 */
using System;
using System.Collections.Generic;
using com.game.module.LoginAward;
using UnityEngine;
using com.game;
using com.game.vo;
using com.game.manager;
using static com.game.Main;
using com.game.consts;
using com.game.Public.Message;
using com.game.module.test;
using Assets.Plugins.SDKManager;

namespace Com.Game.Module.SystemSetting
{
    public class SystemSettingView : BaseView<SystemSettingView>
    {
        private UIToggle togMusic = null;
        private UIToggle togAudio = null;
        private UIToggle togPlayer = null;
        private UIToggle togChat = null;
        private UIToggle togVWorld = null;
        private UIToggle togVGuild = null;
        private UIToggle togVTeam = null;
        private UIToggle togVPrivate = null;
        private UIToggle togQuality0 = null;
        private UIToggle togQuality1 = null;

        private UILabel labAccid = null;
        private UILabel labVersion = null;

        private Button btnChangeAccount = null;

        private Button btnChangeRole = null;

        private Button btnCDKey = null;

        //==============柔光仙境
        private Button btnFenXian = null;
        /// <summary>
        /// fenXianItem is a template row that is cloned once per entry of MyMap_instance under
        /// fenXianParent, whose UIGrid lays the clones out.
        /// </summary>
        private GameObject fenXianView = null;
        private GameObject fenXianItem = null;
        private GameObject fenXianParent = null;
        private UILabel lblFenXian = null;
        private UIGrid fenxiangrid = null;

        private Button btnChangePassword;
        private GameObject passwordObj;
        private UIInput inpOldPsw;
        private UIInput inpNewPsw;
        private UIInput inpNewPsw1;
        private Button btnConfirmChgPsw;

        /// <summary>
        /// Background sprite whose height Init sets from whether the change-account button is
        /// visible.
        /// </summary>
        private UISprite diban;

        public override string url
        {
            get { return "UI/SystemSetting/SystemSettingView.assetbundle"; }
        }

        public override ViewLayer layerType
        {
            get { return ViewLayer.MiddleLayer; }
        }

        public override bool isDestroy
        {
            get { return true; }
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        protected override void Init()
        {
            FindInChild<Button>("window/btn_close").onClick = delegate(GameObject go) { CloseView(); };

            // Only hides the password panel; whatever was typed into the three inputs stays there.
            FindInChild<Button>("password/bg/btn_close").onClick = delegate(GameObject go) { passwordObj.SetActive(false); };

            labAccid = FindInChild<UILabel>("window/txt_userId");
            labVersion = FindInChild<UILabel>("window/txt_version");


            // The password panel starts hidden and is shown only through ChangePasswordOnClick.
            passwordObj = FindChild("password");
            passwordObj.SetActive(false);

            inpOldPsw = FindInChild<UIInput>("password/inp_oldpsw");
            inpNewPsw = FindInChild<UIInput>("password/inp_psw");
            inpNewPsw1 = FindInChild<UIInput>("password/inp_psw_confirm");

            togMusic = FindInChild<UIToggle>("window/chkMusic");
            togAudio = FindInChild<UIToggle>("window/chkAudio");
            togPlayer = FindInChild<UIToggle>("window/chkPlayer");

            togChat = FindInChild<UIToggle>("window/ckbOpenChat");
            togVWorld = FindInChild<UIToggle>("window/ckbWorldVoice");
            togVGuild = FindInChild<UIToggle>("window/ckbGuildVoice");
            togVTeam = FindInChild<UIToggle>("window/ckbTeamVoice");
            togVPrivate = FindInChild<UIToggle>("window/ckbPrivateVoice");


            togQuality0 = FindInChild<UIToggle>("window/ckbQuality_0");
            togQuality1 = FindInChild<UIToggle>("window/ckbQuality_1");

            btnChangeAccount = FindInChild<Button>("window/BtnChangeAccount");
            btnChangeRole = FindInChild<Button>("window/BtnChangeRole");

            btnChangeAccount.onClick = ChangeAccountOnClick;
            btnChangeRole.onClick = ChangeRoleOnClick;

            btnChangePassword = FindInChild<Button>("window/btn_chg_psw");
            btnConfirmChgPsw = FindInChild<Button>("password/btn_change");
            btnChangePassword.onClick = ChangePasswordOnClick;
            btnConfirmChgPsw.onClick = ConfirmChgPswOnClick;

            diban = FindInChild<UISprite>("window/diban");

            // The quality toggles get their starting value further down, before their own handlers
            // are added, so that first assignment cannot reach togQuality0Click or
            // togQuality1Click.
            togMusic.onChange.Add(new EventDelegate(MusicOnClick));
            togAudio.onChange.Add(new EventDelegate(AudioOnClick));
            togPlayer.onChange.Add(new EventDelegate(PlayerOnClick));
            togChat.onChange.Add(new EventDelegate(OpenChatOnClick));
            togVWorld.onChange.Add(new EventDelegate(WorldVoiceOnClick));
            togVGuild.onChange.Add(new EventDelegate(GuildVoiceOnClick));
            togVTeam.onChange.Add(new EventDelegate(TeamVoiceOnClick));
            togVPrivate.onChange.Add(new EventDelegate(PrivateVoiceOnClick));

            //==============柔光仙境
            fenXianView = FindChild("fenxian");
            fenXianView.SetActive(false);
            btnFenXian = FindInChild<Button>("window/fenxianButton");
            btnFenXian.onClick = delegate(GameObject go)
                {
                    // Players below level 40 only get a message; at 40 or above, the list is built
                    // or repositioned and then the panel's visibility flips, so a second click
                    // closes it.
                    if (MeVo.instance.Level >= 40)
                    {
                        updateFenXianView();
                        fenXianView.SetActive(!fenXianView.activeSelf);
                    }
                    else
                    {
                      MessageManager.Show(LanguageManager.GetWord("SystemSettingView_200"), MessageManager.ShowType.NORMAL);
                    }
                };
            lblFenXian = FindInChild<UILabel>("window/fenxianButton/Label");

            lblFenXian.text = LanguageManager.GetWord("SystemSettingView_300");
            // Clicking the mask closes the instance panel without any other effect.
            this.FindInChild<UIWidgetContainer>("mask").onClick = delegate(GameObject go)
                {
                    fenXianView.SetActive(false);
                };
            fenXianItem = FindChild("fenxian/scrollview/grid/item");
            fenXianParent = FindChild("fenxian/scrollview/grid");
            fenxiangrid = fenXianParent.GetComponent<UIGrid>();
            // Resetting the flag makes the first updateFenXianView call clone the item rows.
            IsinitItem = false;

            //游戏画质
            if (Singleton<SystemSettingMode>.Instance.GameQuality == SystemSettingMode.GAME_QUALITY_FILTER)
            {
                togQuality0.value = true;
            }
            else
            {
                togQuality1.value = true;
            }

            togQuality0.onChange.Add(new EventDelegate(togQuality0Click));
            togQuality1.onChange.Add(new EventDelegate(togQuality1Click));
            //游戏画质

            InitLabel();
            // On iPhone the account button shows only for the listed channels; on Android it shows
            // for every channel not excluded below, unless the build is the English mobile or
            // traditional-Chinese version; on any other platform it is hidden.
            if (Application.platform == RuntimePlatform.IPhonePlayer
                && (MySDKManager.SDKType == SDKChannelConstants.SDK_PP
                    || MySDKManager.SDKType == SDKChannelConstants.SDK_KUAIYONG
                || MySDKManager.SDKType == SDKChannelConstants.SDK_IOS_JALREVIK || MySDKManager.SDKType==SDKChannelConstants.SDK_TONGBUTUI
                || MySDKManager.SDKType == SDKChannelConstants.SDK_ITOOLS
                || MySDKManager.SDKType == SDKChannelConstants.SDK_AISI
))
            {
                btnChangeAccount.SetActive(true);
                Debug.Log("User center on.");
            }
            else if (Application.platform == RuntimePlatform.Android
                && MySDKManager.SDKType != SDKChannelConstants.SDK_360
                && MySDKManager.SDKType != SDKChannelConstants.SDK_JALREVIK_TEST
                && MySDKManager.SDKType != SDKChannelConstants.SDK_BAIDU
                && MySDKManager.SDKType != SDKChannelConstants.SDK_DANGLE
                && MySDKManager.SDKType != SDKChannelConstants.SDK_CHACHAANDROID
                && MySDKManager.SDKType != SDKChannelConstants.SDK_HUAWEI
                && MySDKManager.SDKType != SDKChannelConstants.SDK_MUZHIWAN
                && MySDKManager.SDKType != SDKChannelConstants.SDK_OPPO
                && MySDKManager.SDKType != SDKChannelConstants.SDK_PPS
                && MySDKManager.SDKType != SDKChannelConstants.SDK_UCWEB
                && !GameConst.IsEngMob()
                && MySDKManager.SDKType != SDKChannelConstants.SDK_XIAOMI
                && !GameConst.IsFantiVer()
                )
            {
                btnChangeAccount.SetActive(true);

                Debug.Log("User center on.");
            }
            else
            {
                btnChangeAccount.SetActive(false);
                Debug.Log("User center off.");
            }
            // The password button appears only on Android with one of the two official English
            // channels, and even then it is hidden when IsFacebook is true.
            if (Application.platform == RuntimePlatform.Android &&
                (MySDKManager.SDKType == GameConst.SDK_OFFICIAL_ENGLISH||MySDKManager.SDKType==GameConst.SDK_OFFICIAL_ENGLISH_AD)
                )
            {
                btnChangePassword.SetActive(!EngAndroidSDKManager.GetInstance().IsFacebook);
            }
            else
            {
                btnChangePassword.SetActive(false);
            }
            // This must run after the account button's visibility is decided: the background is
            // 564 high when the button shows and 500 when it doesn't.
            if (btnChangeAccount.gameObject.activeSelf)
            {
                diban.height = 564;
            }
            else
            {
                diban.height = 500;
            }


            // A failed local read is swallowed so the window still opens; the toggles set above
            // from GameQuality used the value from before this read, and HandleAfterOpenView
            // copies the settings again.
            try
            {
                Singleton<SystemSettingMode>.Instance.ReadSystemSettingFromLocal();
            }
            catch (Exception)
            {

            }
            // The change-role button is always hidden, whatever the platform checks decided.
            btnChangeRole.SetActive(false);

        }

        private void InitLabel()
        {
            // Each toggle is expected to carry a child object named "label" holding its text.
            togMusic.FindInChild<UILabel>("label").text = LanguageManager.GetWord("SystemSettingView.Music");// "音乐";
            togAudio.FindInChild<UILabel>("label").text = LanguageManager.GetWord("SystemSettingView.Audio");// "音效";
            togPlayer.FindInChild<UILabel>("label").text = LanguageManager.GetWord("SystemSettingView.OtherPlayer");// "隐藏玩家";
            btnChangeAccount.label.text = LanguageManager.GetWord("SystemSettingView.ChangeAccount");//"切换账号";
        }

        protected override void HandleAfterOpenView()
        {
            // Asks the mode for the current instance; UpdateMyInstance reads My_instance to
            // refresh the button label.
            Singleton<SystemSettingMode>.Instance.RequestMy_instance();

            ShowText();
            // The player and chat toggles are inverted: checked means shown, so HidePlayer true
            // leaves togPlayer unchecked. Music and audio are checked whenever their volume is
            // nonzero.
            togPlayer.value = !Singleton<SystemSettingMode>.Instance.HidePlayer;
            togAudio.value = Singleton<SystemSettingMode>.Instance.EffectVolumn != 0;
            togMusic.value = Singleton<SystemSettingMode>.Instance.SceneVolumn != 0;
            togChat.value = !Singleton<SystemSettingMode>.Instance.HideMainViewChat;

            togVWorld.value = Singleton<SystemSettingMode>.Instance.WorldVoice;
            togVGuild.value = Singleton<SystemSettingMode>.Instance.GuildVoice;
            togVTeam.value = Singleton<SystemSettingMode>.Instance.TeamVoice;
            togVPrivate.value = Singleton<SystemSettingMode>.Instance.PrivateVoice;

            //游戏画质
            if (Singleton<SystemSettingMode>.Instance.GameQuality == SystemSettingMode.GAME_QUALITY_FILTER)
            {
                togQuality0.value = true;
            }
            else
            {
                togQuality1.value = true;
            }
        }

        protected override void HandleBeforeCloseView()
        {
            // Settings changed through the toggles are persisted only here, when the view closes.
            Singleton<SystemSettingMode>.Instance.SaveSystemSettingToLocal();
        }

        //切换账号
        private void ChangeAccountOnClick(GameObject go)
        {
            MySDKManager.SDKUserCenter();
        }

        //切换分组
        private void ChangeRoleOnClick(GameObject go)
        {
        }

        private void ChangePasswordOnClick(GameObject go)
        {
            passwordObj.SetActive(true);
        }


        /// <summary>
        /// Checks run in order (old password empty, either new field empty, new fields differ), and
        /// the first failure shows a tip and stops; only when all pass are the old and new
        /// passwords sent to the API. The inputs are not cleared afterwards.
        /// </summary>
        private void ConfirmChgPswOnClick(GameObject go)
        {
            if (string.IsNullOrEmpty(inpOldPsw.value))
            {
                EngAndroidSDKManager.GetInstance().ShowTip("old password is empty");
                return;
            }
            if (string.IsNullOrEmpty(inpNewPsw.value) || string.IsNullOrEmpty(inpNewPsw1.value))
            {
                EngAndroidSDKManager.GetInstance().ShowTip("new password is empty");
                return;
            }
            if (inpNewPsw.value != inpNewPsw1.value)
            {
                EngAndroidSDKManager.GetInstance().ShowTip("two new password is not same");
                return;
            }
            EngAndroidSDKManager.GetInstance().CallChgPswApi(inpOldPsw.value, inpNewPsw.value);
        }

        private void CDKeyOnClick(GameObject go)
        {
            Singleton<CdKeyView>.Instance.OpenView();
        }

        //音乐
        private void MusicOnClick()
        {
            // The level is fixed rather than restored: a volume of 30 switched off becomes 0, and
            // switched back on becomes 50.
            if (togMusic.value)
            {
                Singleton<SystemSettingMode>.Instance.SceneVolumn = 50;
            }
            else
            {
                Singleton<SystemSettingMode>.Instance.SceneVolumn = 0;
            }
        }


        //音效
        private void AudioOnClick()
        {
            if (togAudio.value)
            {
                // As with music, switching effects back on always sets 70, whatever the level was
                // before.
                Singleton<SystemSettingMode>.Instance.EffectVolumn = 70;
            }
            else
            {
                Singleton<SystemSettingMode>.Instance.EffectVolumn = 0;
            }
        }

        //隐藏玩家
        private void PlayerOnClick()
        {
            // A checked player toggle means players are visible, so HidePlayer stores the
            // opposite.
            Singleton<SystemSettingMode>.Instance.HidePlayer = !togPlayer.value;
        }

        //显示/隐藏主界面聊天
        private void OpenChatOnClick()
        {
            Singleton<SystemSettingMode>.Instance.HideMainViewChat = !togChat.value;
        }

        private void WorldVoiceOnClick()
        {
            Singleton<SystemSettingMode>.Instance.WorldVoice = togVWorld.value;
        }

        private void GuildVoiceOnClick()
        {
            Singleton<SystemSettingMode>.Instance.GuildVoice = togVGuild.value;
        }

        private void TeamVoiceOnClick()
        {
            Singleton<SystemSettingMode>.Instance.TeamVoice = togVTeam.value;
        }

        private void PrivateVoiceOnClick()
        {
            Singleton<SystemSettingMode>.Instance.PrivateVoice = togVPrivate.value;
        }

        //游戏画质
        private void togQuality0Click()
        {
            // Only the change to checked is acted on, so when the other quality toggle is chosen
            // and this one unchecks, GameQuality is written once, by the newly checked toggle.
            if (togQuality0.value)
            {
                Singleton<SystemSettingMode>.Instance.GameQuality = SystemSettingMode.GAME_QUALITY_FILTER;
            }
        }

        //游戏画质
        private void togQuality1Click()
        {
            if (togQuality1.value)
            {
                Singleton<SystemSettingMode>.Instance.GameQuality = SystemSettingMode.GAME_QUALITY_GOOD;
            }
        }

        //文本内容
        private void ShowText()
        {
            // The account label is the localised prefix followed by the player's Id; the version
            // label appends the local client version string.
            labAccid.text = LanguageManager.GetWord("SystemSettingView.AccountId") + MeVo.instance.Id;
            labVersion.text = LanguageManager.GetWord("SystemSettingView_100") + ClientUpdate.localVersionStr;
        }
        /// <summary>
        /// Whether the instance rows have already been cloned; once true, later calls only
        /// reposition the grid.
        /// </summary>
        private bool IsinitItem = false;
        //柔光仙境界面
        private void updateFenXianView()
        {
            // The click handlers below capture this list reference, so they index whatever
            // MyMap_instance held when the rows were built.
            var list_instance = Singleton<SystemSettingMode>.Instance.MyMap_instance;
            if (!IsinitItem)
            {
                // Rows are created once; if MyMap_instance grows or shrinks later, the number of
                // rows does not change.
                for (int i = 0; i < list_instance.Count; i++)
                {
                    GameObject go = NGUITools.AddChild(fenXianParent, fenXianItem);
                    // The row name stores its index zero-padded to three digits, so row 7 is named
                    // "007", and int.Parse turns it back into 7 in the click handler.
                    go.name = String.Format("{0:D3}", i);
                    // The label shows the 1-based position: the row at index 0 reads "1" followed
                    // by the localised suffix.
                    NGUITools.FindInChild<UILabel>(go, "label").text = (i + 1) + LanguageManager.GetWord("SystemSettingView_400");
                    go.GetComponent<Button>().onClick = delegate(GameObject aa)
                    {
                        // Clicking the instance the player is already on only shows a message; any
                        // other row requests a switch to that instance id.
                        if (list_instance[int.Parse(go.name)] == Singleton<SystemSettingMode>.Instance.My_instance)
                        {
                            MessageManager.Show(LanguageManager.GetWord("SystemSettingView_500"), MessageManager.ShowType.NORMAL);
                            return;
                        }
                        Singleton<SystemSettingMode>.Instance.RequestMyMap_instance(list_instance[int.Parse(go.name)]);
                    };
                }
                // The template is hidden after cloning so it doesn't appear as an extra row in the
                // grid.
                fenXianItem.SetActive(false);
                IsinitItem = true;
            }
            fenxiangrid.Reposition();
        }

        /// <summary>
        /// Sets the button label to the current instance's 1-based position in MyMap_instance,
        /// found through getListNum.
        /// </summary>
        public void UpdateMyInstance()
        {
            UInt32 myInstance = Singleton<SystemSettingMode>.Instance.My_instance;
            int num = getListNum(myInstance);
            lblFenXian.text = num + LanguageManager.GetWord("SystemSettingView_600");
        }

        /// <summary>
        /// Closes every open view, then reports the 1-based position of the new instance between
        /// two localised phrases.
        /// </summary>
        public void UpdateInstanceOk(UInt32 myInstance)
        {
            ViewManager.CloseAllView(false, null);
            int num = getListNum(myInstance);
            MessageManager.Show(LanguageManager.GetWord("SystemSettingView_700") + num + LanguageManager.GetWord("SystemSettingView_800"), MessageManager.ShowType.NORMAL);
        }

        /// <summary>
        /// Returns the 1-based position of the first matching id, or 1 when there is no match or
        /// the list is empty. With the list [5, 9, 12], id 9 gives 2 and id 7 gives 1.
        /// </summary>
        private int getListNum(UInt32 myInstance)
        {
            List<uint> ListInstance = Singleton<SystemSettingMode>.Instance.MyMap_instance;
            int num = 1;
            for (int i = 0; i < ListInstance.Count; i++)
            {
                if (ListInstance[i] == myInstance)
                {
                    num = i + 1;
                    break;
                }
            }
            return num;
        }
    }
}
