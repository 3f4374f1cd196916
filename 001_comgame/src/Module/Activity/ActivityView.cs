/*
 * Runs a full-screen activity panel with tabs for online, level, login and combat-power reward
 * lists, test-server payback, redeem codes, a WeChat gift page and notice tabs built at open time.
 * Init finds the widgets, builds four ActivityRewardView lists stored in viewDic by
 * ActivityConstant type, and routes every tab toggle to CheckBoxStateChange. HandleAfterOpenView
 * asks the ActivityMode singleton for day, level, power and online-gift data, then hides the view
 * behind the waiting view. UpdateHandler, subscribed in RegisterUpdateHandler, turns each
 * ActivityMode update code into item statuses and red-dot sprites (hhhd_*), and reveals the view
 * on ONLINE_GIFT_INFO. Update polls the online-gift countdown every 60 frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.Game.Module.Waiting;
using Com.Game.Module.CommonNewItemsAlert;
using com.game.module.test;
using com.game.module.Activity;
using com.game.module.LoginAward;
using com.game.manager;
using com.game.vo;
using com.game.consts;
using com.game.utils;

namespace Com.Game.Module.Activity
{
    public class ActivityView : BaseView<ActivityView>
    {
        /// <summary>
        /// Stored in defType to pick the tab selected when the view is revealed; the switch in
        /// UpdateHandler acts on LEVEL, LOGIN and ONLINE, and other values leave the tab selection
        /// as it is.
        /// </summary>
        public enum ActivityType{
            LOGIN,
            LEVEL,
            ONLINE,
            TEST_PAYBACK,
			CDKEY,
            GongGao,
			ZhanLi
        }
        private UIToggle tab_zx; //在线礼包
        private UIToggle tab_wx; //微信礼包
        private UIToggle tab_dj; //等级奖励
		private UIToggle tab_zl;//战力奖励
        private UIToggle tab_dl;//登陆有礼
        private UIToggle tab_payback;//测试服返利
		private UIToggle tab_cdkey;//兑换码
        /// <summary>
        /// The toggle whose state has just turned on, taken from UIToggle.current in
        /// CheckBoxStateChange.
        /// </summary>
        private UIToggle curTab;

        private UIScrollView tabScrollView;
        private UIGrid tabGrid;
        private UnityEngine.GameObject paybackObj;
        private UnityEngine.GameObject weixinObj;

        /// <summary>
        /// One drag area over the right-hand background; CheckBoxStateChange points it at the
        /// UIScrollView of whichever reward list is showing.
        /// </summary>
        private UIDragScrollView scrollView;
        private UILabel descLabel;
        private Button btnClose;
		private ActivityType defType;
        public EventDelegate.Callback GuideAwardCallback;
        public Button guideButton;

        /// <summary>
        /// Red-dot sprites, each a child named "hhhd" under its tab, shown when something on that
        /// tab can be claimed or has not been viewed yet.
        /// </summary>
        private UISprite hhhd_zx;
        private UISprite hhhd_dl;
        private UISprite hhhd_wx;
        private UISprite hhhd_dj;
        private UISprite hhhd_payback;
        private UISprite hhhd_zl;
        private UIScrollView paybackScrollView;
        /// <summary>
        /// Notice tabs cloned in showGongGao, one per notice entry; null when there are no notices.
        /// </summary>
        private UIToggle[] tabGongGao;
        private UnityEngine.GameObject gongGaoObj;
        private UnityEngine.GameObject tab_gonggao;
        private UnityEngine.GameObject descObj;
        private UILabel lblGongGao;
        private UILabel lblTitle;
        private UIScrollView activityScrollview;
        private UIPanel scrollPanel;
        /// <summary>
        /// Last online-gift time read from ActivityMode; Update polls only while it is above zero.
        /// </summary>
        private float lastTime;
        private int initNum = 0;
        /// <summary>
        /// Clip offset and world position of the notice scroll panel, captured in showGongGao and
        /// restored whenever a notice tab is selected so each notice opens from that captured
        /// scroll state.
        /// </summary>
        private Vector2 Initpos = Vector2.zero;
        private Vector3 InitScrollPos = Vector3.zero;
        /// <summary>
        /// Reward lists keyed by ActivityConstant type, filled in Init and cleared in Destroy;
        /// every lookup in this class indexes directly, so a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<int, ActivityRewardView> viewDic = new Dictionary<int, ActivityRewardView>();

        /// <summary>
        /// Fixed settings read by BaseView: asset bundle path, middle layer, full-screen, city view
        /// type and isDestroy true.
        /// </summary>
        public override string url
        {
            get
            {
                return "UI/Activity/ActivityView.assetbundle";
            }
        }
        public override ViewLayer layerType
        {
            get
            {
                return ViewLayer.MiddleLayer;
            }
        }

        public override bool IsFullUI
        {
            get
            {
                return true;
            }
        }

        public override ViewType viewType
        {
            get
            {
                return ViewType.CityView;
            }
        }

        public override bool isDestroy
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Drops widget references and empties viewDic, then clears the CdKeyView singleton whose
        /// gameObject Init assigned; a later Init rebuilds all of it.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            btnClose = null;
            scrollView = null;
            descLabel = null;
            tab_zx = null;
            tab_dj = null;
            tab_dl = null;
			tab_cdkey = null;
            tab_payback = null;
			tab_zl = null;
            hhhd_zx = null;
            hhhd_dj = null;
            hhhd_dl = null;
            hhhd_payback = null;
            paybackScrollView = null;
            tabScrollView = null;
            tabGrid = null;
            viewDic.Clear();
            paybackObj = null;
            tabGongGao = null;
            Singleton<CdKeyView>.Instance.Clear();
        }

        protected override void Init()
        {
			// The close button only closes the view; the lookups below depend on these child paths
			// existing in the loaded prefab.
			btnClose = this.FindInChild<Button>("btn_close");
			btnClose.onClick = (GameObject go) => {
				this.CloseView();
			};
            scrollView = this.FindInChild<UIDragScrollView>("bg/jinshukuang/diban");
            descLabel = this.FindInChild<UILabel>("desc/label");
			descObj = this.FindChild ("desc");
            tab_zx = this.FindInChild<UIToggle>("left/grid/904tab_zx");
            tab_dj = this.FindInChild<UIToggle>("left/grid/902tab_dj");
			tab_zl = this.FindInChild<UIToggle>("left/grid/902tab_zl");
            tab_dl = this.FindInChild<UIToggle>("left/grid/901tab_dl");
            tab_wx = this.FindInChild<UIToggle>("left/grid/903tab_wx");
			tab_cdkey = this.FindInChild<UIToggle>("left/grid/906tab_cdkey");
            tab_payback = this.FindInChild<UIToggle>("left/grid/905tab_payback");

			tab_gonggao = this.FindChild ("left/grid/tab000");
			
			// The tab toggles must be found first because each red dot is looked up under its
			// tab's gameObject.
			hhhd_zx = this.FindInChild<UISprite>(tab_zx.gameObject, "hhhd");
            hhhd_wx = this.FindInChild<UISprite>(tab_wx.gameObject, "hhhd");
            hhhd_dj = this.FindInChild<UISprite>(tab_dj.gameObject, "hhhd");
            hhhd_dl = this.FindInChild<UISprite>(tab_dl.gameObject, "hhhd");
            hhhd_payback = this.FindInChild<UISprite>(tab_payback.gameObject, "hhhd");
			hhhd_zl = this.FindInChild<UISprite>(tab_zl.gameObject, "hhhd");
            hhhd_zx.SetActive(false);
            hhhd_dj.SetActive(false);
            hhhd_dl.SetActive(false);
			hhhd_zl.SetActive(false);
            // WeChat and payback dots stay on until their page has been opened once, since
            // CheckBoxStateChange sets isWeiXinSee and isTestModeSee.
            hhhd_wx.SetActive(!Singleton<ActivityMode>.Instance.isWeiXinSee);
            hhhd_payback.SetActive(!Singleton<ActivityMode>.Instance.isTestModeSee);

			tabScrollView = FindInChild<UIScrollView>("left");
			tabGrid = FindInChild<UIGrid>("left/grid");
			// Resetting the tab scroll view on every grid reposition keeps the tab list scrolled
			// to its start whenever tabs are shown, hidden or added.
			tabGrid.onReposition += tabScrollView.ResetPosition;
            // The payback tab appears only in test mode when IsFantiVer is false, and only then is
            // the tab scroll view enabled here; the grid is repositioned afterwards so the layout
            // reflects the change.
            if (Singleton<ActivityMode>.Instance.isTestMode && !GameConst.IsFantiVer())
            {
                this.tab_payback.SetActive(true);
                tabScrollView.enabled = true;
			} else {
				this.tab_payback.SetActive(false);
			}
			tabGrid.Reposition();

            // All seven fixed tabs share one handler, which tells them apart through
            // UIToggle.current.
            tab_zx.onStateChange = tab_wx.onStateChange = tab_dj.onStateChange = tab_dl.onStateChange = tab_payback.onStateChange = tab_cdkey.onStateChange = tab_zl.onStateChange = CheckBoxStateChange;
            // Each reward list is built on its own right_* child; viewDic.Add throws if two lists
            // were given the same type.
            ActivityRewardView zaiXian = new ActivityRewardView();
            zaiXian.type = ActivityConstant.ONLINE_REWARD;
            zaiXian.buildView(FindChild("right_zx"));
            viewDic.Add(zaiXian.type, zaiXian);

            ActivityRewardView dengJi = new ActivityRewardView();
            dengJi.type = ActivityConstant.LEVEL_REWARD;
            dengJi.buildView(FindChild("right_dj"));
            viewDic.Add(dengJi.type, dengJi);

            ActivityRewardView lianXu = new ActivityRewardView();
            lianXu.type = ActivityConstant.LOGIN_REWARD;
            lianXu.buildView(FindChild("right_dl"));
            viewDic.Add(lianXu.type, lianXu);

			ActivityRewardView zhanliView = new ActivityRewardView ();
			zhanliView.type = ActivityConstant.ZHANLI_REWARD;
			zhanliView.buildView (FindChild ("right_zl"));
			viewDic.Add (zhanliView.type, zhanliView);
			
			// The payback page starts hidden.
			paybackObj = this.FindChild("right_payback");
			paybackObj.SetActive(false);
            weixinObj = this.FindChild("right_wx");

            gongGaoObj = this.FindChild("right_gonggao");
            lblGongGao = this.FindInChild<UILabel>("right_gonggao/panel/gonggao");
            lblTitle = this.FindInChild<UILabel>("right_gonggao/desc/label");
            activityScrollview = this.FindInChild<UIScrollView>("right_gonggao/panel");
            scrollPanel = activityScrollview.GetComponent<UIPanel>();
            // The online tab label comes from the server-side OnlineGiftInfo title.
            this.FindInChild<UILabel>(tab_zx.gameObject, "name").text = Singleton<ActivityMode>.Instance.OnlineGiftInfo.title;

            // With no WeixinGift, or when IsFantiVer is true, the WeChat tab and page are hidden;
            // the WeChat branch of CheckBoxStateChange reads WeixinGift fields without a null
            // check, so the tab must stay hidden in that case.
            if (Singleton<ActivityMode>.Instance.WeixinGift == null || GameConst.IsFantiVer())
            {
                this.tab_wx.SetActive(false);
                weixinObj.SetActive(false);
            }
            else
            {
                this.FindInChild<UILabel>(tab_wx.gameObject, "name").text = Singleton<ActivityMode>.Instance.WeixinGift.title;
            }
			// The CdKeyView singleton is given the right_cdkey root and is opened or closed by the
			// tab handler.
			Singleton<CdKeyView>.Instance.gameObject = FindChild("right_cdkey");
        }

        public override void RegisterUpdateHandler()
        {
            // The online tab stays hidden until ONLINE_GIFT_INFO decides whether any online gifts
            // remain.
            tab_zx.SetActive(false);
            Singleton<ActivityMode>.Instance.dataUpdated += UpdateHandler;
        }
        /// <summary>
        /// Must remove the same UpdateHandler delegate added in RegisterUpdateHandler.
        /// </summary>
        public override void CancelUpdateHandler()
        {

            Singleton<ActivityMode>.Instance.dataUpdated -= UpdateHandler;
        }

        public override void Update()
        {
            // The view hides itself while waiting for data; if it is hidden and the waiting view
            // is no longer open, the view closes instead of staying invisible.
            if (this.gameObject != null && !this.gameObject.activeSelf && !Singleton<WaitingView>.Instance.IsOpened) {
                this.CloseView();
                return;
            }

            // Checks once every 60 frames while a countdown is running.
            if (lastTime > 0 && Time.frameCount % 60 == 0)
            {
                // Example: lastTime 120 and OnlineGiftTime 119 differ by 1, so lastTime becomes
                // 119 and the dot turns off; the check relies on ActivityMode lowering
                // OnlineGiftTime.
                if (lastTime - Singleton<ActivityMode>.Instance.OnlineGiftTime >= 1 || Singleton<ActivityMode>.Instance.OnlineGiftTime <= 0)
                {
                    lastTime = Singleton<ActivityMode>.Instance.OnlineGiftTime;
                    hhhd_zx.SetActive(false);
                }

                // When the countdown reaches zero, fresh online-gift data is requested and the dot
                // turns on; lastTime is then 0, so polling stops until ONLINE_GIFT_INFO or
                // ONLINE_GIFT_AWAR sets it again.
                if (lastTime <= 0)
                {
                    Singleton<ActivityMode>.Instance.ApplyOnlineGiftInfo();
                    hhhd_zx.SetActive(true);
                }

            }
        }

        /// <summary>
        /// Applies one ActivityMode update, chosen by code, to the matching reward list and red
        /// dot.
        /// </summary>
        private void UpdateHandler(object sender, int code)
        {

            switch (code)
            {
                // Status holds 1-based day numbers already claimed, each marked at index item-1;
                // then every day up to Day that is still cantGet becomes claimable. Example: Day 3
                // and Status {1} give index 0 hadGet, indices 1 and 2 Get, and the dot on.
                // statusList needs at least Day entries.
                case ActivityMode.UPDATE_AWARD_INFO:
                    ActivityRewardView dengLuView = viewDic[ActivityConstant.LOGIN_REWARD];
                    foreach (byte item in Singleton<ActivityMode>.Instance.Status)
                    {
                        dengLuView.setItemStatus(item - 1, StatusReward.hadGet);
                    }
                    hhhd_dl.SetActive(false);
                    for (int i = 0; i < Singleton<ActivityMode>.Instance.Day; i++)
                    {
                        if (dengLuView.statusList[i] == StatusReward.cantGet)
                        {
                            dengLuView.setItemStatus(i, StatusReward.Get);
                            hhhd_dl.SetActive(true);
                        }
                    }

                    // A pending guide callback gets the first visible, enabled claim button whose
                    // label matches word ActivityView_200, runs once and is cleared; if none
                    // matches, guideButton keeps its earlier value.
                    if (GuideAwardCallback != null)
                    {
                        foreach (ActivityItem item in dengLuView.itemDic.Values)
                        {
                            UIButton button = item.btn_get;
                            if (button.gameObject.activeSelf && button.isEnabled && button.label.text == LanguageManager.GetWord("ActivityView_200"))
                            {
                                guideButton = button;
                                break;
                            }
                        }
                        GuideAwardCallback();
                        GuideAwardCallback = null;
                    }

                    dengLuView.InitItemList();

                    break;
                // The claim is taken to be today's reward, index Day-1, cast to byte because
                // itemDic is keyed by byte; LoginTips is then rebuilt from any Get status left.
                case ActivityMode.UPDATE_GET_AWARD:
                    dengLuView = viewDic[ActivityConstant.LOGIN_REWARD];
                    byte index = (byte)(Singleton<ActivityMode>.Instance.Day - 1);
                    dengLuView.setItemStatus(index, StatusReward.hadGet);
                    Singleton<ActivityMode>.Instance.LoginTips = false;
                    for (int i = 0; i < dengLuView.statusList.Count; i++)
                    {
                        if (dengLuView.statusList[i] == StatusReward.Get)
                        {
                            Singleton<ActivityMode>.Instance.LoginTips = true;
                            break;
                        }
                    }
                    ActivityItem gotItem = dengLuView.itemDic[index];
                    Singleton<CommonNewItemsAlertView>.Instance.setGoodsList(gotItem.itemContainerList);
                    Singleton<CommonNewItemsAlertView>.Instance.addComplete();
                    Singleton<CommonNewItemsAlertView>.Instance.setTitle(LanguageManager.GetWord("ActivityView_100"));
                    hhhd_dl.SetActive(Singleton<ActivityMode>.Instance.LoginTips);
                    dengLuView.itemCreater.Reposition();
                    break;
                // OnlineGiftType counts online gifts already claimed; the tab and list stay
                // visible while it is below giftList.Count. Example: 6 gifts and OnlineGiftType 6
                // hide both.
                case ActivityMode.ONLINE_GIFT_INFO:
                    ActivityRewardView zaiXianView = viewDic[ActivityConstant.ONLINE_REWARD];
                    tab_zx.SetActive(Singleton<ActivityMode>.Instance.OnlineGiftType < zaiXianView.giftList.Count);
                    zaiXianView.view.SetActive(Singleton<ActivityMode>.Instance.OnlineGiftType < zaiXianView.giftList.Count);
                    tabGrid.Reposition();
                    // The first arrival after opening reveals the view and selects the defType
                    // tab; the view is activated before the waiting view closes, so Update does
                    // not close it.
                    if (!this.gameObject.activeInHierarchy)
                    {
                        this.gameObject.SetActive(true);
						switch (defType){
						case ActivityType.LEVEL:
							tab_dj.value = true;
							break;
						case ActivityType.LOGIN:
							tab_dl.value = true;
							break;
						case ActivityType.ONLINE:					
							tab_zx.value = true;
							break;
						}
					}
                    Singleton<WaitingView>.Instance.CloseView();
                    // Restarts the countdown polling in Update.
                    lastTime = Singleton<ActivityMode>.Instance.OnlineGiftTime;
                    if (Singleton<ActivityMode>.Instance.OnlineGiftTime <= 0)
                    {
                        hhhd_zx.SetActive(true);
                    }

                    for (int i = 0; i < Singleton<ActivityMode>.Instance.OnlineGiftType; i++)
                    {
                        zaiXianView.setItemStatus(i, StatusReward.hadGet);
                    }
                    // Only an exact zero makes the next gift, at index OnlineGiftType, claimable,
                    // and the right side switches from the notice page to the description.
                    if (Singleton<ActivityMode>.Instance.OnlineGiftTime == 0 && Singleton<ActivityMode>.Instance.OnlineGiftType < zaiXianView.giftList.Count)
                    {
                        gongGaoObj.SetActive(false);
                        descObj.SetActive(true);
                        zaiXianView.setItemStatus(Singleton<ActivityMode>.Instance.OnlineGiftType, StatusReward.Get);
                    }
                    zaiXianView.InitItemList();
                    break;
                // OnlineGiftType has already advanced past the claimed gift, so the claimed index
                // is OnlineGiftType-1.
                case ActivityMode.ONLINE_GIFT_AWAR:
                    zaiXianView = viewDic[ActivityConstant.ONLINE_REWARD];
                    zaiXianView.setItemStatus(Singleton<ActivityMode>.Instance.OnlineGiftType - 1, StatusReward.hadGet);
                    if (Singleton<ActivityMode>.Instance.OnlineGiftType < zaiXianView.giftList.Count)
                    {
                        // The next wait is the gap between consecutive gift type values times 60.
                        // Example: types 5 and 15 at indices 1 and 2, with OnlineGiftType 2, give
                        // (15-5)*60 = 600.
                        Singleton<ActivityMode>.Instance.OnlineGiftTime = (zaiXianView.giftList[Singleton<ActivityMode>.Instance.OnlineGiftType].type - zaiXianView.giftList[Singleton<ActivityMode>.Instance.OnlineGiftType - 1].type) * 60;
                        lastTime = Singleton<ActivityMode>.Instance.OnlineGiftTime;
                        gotItem = zaiXianView.itemDic[(byte)(Singleton<ActivityMode>.Instance.OnlineGiftType - 1)];
                        Singleton<CommonNewItemsAlertView>.Instance.setGoodsList(gotItem.itemContainerList);
                        Singleton<CommonNewItemsAlertView>.Instance.addComplete();
                        Singleton<CommonNewItemsAlertView>.Instance.setTitle(LanguageManager.GetWord("ActivityView_300"));
                    }
                    else
                    {

                    }
                    hhhd_zx.SetActive(false);
                    zaiXianView.itemCreater.Reposition();
                    break;
                case ActivityMode.LEVEL_GIFT_INFO:
                    // Every gift whose type threshold is at most the player's Level becomes
                    // claimable and is counted; entries in LevelGiftList are 1-based claimed
                    // indices, zeros skipped, and override that with hadGet.
                    ActivityRewardView dengJiView = viewDic[ActivityConstant.LEVEL_REWARD];
                    int canRewardNum = 0;
                    for (int i = 0; i < dengJiView.giftList.Count; i++)
                    {
                        if (dengJiView.giftList[i].type <= MeVo.instance.Level)
                        {
                            dengJiView.setItemStatus(i, StatusReward.Get);
                            canRewardNum++;
                        }
                    }
                    foreach (byte item in Singleton<ActivityMode>.Instance.LevelGiftList)
                    {
                        if (item > 0)
                        {
                            dengJiView.setItemStatus(item - 1, StatusReward.hadGet);
                        }
                    }

                    // The dot shows when more gifts are reachable than LevelGiftList holds
                    // entries. Example: 3 reachable and list {1,2} give 3 > 2, so the dot is on.
                    // Count includes any zero entries.
                    Singleton<ActivityMode>.Instance.LevelTips = canRewardNum > Singleton<ActivityMode>.Instance.LevelGiftList.Count;
                    hhhd_dj.SetActive(Singleton<ActivityMode>.Instance.LevelTips);
                    dengJiView.InitItemList();
                    break;
                //领取等级礼包返回，更新UI，准备数据
                case ActivityMode.LEVEL_GIFT_AWAR:
                    dengJiView = viewDic[ActivityConstant.LEVEL_REWARD];
                    // LevelGiftType is the 1-based number of the gift just claimed; the dot is
                    // then rebuilt from any Get status left.
                    dengJiView.setItemStatus(Singleton<ActivityMode>.Instance.LevelGiftType - 1, StatusReward.hadGet); //设置已领取状态
                    Singleton<ActivityMode>.Instance.LevelTips = false;
                    foreach (StatusReward item in dengJiView.statusList)
                    {
                        if (item == StatusReward.Get)
                        {
                            Singleton<ActivityMode>.Instance.LevelTips = true;
                            break;
                        }
                    }
                    hhhd_dj.SetActive(Singleton<ActivityMode>.Instance.LevelTips);
                    Singleton<CommonNewItemsAlertView>.Instance.setTitle(LanguageManager.GetWord("ActivityView_400"));
                    gotItem = dengJiView.itemDic[(byte)(Singleton<ActivityMode>.Instance.LevelGiftType - 1)];
                    Singleton<CommonNewItemsAlertView>.Instance.setGoodsList(gotItem.itemContainerList);
                    Singleton<CommonNewItemsAlertView>.Instance.addComplete();
                    dengJiView.itemCreater.Reposition();
                    break;
                //显示战力奖励
                case ActivityMode.ZHANLI_GIFT_INFO:
                    // Same steps as the level list, with gift thresholds compared to FightPoint
                    // and claimed entries read from ZhanliGiftList.
                    ActivityRewardView zhanliView = viewDic[ActivityConstant.ZHANLI_REWARD];
                    canRewardNum = 0;
                    for (int i = 0; i < zhanliView.giftList.Count; i++)
                    {
						if (zhanliView.giftList[i].type <= MeVo.instance.FightPoint)
                        {
							zhanliView.setItemStatus(i, StatusReward.Get);
                            canRewardNum++;
                        }
                    }
                    foreach (byte item in Singleton<ActivityMode>.Instance.ZhanliGiftList)
                    {
                        if (item > 0)
                        {
							zhanliView.setItemStatus(item - 1, StatusReward.hadGet);
                        }
                    }

                    Singleton<ActivityMode>.Instance.ZhanliTips = canRewardNum > Singleton<ActivityMode>.Instance.ZhanliGiftList.Count;
                    hhhd_zl.SetActive(Singleton<ActivityMode>.Instance.ZhanliTips);
					zhanliView.InitItemList();
                    break;
                //领取战力礼包返回，更新UI，准备数据
                case ActivityMode.ZHANLI_GIFT_AWAR:
					zhanliView = viewDic[ActivityConstant.ZHANLI_REWARD];
					// ZhanliGiftType is cast to int before subtracting, and to byte for the
					// itemDic key below.
					zhanliView.setItemStatus((int)Singleton<ActivityMode>.Instance.ZhanliGiftType - 1, StatusReward.hadGet); //设置已领取状态
                    Singleton<ActivityMode>.Instance.ZhanliTips = false;
					foreach (StatusReward item in zhanliView.statusList)
                    {
                        if (item == StatusReward.Get)
                        {
                            Singleton<ActivityMode>.Instance.ZhanliTips = true;
                            break;
                        }
                    }
                    hhhd_zl.SetActive(Singleton<ActivityMode>.Instance.ZhanliTips);
                    Singleton<CommonNewItemsAlertView>.Instance.setTitle(LanguageManager.GetWord("ActivityView_1000"));
					gotItem = zhanliView.itemDic[(byte)(Singleton<ActivityMode>.Instance.ZhanliGiftType - 1)];
                    Singleton<CommonNewItemsAlertView>.Instance.setGoodsList(gotItem.itemContainerList);
                    Singleton<CommonNewItemsAlertView>.Instance.addComplete();
                    zhanliView.itemCreater.Reposition();
                    break;
                // Nothing to do here; notice tabs are built from ActivityMode data in showGongGao
                // when the view opens.
                case ActivityMode.GONGGAO_INFO:
                    break;
            }


        }

        /// <summary>
        /// True once OnlineGiftType reaches the fixed count 6, whatever giftList.Count is.
        /// </summary>
        public bool CheckAllGet()
        {
            return Singleton<ActivityMode>.Instance.OnlineGiftType >= 6;
        }

        /// <summary>
        /// Sends four data requests and builds notice tabs, which may set defType to GongGao; the
        /// view then hides until ONLINE_GIFT_INFO reveals it, with the waiting view covering the
        /// gap.
        /// </summary>
        protected override void HandleAfterOpenView()
        {
            Singleton<ActivityMode>.Instance.ApplyDayInfo();
            Singleton<ActivityMode>.Instance.ApplyLevelGiftInfo();
			Singleton<ActivityMode>.Instance.ApplyZhanliGiftInfo();
            Singleton<ActivityMode>.Instance.ApplyOnlineGiftInfo();
            showGongGao();
            gameObject.SetActive(false);
            Singleton<WaitingView>.Instance.OpenView();
        }

        protected override void HandleBeforeCloseView()
        {
            // Closes the redeem-code panel along with this view.
            Singleton<CdKeyView>.Instance.CloseView();
        }

        /// <summary>
        /// Acts only when a tab turns on. Font size and pivot are reset each time because the
        /// WeChat branch changes them.
        /// </summary>
        private void CheckBoxStateChange(bool state)
        {
            if (state)
            {
                descLabel.fontSize = 18;
                descLabel.pivot = UIWidget.Pivot.Left;
                curTab = UIToggle.current;
                if (curTab == tab_zx)
                {
                    gongGaoObj.SetActive(false);
                    descObj.SetActive(true);
                    descLabel.text = LanguageManager.GetWord("ActivityView_500");
                    Singleton<CdKeyView>.Instance.CloseView();
                    ActivityRewardView view = viewDic[ActivityConstant.ONLINE_REWARD];
                    // Points the shared drag area at this list so dragging the background scrolls
                    // it, then scrolls to the first claimable item.
                    scrollView.scrollView = view.view.GetComponent<UIScrollView>();
                    MoveToNextCanGet(view);
                }
                else if (curTab == tab_dj)
                {
                    gongGaoObj.SetActive(false);
                    descObj.SetActive(true);
                    descLabel.text = LanguageManager.GetWord("ActivityView_600");
                    Singleton<CdKeyView>.Instance.CloseView();
                    ActivityRewardView view = viewDic[ActivityConstant.LEVEL_REWARD];
                    scrollView.scrollView = view.view.GetComponent<UIScrollView>();
                    MoveToNextCanGet(view);
                }
                else if (curTab == tab_dl)
                {
                    gongGaoObj.SetActive(false);
                    descObj.SetActive(true);
                    descLabel.text = LanguageManager.GetWord("ActivityView_700");
                    Singleton<CdKeyView>.Instance.CloseView();
                    ActivityRewardView view = viewDic[ActivityConstant.LOGIN_REWARD];
                    scrollView.scrollView = view.view.GetComponent<UIScrollView>();
                    MoveToNextCanGet(view);
                }
				else if (curTab == tab_zl)
				{
					gongGaoObj.SetActive(false);
					descObj.SetActive(true);
					descLabel.text = LanguageManager.GetWord("ActivityView_1100");
					Singleton<CdKeyView>.Instance.CloseView();
					ActivityRewardView view = viewDic[ActivityConstant.ZHANLI_REWARD];
					scrollView.scrollView = view.view.GetComponent<UIScrollView>();
					MoveToNextCanGet(view);
				}
                else if (curTab == tab_payback)
                {
                    gongGaoObj.SetActive(false);
                    descObj.SetActive(true);
                    // The payback scroll view is looked up on selection, and the seen flag keeps
                    // the payback dot off on later opens.
                    paybackScrollView = this.FindInChild<UIScrollView>("right_payback/panel");
                    descLabel.text = LanguageManager.GetWord("ActivityView_800");
                    hhhd_payback.SetActive(false);
                    Singleton<CdKeyView>.Instance.CloseView();
                    Singleton<ActivityMode>.Instance.isTestModeSee = true;
                }
				else if(curTab == tab_cdkey)
				{
					gongGaoObj.SetActive(false);
					descObj.SetActive(true);
					descLabel.text = LanguageManager.GetWord("ActivityView_900");
					// Unlike the other branches, this one opens the CdKeyView panel instead of
					// closing it.
					Singleton<CdKeyView>.Instance.OpenView();
				}
				else if (curTab == tab_wx)
				{
                    gongGaoObj.SetActive(false);
                    descObj.SetActive(true);
                    descLabel.fontSize = 22;
					descLabel.pivot = UIWidget.Pivot.Center;
					descLabel.text = Singleton<ActivityMode>.Instance.WeixinGift.top;
					// The date range is shown as start~end; at most three gift goods fill the
					// children items/0 to items/2, and AddMissingComponent reuses an existing
					// ItemContainer.
					NGUITools.FindInChild<UILabel>(weixinObj, "time").text = TimeUtil.GetTimeYyyymmdd2(Singleton<ActivityMode>.Instance.WeixinGift.startTime) + "~" + TimeUtil.GetTimeYyyymmdd2(Singleton<ActivityMode>.Instance.WeixinGift.endTime);
					NGUITools.FindInChild<UILabel>(weixinObj, "rule").text = Singleton<ActivityMode>.Instance.WeixinGift.rule;
					NGUITools.FindInChild<UILabel>(weixinObj, "way").text = Singleton<ActivityMode>.Instance.WeixinGift.way;
                    for (int i = 0; i < 3 && i < Singleton<ActivityMode>.Instance.WeixinGift.goods.Count; i++)
                    {
                        ItemContainer container = NGUITools.AddMissingComponent<ItemContainer>(NGUITools.FindChild(weixinObj, "items/" + i)).initContainer();
                        container.setGoods(Singleton<ActivityMode>.Instance.WeixinGift.goods[i].key, 0, true);
                        container.setItemCount(Singleton<ActivityMode>.Instance.WeixinGift.goods[i].val, true, false);
                        container.updateGoodsSprite();
                    }
					hhhd_wx.SetActive(false);
                    Singleton<ActivityMode>.Instance.isWeiXinSee = true;
				}
                else if (tabGongGao != null)
                {
                    for (int i = 0; i < tabGongGao.Length; i++)
                    {
                        if (curTab == tabGongGao[i])
                        {
                            scrollPanel.clipOffset = Initpos;
                            activityScrollview.transform.position = InitScrollPos;
                            Singleton<CdKeyView>.Instance.CloseView();
                            descObj.SetActive(false);
                            gongGaoObj.SetActive(true);
                            var info = Singleton<ActivityMode>.Instance.GetGongGaoInfo(ushort.Parse(curTab.name));
                            lblTitle.text = info.title;
                            lblGongGao.text = info.content;
                            break;
                        }
                    }
                }

            }
        }

		/// <summary>
		/// Without a tab argument, the login tab is the default.
		/// </summary>
		public override void OpenView ()
		{
			base.OpenView ();
			defType = ActivityType.LOGIN;
		}
		public void OpenView (ActivityType type)
		{
			base.OpenView ();
			defType = type;
		}

        /// <summary>
        /// Scrolls a reward list to its first item with Get status, as reached through
        /// itemDic.Values; with none, the panel is left as it is.
        /// </summary>
        private void MoveToNextCanGet(ActivityRewardView view)
        {
            UIPanel panel = view.view.GetComponent<UIPanel>();
            foreach (var item in view.itemDic.Values)
            {
                if (item.status == StatusReward.Get)
                {
                    int itemHeigth = 130;
                    // Panel position plus clip offset is saved so the visible area can be held in
                    // place after the panel moves.
                    Vector3 lastPos = panel.transform.localPosition + new Vector3(panel.clipOffset.x, panel.clipOffset.y);
                    Vector3[] curconers = panel.worldCorners;
                    // worldCorners[1] is the panel's top-left corner; only the vertical gap is
                    // kept, so the item lines up with the panel's top edge.
                    Vector3 delt = item.transform.position - curconers[1];
                    delt.x = 0;
                    delt.z = 0;
                    panel.transform.position -= delt;
                    delt = panel.transform.localPosition;
                    // The panel is then lowered by half of the fixed 130-unit item height.
                    delt.y -= itemHeigth * 0.5f;
                    panel.transform.localPosition = delt;
                    // Setting clipOffset to the saved sum minus the new position shifts the clip
                    // window opposite to the move. Example: saved y 0 and new y 200 give
                    // clipOffset.y -200, so the visible area stays put while the content scrolls.
                    panel.clipOffset = lastPos - panel.transform.localPosition;
                    break;
                }
            }
        }

        /// <summary>
        /// With notices present, clones the template tab000 once per notice into the tab grid;
        /// otherwise hides the template and the notice page.
        /// </summary>
        private void showGongGao()
        {
            if (Singleton<ActivityMode>.Instance.isGongGao)
            {
                var noticeMsg = Singleton<ActivityMode>.Instance.gongGaoMsg;
                tabGongGao = new UIToggle[noticeMsg.info.Count];
                GameObject tabObj;
                UIToggle toggleComponent;
                for (int i = 0; i < noticeMsg.info.Count; i++)
                {
                    tabObj = (GameObject)UnityEngine.Object.Instantiate(tab_gonggao);
                    // Instantiate keeps the template's world transform, so local position and
                    // scale are reset after reparenting into the grid.
                    tabObj.transform.parent = tabGrid.transform;
                    tabObj.transform.localPosition = Vector3.zero;
                    tabObj.transform.localScale = Vector3.one;
                    toggleComponent = tabObj.GetComponent<UIToggle>();
                    if (toggleComponent != null)
                    {
                        toggleComponent.SetActive(true);
                        // The toggle is named by the notice order so CheckBoxStateChange can fetch
                        // its content with GetGongGaoInfo.
                        toggleComponent.name = noticeMsg.info[i].order.ToString();
                        toggleComponent.onStateChange = CheckBoxStateChange;
                        tabGongGao[i] = toggleComponent;
                        NGUITools.FindInChild<UILabel>(toggleComponent.gameObject, "name").text = noticeMsg.info[i].tag;
                    }
                }
                // Selecting the first notice makes it the open page, and defType records GongGao;
                // the scroll state captured next is what notice tabs restore.
                tabGongGao[0].value = true;
				defType = ActivityType.GongGao;
                Initpos = scrollPanel.clipOffset;
                InitScrollPos = activityScrollview.gameObject.transform.position;
            }
            else
            {
                tab_gonggao.SetActive(false);
                gongGaoObj.SetActive(false);
            }
            // Lays out the grid after tabs were added or the template hidden.
            tabGrid.Reposition();
        }
        /// <summary>
        /// Closes the view; it takes a GameObject like the close button's onClick handler.
        /// </summary>
        private void pc(GameObject obj)
        {
            this.CloseView();
        }
    }
}
