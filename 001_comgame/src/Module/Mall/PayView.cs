using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using com.game.data;
using com.game.manager;
using com.game.Public.Message;
using com.game.module.login;
using com.game.module.test;
using com.game.vo;
using UnityEngine;
using Com.Game.Module.Manager;
using Assets.Plugins.SDKManager;
using Com.Game.Module.Maininterface;
using Assets.Scripts.com.game.module.VIP;
using Proto;
using AppNet;
using com.game.module.SystemData;
using Com.Game;
using com.game.Public.LocalVar;
using com.game.consts;
using com.game.utils;
using com.game.module.PaySelect;
using com.game.start;
using LitJson;

namespace com.game.module.Mall
{
    class PayView : BaseView<PayView>
    {
        public UIScrollView scrollView;
        public UIGrid grid;
        public GameObject baseGridItem;
        private UILabel lblRechargeTips;
        private UILabel lblExpProgressValue;
        private UISlider vipExpSplider;

        public string PayChannel = string.Empty;
        private Button btnVip;

        private List<GameObject> itemList = new List<GameObject>();

        public override ViewLayer layerType
        {
            get { return ViewLayer.NoneLayer; }
        }

        private Dictionary<uint, object> dic;
        private char[] spl = new char[] { '#' };

        protected override void Init()
        {
            dic = BaseDataMgr.instance.GetDicByType<SysPay>();
            scrollView = NGUITools.FindInChild<UIScrollView>(gameObject, "scrollView");
            grid = NGUITools.FindInChild<UIGrid>(gameObject, "scrollView/grid");
            baseGridItem = NGUITools.FindChild(gameObject, "scrollView/1");

            lblRechargeTips = FindInChild<UILabel>("vip/recharge_tips");
            lblExpProgressValue = FindInChild<UILabel>("vip/exp_progress_bar/progress_value");
            vipExpSplider = FindInChild<UISlider>("vip/exp_progress_bar");
            btnVip = FindInChild<Button>("vip/btn_vip");
            btnVip.onClick = onBtnVipClick;

            grid.onReposition = scrollView.ResetPosition;

            if (GameConfig.FuncMode == FUNCTION_MODE.TW_CHECK)
            {
                FindChild("vip").SetActive(false);
            }
        }

        protected override void HandleAfterOpenView()
        {
            updateView();
        }

        public override void RegisterUpdateHandler()
        {
            Singleton<MallMode>.Instance.dataUpdated += DataUpdated;
            Singleton<VIPModel>.Instance.dataUpdated += DataUpdated;
        }

        public override void CancelUpdateHandler()
        {
            Singleton<MallMode>.Instance.dataUpdated -= DataUpdated;
            Singleton<VIPModel>.Instance.dataUpdated -= DataUpdated;
        }

        protected override void HandleBeforeCloseView()
        {
        }

        public override void DataUpdated(object sender, int code)
        {
            if (sender == Singleton<MallMode>.Instance && code == Singleton<MallMode>.Instance.UPDATE_PAY_INFO)
            {
                updateView();
            }

            if (sender == Singleton<VIPModel>.Instance && code == 1)
            {
                updateVipInfo();
            }
        }

        public void updateView()
        {
            resetGrid();
            updateVipInfo();
        }

        private void updateVipInfo()
        {
            int maxLv = BaseDataMgr.instance.GetDicByType<SysVipInfoVo>().Values.Count - 1;

            uint vipLevel = Singleton<VIPModel>.Instance.vipLevel;
            uint exp = Singleton<VIPModel>.Instance.exp;
            
            btnVip.label.text = vipLevel.ToString();
            if (MeVo.instance.vip == maxLv)
            {
                lblRechargeTips.text = LanguageManager.GetWord("PayView_100");
                vipExpSplider.value = 1;
                lblExpProgressValue.text = null;
            }
            else
            {
                SysVipInfoVo vipInfoVo = BaseDataMgr.instance.GetVIPInfoVo(vipLevel + 1);
                uint remainderMoney = (uint)vipInfoVo.exp - exp;
                float progress = (float)exp / vipInfoVo.exp;

                lblRechargeTips.text = LanguageManager.GetWord("PayView_300") + string.Format("[03cc04]{0}[-]", remainderMoney) + LanguageManager.GetWord("PayView_400") + LanguageManager.GetWord("PayView_500") + (vipLevel + 1);
                vipExpSplider.value = progress;
                lblExpProgressValue.text = string.Format("{0}/{1}", exp, vipInfoVo.exp);
            }
        }

        private void resetGrid()
        {
            List<SysPay> payList = GetPayList();

            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].SetActive(i < payList.Count);
            }

            for (int i = 0; i < payList.Count; i++)
            {
                SysPay info = payList[i];

                GameObject item;
                if (i < itemList.Count)
                {
                    item = itemList[i];
                }
                else
                {
                    item = UnityEngine.Object.Instantiate(baseGridItem) as GameObject;
                    item.SetActive(true);
                    itemList.Add(item);
                }

                item.name = info.pay_mode + "_" + info.money;
                item.transform.parent = grid.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                initGridItem(item, info);
            }
            grid.Reposition();
        }

        private List<SysPay> GetPayList()
        {
            List<SysPay> tempList = new List<SysPay>();
            SysPay mounthCardInfo = null;

            foreach (SysPay info in dic.Values)
            {
                if (info.pay_mode != (int)MallMainView.currSelectPayMode)
                {
                    continue;
                }

                if (info.type == 2)
                {
                    if (GameConfig.FuncMode == FUNCTION_MODE.TW_CHECK)
                    {
                        continue;
                    }

                    if (Singleton<MallMode>.Instance.mouthCardLeftDay > 0)
                    {
                        mounthCardInfo = info;
                        continue;
                    }
                }

                tempList.Add(info);
            }

            if (mounthCardInfo != null)
            {
                tempList.Add(mounthCardInfo);
            }

            return tempList;
        }

        private void initGridItem(GameObject item, SysPay info)
        {
            NGUITools.FindChild(item, "tj").SetActive(info.hot != 0);

            var container = NGUITools.AddMissingComponent<ItemContainer>(NGUITools.FindChild(item, "item")).initContainer();

            var item_icon = NGUITools.FindInChild<UISprite>(container.gameObject, ItemContainer.IC_ICON);
            item_icon.atlas = Singleton<AtlasManager>.Instance.GetAtlas("CommonIcon");
            item_icon.spriteName = info.icon.ToString();
            var frame = NGUITools.FindInChild<UISprite>(container.gameObject, ItemContainer.IC_COLOR_BORDER);
            frame.atlas = Singleton<AtlasManager>.Instance.GetAtlas("common");
            frame.spriteName = "frame_item_O";

            UILabel goodname = NGUITools.FindInChild<UILabel>(item, "name");
            UILabel price = NGUITools.FindInChild<UILabel>(item, "price");
            UILabel desc = NGUITools.FindInChild<UILabel>(item, "desc");

            goodname.text = info.diamond + LanguageManager.GetWord("PayView_600");

            if (GameConst.IsFantiVer())
            {
                price.text = "NT: " + info.money + LanguageManager.GetWord("PayView_700");
            }
            else if (GameConst.IsEnglishVer())
            {
                price.text = "$" + info.money / 100f;
            }
            else if (GameConst.IsThai())
            {
                price.text = info.money + "THB";
            }
            else
            {
                price.text = info.money + LanguageManager.GetWord("PayView_700");
            }


            desc.text = string.Empty;
            desc.color = Color.white;
            if (info.type == 2)
            {
                goodname.text = string.Format(LanguageManager.GetWord("PayView_800"), info.diamond);

                if (GameConst.IsFantiVer())
                {
                    if (MallMainView.currSelectPayMode == MONEY_PAY_MODE.Other)
                    {
                        desc.text = string.Format("[03cc04]{0}[-]", LanguageManager.GetWord("PayView_900"));
                    }
                    else
                    {
                        desc.text = string.Format("[03cc04]{0}[-]", LanguageManager.GetWord("PayView_2300"));
                    }
                }
                else
                {
                    desc.text = string.Format("[03cc04]{0}[-]", LanguageManager.GetWord("PayView_1000"));
                }
            }
            else
            {
                bool isFirstDouble = Singleton<MallMode>.Instance.moneyList != null && Singleton<MallMode>.Instance.moneyList.Contains((uint)info.money);
                if (!isFirstDouble && info.doublebonus > 0)
                {
                    desc.text = "[03cc04]" + LanguageManager.GetWord("PayView_1100") + info.doublebonus + LanguageManager.GetWord("PayView_1200");
                }
                else if (info.bonus > 0)
                {
                    desc.text = LanguageManager.GetWord("PayView_1300") + info.bonus + LanguageManager.GetWord("PayView_1400");
                }
                else
                {
                    desc.text = string.Empty;
                }
            }

            item.GetComponent<Button>().onClick = delegate(GameObject obj)
            {
                onItemClick(info.unikey);
            };
        }

        private void onBtnVipClick(GameObject go)
        {
            Singleton<MallMainView>.Instance.CloseView();
            Singleton<VIPView>.Instance.OpenView();
        }

        private uint idTemp;
        private void onItemClick(uint id)
        {
            SysPay vo = BaseDataMgr.instance.GetDataById<SysPay>(id);
            if (vo.type == 2 && Singleton<MallMode>.Instance.mouthCardLeftDay > 3)
            {
                MessageManager.Show(LanguageManager.GetWord("PayView_1500"));
                return;
            }

            int money = vo.money;
            int diamond = vo.diamond;
            string content = string.Empty;
            if (vo.type == 2)
            {
                content = string.Format(LanguageManager.GetWord("PayView_1601"), money);
            }
            else
            {
                content = string.Format(LanguageManager.GetWord("PayView_1600"), money, diamond);
            }

            idTemp = id;

            confirmCallBack();
        }

        //测试
        public void TestPay()
        {
#if !UNITY_EDITOR
            if (Application.platform == RuntimePlatform.Android)
            {
#endif
            if (AppStart.RunMode == 0)
            {
                MessageManager.ShowError(LanguageManager.GetWord("PayView_1700"));

                return;
            }
            SDKPayData payData = new SDKPayData();
            payData.amount = 0;
            payData.serverId = MeVo.instance.serverId.ToString();
            payData.serverName = Singleton<LoginMode>.Instance.serverName;
            payData.zoneId = MeVo.instance.qqZoneId.ToString();
            payData.roleId = MeVo.instance.Id.ToString();
            payData.extInfo = Singleton<LoginMode>.Instance.PayExtentInfo;
            payData.extInfo2 = MeVo.instance.accountName;
            payData.productNum = "10";
            payData.roleLevel = MeVo.instance.Level.ToString();
            payData.productName = LanguageManager.GetWord("PayView_1800");
            payData.roleName = MeVo.instance.Name;
            if (GameConst.IsEngMob())
            {
                payData.extInfo = "USD";
            }
            payData.sandboxMode = GameConfig.SandboxPayMode;
            Main.MySDKManager.payCallback = PayComplete;

            if (Main.MySDKManager.SDKType == SDKChannelConstants.SDK_JINGLI || Main.MySDKManager.SDKType == SDKChannelConstants.SDK_VIVO)
            {
                Singleton<MallMode>.Instance.ApplyPayOrderInfo(payData);
            }
            else
            {
                Main.MySDKManager.SDKPay(payData);
            }
#if !UNITY_EDITOR
            }
#endif
        }

        private void confirmCallBack()
        {
            SysPay vo = BaseDataMgr.instance.GetDataById<SysPay>(idTemp);
            GoToPay((int)idTemp, vo.money, vo.diamond.ToString(), vo.name);
        }
        
        /***支付回调，固定方法*/
        public void PayComplete(JsonData data)
        {
#if !UNITY_EDITOR
            if (Main.MySDKManager.SDKType == SDKChannelConstants.SDK_GOOGLEPLAY_TW || Main.MySDKManager.SDKType == SDKChannelConstants.SDK_OFFICIAL_TW
            || Main.MySDKManager.SDKType == SDKChannelConstants.SDK_OFFICIAL_IOS_TW || Main.MySDKManager.SDKType == GameConst.SDK_GOOGLEPLAYAD_TW3
            || Main.MySDKManager.SDKType == GameConst.SDK_GOOGLEPLAYAD_TW4
            || Main.MySDKManager.SDKType == SDKChannelConstants.SDK_GOOGLEPLAYAD_TW)
            {
                MemoryStream stream = new MemoryStream();
                Module_45.write_45_7(stream, data["accessToken"].ToString(), data["billNo"].ToString());
                gameNet.send(stream, 45, 7);
                return;
            }
#endif
            string retCode = data["retCode"].ToString();
            string saveNum = data["saveNum"].ToString();
            if (retCode == "0")
            {
                if (Main.MySDKManager.SDKType == SDKChannelConstants.SDK_YINGYONGBAO)
                {
                    string billno = string.Format("pay-{0}-{1:yyyyMMddHHmmss}", MeVo.instance.Id, TimeUtil.GetTime(ServerTime.Instance.Timestamp));
                    string orderList = LocalVarManager.GetString("Tencent_Pay_Order_List", string.Empty);
                    orderList += (orderList == string.Empty ? string.Empty : "#") + billno;
                    LocalVarManager.SetString("Tencent_Pay_Order_List", orderList);

                    string moneyList = LocalVarManager.GetString("Tencent_Pay_Money_List", string.Empty);
                    moneyList += (moneyList == string.Empty ? string.Empty : "#") + saveNum;
                    LocalVarManager.SetString("Tencent_Pay_Money_List", moneyList);

                    CheckTencentConfirmOrder();
                }
                if (Main.MySDKManager.SDKType == GameConst.SDK_OFFICIAL_ENGLISH || 
                    Main.MySDKManager.SDKType == GameConst.SDK_OFFICIAL_ENGLISH2 ||
                    Main.MySDKManager.SDKType == GameConst.SDK_OFFICIAL_ENGLISH3 ||
                    Main.MySDKManager.SDKType == GameConst.SDK_OFFICIAL_ENGLISH4 ||
                    Main.MySDKManager.SDKType == GameConst.SDK_OFFICIAL_ENGLISH5 ||
                    Main.MySDKManager.SDKType == GameConst.SDK_HS_ENG ||
                    Main.MySDKManager.SDKType == GameConst.SDK_HSOBB_ENG || 
                    Main.MySDKManager.SDKType == GameConst.SDK_OFFICIAL_ENGLISH_AD)
                {
                    var channel = data["channel"].ToString();
                    if (channel == "google")
                    {
                        List<string> datas = new List<string>();
                        datas.Add(data["extdata"].ToString());
                        datas.Add(data["productid"].ToString());
                        datas.Add(data["token"].ToString());          //把data数据里的参数传进去
                        datas.Add(data["orderid"].ToString());
                        MemoryStream stream = new MemoryStream();
                        Module_45.write_45_31(stream, datas);
                        gameNet.send(stream, 45, 31);
                    }
                }
            } 
        }

        public void CheckTencentConfirmOrder()
        {
            if (Main.MySDKManager.SDKType != SDKChannelConstants.SDK_YINGYONGBAO)
            {
                return;
            }

            string orderList = LocalVarManager.GetString("Tencent_Pay_Order_List", string.Empty);
            string moneyList = LocalVarManager.GetString("Tencent_Pay_Money_List", string.Empty);
            string[] orders = orderList.Split(spl, StringSplitOptions.RemoveEmptyEntries);
            string[] moneys = moneyList.Split(spl, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < orders.Length; i++)
            {
                MemoryStream stream = new MemoryStream();
                Debug.LogWarning("CheckTencentConfirmOrder:" + orders[i] + "," + moneys[i]);
                Module_45.write_45_30(stream, orders[i], uint.Parse(moneys[i]));

                gameNet.send(stream, 45, 30);
            }
        }

        void SaveLogFile(string msg)
        {
            FileStream fs = null;
            string file = Application.persistentDataPath + "/log.txt";

            Encoding encoding = Encoding.UTF8;

            byte[] byteconent = encoding.GetBytes(msg);

            try
            {
                fs = File.OpenWrite(file);
                fs.Position = fs.Length;        // move to end of file
                fs.Write(byteconent, 0, byteconent.Length);
            }
            catch (Exception ex)
            {
                Console.WriteLine(LanguageManager.GetWord("PayView_2400"), ex.ToString());
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        public void ClearTencentOrder(string orderId)
        {
            string orderList = LocalVarManager.GetString("Tencent_Pay_Order_List", string.Empty);
            string moneyList = LocalVarManager.GetString("Tencent_Pay_Money_List", string.Empty);
            string[] orders = orderList.Split(spl, StringSplitOptions.RemoveEmptyEntries);
            string[] moneys = moneyList.Split(spl, StringSplitOptions.RemoveEmptyEntries);

            List<string> newOrders = new List<string>(orders);
            List<string> newMoneys = new List<string>(moneys);

            for (int i = 0; i < newOrders.Count; i++)
            {
                if (newOrders[i] == orderId)
                {
                    newOrders.RemoveAt(i);
                    newMoneys.RemoveAt(i);
                    break;
                }
            }

            orders = newOrders.ToArray();
            moneys = newMoneys.ToArray();

            string newOrderList = string.Join("#", orders);
            string newMoneyList = string.Join("#", moneys);
            LocalVarManager.SetString("Tencent_Pay_Order_List", newOrderList);
            LocalVarManager.SetString("Tencent_Pay_Money_List", newMoneyList);
        }

        /// <summary>
        /// 获取订单
        /// </summary>
        public void GetOrderList()
        {
#if !UNITY_EDITOR
            if (Main.MySDKManager.SDKType == SDKChannelConstants.SDK_OFFICIAL_TW || Main.MySDKManager.SDKType == SDKChannelConstants.SDK_GOOGLEPLAY_TW
            || Main.MySDKManager.SDKType == SDKChannelConstants.SDK_OFFICIAL_IOS_TW || Main.MySDKManager.SDKType == GameConst.SDK_GOOGLEPLAYAD_TW3
            || Main.MySDKManager.SDKType == GameConst.SDK_GOOGLEPLAYAD_TW4
            || Main.MySDKManager.SDKType == SDKChannelConstants.SDK_GOOGLEPLAYAD_TW)
            {

                PlatformInterface.PayCallback = PayComplete;
                Debug.Log("GetOrderList:" + Convert.ToString(MeVo.instance.Id));
                PlatformInterface.getOrderList(MeVo.instance.serverId.ToString(), Convert.ToString(MeVo.instance.Id));
            }
#endif
            if (AppStart.SDKType == GameConst.SDK_OFFICIAL_ENGLISH || AppStart.SDKType == GameConst.SDK_OFFICIAL_ENGLISH_AD ||
                AppStart.SDKType == GameConst.SDK_OFFICIAL_ENGLISH2 || 
                Main.MySDKManager.SDKType == GameConst.SDK_OFFICIAL_ENGLISH3 ||
                Main.MySDKManager.SDKType == GameConst.SDK_OFFICIAL_ENGLISH4 ||
                Main.MySDKManager.SDKType == GameConst.SDK_OFFICIAL_ENGLISH5)
            {
                EngAndroidSDKManager.GetInstance().payCallback = PayComplete;
                EngAndroidSDKManager.GetInstance().QueryInventory();
            }
        }

        /// <summary>
        /// 去支付
        /// </summary>
        /// <param name="amount">礼包ID</param>
        /// <param name="money">金额</param>
        /// <param name="productNum">代币数量</param>
        /// <param name="productName">商品名</param>
        public void GoToPay(int amount, int money, string productNum, string productName)
        {
            if (AppStart.SDKType == GameConst.SDK_OFFICIAL_ENGLISH 
                || AppStart.SDKType == GameConst.SDK_OFFICIAL_ENGLISH2
                || AppStart.SDKType == GameConst.SDK_OFFICIAL_ENGLISH3
                || AppStart.SDKType == GameConst.SDK_OFFICIAL_ENGLISH4
                || AppStart.SDKType == GameConst.SDK_OFFICIAL_ENGLISH5
                || AppStart.SDKType == GameConst.SDK_HS_ENG
                || AppStart.SDKType == GameConst.SDK_HSOBB_ENG
                || AppStart.SDKType == GameConst.SDK_TCL_ENG
                || AppStart.SDKType == GameConst.SDK_APUS_ENG
                || AppStart.SDKType == GameConst.SDK_OFFICIAL_ENGLISH_AD)
            {
                Singleton<PaySelectView>.Instance.OpenView(() => { GoToPay1(amount, money, productNum, productName); });
            }
            else
            {
                GoToPay1(amount, money, productNum, productName);
            }
        }

        void ReflectSetValue(SDKPayData payData, string fieldname, string fieldvalue)
        {
            var t = payData.GetType();
            var field = t.GetField(fieldname,
                System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Static
                | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic);

            if (field != null)
            {
                field.SetValue(payData, fieldvalue);
            }
        }

        public void GoToPay1(int amount, int money, string productNum, string productName)
        {
            if (AppStart.RunMode == 0)
            {
                MessageManager.ShowError(LanguageManager.GetWord("PayView_1900"));
                return;
            }
#if !UNITY_EDITOR
            if (Application.platform == RuntimePlatform.Android)
            {
#endif
            // 安卓SDK的数据结构，在SDK包里面
            SDKPayData payData = new SDKPayData();
            payData.amount = money;
            payData.serverId = MeVo.instance.serverId.ToString();
            payData.serverName = Singleton<LoginMode>.Instance.serverName;
            payData.productId = Singleton<MallMode>.Instance.GetGoodsCode(money);
            payData.zoneId = MeVo.instance.qqZoneId.ToString();
            payData.roleId = MeVo.instance.Id.ToString();
            payData.roleLevel = MeVo.instance.Level.ToString();
            payData.roleName = MeVo.instance.Name;
            if (Main.MySDKManager.SDKType == GameConst.SDK_91WAN && money == 25)
            {
                productNum = "250";
            }
            payData.productNum = productNum;
            payData.productName = productName;
            // 商户系统里角色的编号
            payData.extInfo = Singleton<LoginMode>.Instance.PayExtentInfo;
            payData.extInfo2 = MeVo.instance.accountName;

            payData.payMode = (int)MallMainView.currSelectPayMode;
            payData.sandboxMode = GameConfig.SandboxPayMode;

            ReflectSetValue(payData, "channel", PayChannel);

            if (GameConst.IsEngMob())
            {
                payData.extInfo = "USD";
            } 
            // 调用支付接口
            Main.MySDKManager.payCallback = PayComplete;

            if (Main.MySDKManager.SDKType == SDKChannelConstants.SDK_JINGLI || Main.MySDKManager.SDKType == SDKChannelConstants.SDK_VIVO)
            {
                Singleton<MallMode>.Instance.ApplyPayOrderInfo(payData);
            }
            else
            {
                Main.MySDKManager.SDKPay(payData);
            }
#if !UNITY_EDITOR
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SDKPayData payData = new SDKPayData();
                payData.amount = money;
                payData.productNum = productNum;
                payData.productName = productName;
                payData.productId = Singleton<MallMode>.Instance.GetGoodsCode(money);
                payData.serverId = MeVo.instance.serverId.ToString();
                payData.serverName = Singleton<LoginMode>.Instance.serverName;
                payData.zoneId = MeVo.instance.qqZoneId.ToString();
                payData.roleId = MeVo.instance.Id.ToString();
                payData.roleLevel = MeVo.instance.Level.ToString();
                payData.roleName = MeVo.instance.Name;
                // 商户系统里角色的编号
                payData.extInfo = Singleton<LoginMode>.Instance.PayExtentInfo;
                payData.extInfo2 = MeVo.instance.accountName;
                payData.payMode = (int)MallMainView.currSelectPayMode;
                payData.sandboxMode = GameConfig.SandboxPayMode;

                if (Main.MySDKManager.SDKType == SDKChannelConstants.SDK_ENGLISH_MOB)
                {
                    payData.extInfo = "USD";
                } 
                // 调用支付接口
                Main.MySDKManager.payCallback = PayComplete;
                Main.MySDKManager.SDKPay(payData);
            }
            else
            {
                MessageManager.ShowError(LanguageManager.GetWord("PayView_2200"));
                return;
            }
#endif
        }
    }
}
