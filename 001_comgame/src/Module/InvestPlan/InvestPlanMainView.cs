/*
 * Hosts the investment plan screen as a tab bar over three sub-views: the investment plan, pay
 * activities and gift lists. Init binds each sub-view's singleton to a child object. On every
 * open, HandleAfterOpenView requests plan info, clones one toggle per pay activity and per gift
 * activity from a hidden template, and selects a starting tab from the openType passed to
 * OpenView(OpenType). Toggle names hold the activity id, which onToggleChange and the tip
 * refreshers parse back to open the right sub-view or show its red dot. Closing the screen closes
 * all three sub-views.
 */
namespace com.game.module.InvestPlan
{
    using com.game.module.test;
    using System.Collections.Generic;
    using com.game.manager;
    using com.game.vo;
    using com.game.consts;

    public class InvestPlanMainView : BaseView<InvestPlanMainView>
    {
        private Button btn_close;//关闭按钮
        public UIToggle btn_invest;
        private UISprite invest_hhhd;
        public UIToggle btn_activitieMode;

        private UIGrid grid;
        /// <summary>
        /// Cloned activity toggles; membership in this list or labHaoliToggle tells onToggleChange
        /// which sub-view a toggle opens.
        /// </summary>
        private List<UnityEngine.GameObject> labAcivitieToggle;
        private List<UnityEngine.GameObject> labHaoliToggle;

        private UILabel labTitle;

        private OpenType openType;
        /// <summary>
        /// Set once the first cloned toggle is selected, so later clones are not also turned on.
        /// </summary>
        private bool setToggle;

        public override string url
        {
            get
            {
                return "UI/InvestPlan/InvestPlanView.assetbundle";
            }
        }

        public override ViewLayer layerType
        {
            get { return ViewLayer.MiddleLayer; }
        }
        public override bool isDestroy
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Clears all three sub-views together with this screen.
        /// </summary>
        public override void Destroy()
        {
            InvestPlanView.Instance.Clear();
            ActivitiesView.Instance.Clear();
            HaoliView.Instance.Clear();
        }

        #region 初始化各命令集合
        protected override void Init()
        {
            labAcivitieToggle = new List<UnityEngine.GameObject>();
            labHaoliToggle = new List<UnityEngine.GameObject>();
            btn_close = NGUITools.FindInChild<Button>(gameObject, "btn_close");
            grid = NGUITools.FindInChild<UIGrid>(gameObject, "function/grid");
            btn_invest = NGUITools.FindInChild<UIToggle>(grid.gameObject, "0btn_tz");
            invest_hhhd = NGUITools.FindInChild<UISprite>(btn_invest.gameObject, "hhhd");
            // The sub-views are singletons whose objects are children of this screen; the activity
            // and gift views start hidden.
            InvestPlanView.Instance.gameObject = FindChild("investplan");
            ActivitiesView.Instance.gameObject = FindChild("activities");
            ActivitiesView.Instance.gameObject.SetActive(false);
            HaoliView.Instance.gameObject = FindChild("haoli");
            HaoliView.Instance.gameObject.SetActive(false);
            btn_activitieMode = NGUITools.FindInChild<UIToggle>(grid.gameObject, "1btn_cz");
            // The template toggle stays hidden; only its clones appear in the grid.
            btn_activitieMode.SetActive(false);
            labTitle = NGUITools.FindInChild<UILabel>(gameObject, "bg/biaoti/title_bg/title");
            labTitle.text = LanguageManager.GetWord("InvestPlanMainView_100");
        }

        private void InitActivitiesToggle()
        {
            if (InvestPlanMode.Instance.ActivitiesData != null)
            {
                foreach (PCustomDataType.PPayActivityInfo item in InvestPlanMode.Instance.ActivitiesData)
                {
                    UnityEngine.GameObject activitieTypeToggle = NGUITools.AddChild(grid.gameObject, btn_activitieMode.gameObject);
                    // The toggle is named by activity id; SetActivitiesTips and onToggleChange
                    // parse the name back with ushort.Parse.
                    activitieTypeToggle.name = item.id.ToString();
                    UILabel labName = NGUITools.FindInChild<UILabel>(activitieTypeToggle, "name");
                    labName.text = item.tag;
                    activitieTypeToggle.SetActive(true);
                    UIToggle activitieToggle = activitieTypeToggle.GetComponent<UIToggle>();
                    activitieToggle.onStateChange = onToggleChange;
                    // When the screen was not opened on the plan tab, the first clone built across
                    // both lists is selected, and setToggle stops the rest.
                    if (!setToggle && openType != OpenType.Investplan)
                    {
                        setToggle = true;
                        activitieToggle.value = true;
                    }
                    labAcivitieToggle.Add(activitieTypeToggle);
                }
            }
            SetActivitiesTips();
        }

        private void InitHaoliToggle()
        {
            if (InvestPlanMode.Instance.HaoliInfo != null)
            {
                foreach (PCustomDataType.PSuperGift item in InvestPlanMode.Instance.HaoliInfo)
                {
                    UnityEngine.GameObject activitieTypeToggle = NGUITools.AddChild(grid.gameObject, btn_activitieMode.gameObject);
                    activitieTypeToggle.name = item.id.ToString();
                    UILabel labName = NGUITools.FindInChild<UILabel>(activitieTypeToggle, "name");
                    labName.text = item.tag;
                    activitieTypeToggle.SetActive(true);
                    UIToggle activitieToggle = activitieTypeToggle.GetComponent<UIToggle>();
                    activitieToggle.onStateChange = onToggleChange;
                    if (!setToggle && openType != OpenType.Investplan)
                    {
                        setToggle = true;
                        activitieToggle.value = true;
                    }
                    labHaoliToggle.Add(activitieTypeToggle);
                }
            }
            SetHaoliTips();
        }

        private void SetActivitiesTips()
        {
            foreach (UnityEngine.GameObject item in labAcivitieToggle)
            {
                // Shows each toggle's red dot child when the mode reports pending rewards for that
                // id.
                NGUITools.FindChild(item, "hhhd").SetActive(InvestPlanMode.Instance.CheckActivityTips(ushort.Parse(item.name)));
            }
        }

        public void SetHaoliTips()
        {
            foreach (UnityEngine.GameObject item in labHaoliToggle)
            {
                NGUITools.FindChild(item, "hhhd").SetActive(InvestPlanMode.Instance.CheckHaoliTips(ushort.Parse(item.name)));
            }
        }

        #endregion

        #region overide function
        protected override void HandleAfterOpenView()
        {
            btn_close.onClick = onCloseClick;
            btn_invest.onStateChange = onToggleChange;
            // Plan info is requested on each open; the plan tab's red dot is updated later through
            // DataUpdated.
            InvestPlanControl.Instance.RequestInvestPlanInfo();
            setToggle = false;
            InitActivitiesToggle();
            InitHaoliToggle();
            // The plan tab is hidden once every plan reward has been collected.
            btn_invest.SetActive(!InvestPlanMode.Instance.InvestAllGet);
            // Starting tab: the plan tab if it is shown and requested, else the first activity
            // tab, else the first gift tab. With openType Haoli and one pay activity, the activity
            // tab still wins, because only Investplan is compared.
            if (!InvestPlanMode.Instance.InvestAllGet && openType == OpenType.Investplan)
            {
                btn_invest.value = true;
            }
            else if (labAcivitieToggle.Count > 0)
            {
                labAcivitieToggle[0].GetComponent<UIToggle>().value = true;
            }
            else if (labHaoliToggle.Count > 0)
            {
                labHaoliToggle[0].GetComponent<UIToggle>().value = true;
            }
        }
#region 注册事件
        public override void RegisterUpdateHandler()
        {
            InvestPlanMode.Instance.dataUpdated += DataUpdated;
        }
        public override void CancelUpdateHandler()
        {
            InvestPlanMode.Instance.dataUpdated -= DataUpdated;
        }
        public override void DataUpdated(object sender, int code)
        {
            // Each update code refreshes only the red dots it concerns.
            if (code == InvestPlanMode.Instance.UPDATE_ACTIVITIES_REWARD)
            {
                SetActivitiesTips();
            }
            else if (code == InvestPlanMode.Instance.UPDATE_HAOLI_REWARD)
            {
                SetHaoliTips();
            }
            else if (code == InvestPlanMode.Instance.UPDATE_INVEST_INFO && invest_hhhd)
            {
                NGUITools.SetActive(invest_hhhd, InvestPlanMode.Instance.HasInvestPlanReward());
            }
        }
#endregion
        protected override void HandleBeforeCloseView()
        {
            // Closing the screen closes every sub-view as well.
            InvestPlanView.Instance.CloseView();
            ActivitiesView.Instance.CloseView();
            HaoliView.Instance.CloseView();
        }

        #endregion
        //点击关闭按钮，关闭界面
        private void onCloseClick(UnityEngine.GameObject go)
        {
            CloseView();
        }

        private void onToggleChange(bool state)
        {
            // The handler receives false when a toggle turns off; only the toggle turning on acts.
            if (state)
            {
                // UIToggle.current is the toggle that raised the event; each branch closes the
                // other two sub-views before opening its own. For example, a gift toggle named
                // "12" calls HaoliView.OpenView(12).
                if (UIToggle.current == btn_invest)
                {
                    InvestPlanView.Instance.OpenView();
                    HaoliView.Instance.CloseView();
                    ActivitiesView.Instance.CloseView();
                }
                else if (labAcivitieToggle.Contains(UIToggle.current.gameObject))
                {
                    InvestPlanView.Instance.CloseView();
                    HaoliView.Instance.CloseView();
                    ActivitiesView.Instance.OpenView(ushort.Parse(UIToggle.current.name));
                }
                else if (labHaoliToggle.Contains(UIToggle.current.gameObject))
                {
                    InvestPlanView.Instance.CloseView();
                    ActivitiesView.Instance.CloseView();
                    HaoliView.Instance.OpenView(ushort.Parse(UIToggle.current.name));
                }
            }
        }

        public void OpenView(OpenType openType)
        {
            // Stored before opening, because HandleAfterOpenView reads it.
            this.openType = openType;
            OpenView();
        }



        /// <summary>
        /// Only Investplan is ever compared; Activities and Haoli both lead to the first built
        /// activity or gift tab.
        /// </summary>
        public enum OpenType
        {
            Investplan,
            Activities,
            Haoli,
        }
    }
}
