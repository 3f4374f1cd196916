/*
 * Shows one gift activity, chosen by id, as a list of HaoliItem rows grown from a single template
 * object. OpenView(id) stores the id; HandleAfterOpenView then finds the matching entry in
 * InvestPlanMode.Instance.HaoliInfo, fills in the description and time span, and rebuilds the
 * rows. Every row reads the public activityInfo and activityNames fields while drawing. While
 * registered, DataUpdated redraws the one row whose reward the mode reports and shows the reward
 * alert.
 */
namespace com.game.module.InvestPlan
{
    using System.Collections.Generic;
    using com.game.module.test;
    using com.game.manager;
    using com.game.utils;

    public class HaoliView : BaseView<HaoliView>
    {
        /// <summary>
        /// Set by OpenView(ushort) before the view opens; HandleAfterOpenView and DataUpdated
        /// compare against it.
        /// </summary>
        private ushort activitiesId;
        public PCustomDataType.PSuperGift activityInfo;

        private UILabel labDesc;
        private UILabel labTime;

        private UIGrid grid;
        private UnityEngine.GameObject itemMode;
        private List<HaoliItem> haoliItems;

        public string[] activityNames;
        /// <summary>
        /// Separator for subdesc; empty pieces are dropped, so "a||b" yields two names, not three,
        /// which shifts the index-to-name mapping.
        /// </summary>
        private char[] spl = new char[]{'|'};

        public HaoliView()
        {

        }

        public override ViewLayer layerType
        {
            get
            {
                return ViewLayer.NoneLayer;
            }
        }

        public override bool isDestroy
        {
            get
            {
                return false;
            }
        }

        protected override void Init()
        {
            labDesc = FindInChild<UILabel>("info");
            labTime = FindInChild<UILabel>("time");
            grid = FindInChild<UIGrid>("items/grid");
            // The first grid child serves both as the clone template and as the first row.
            itemMode = FindChild("items/grid/0");
            // Resets the scroll view whenever the grid repositions, so a rebuilt list starts at
            // its top.
            grid.onReposition = FindInChild<UIScrollView>("items").ResetPosition;
        }

        protected override void HandleAfterOpenView()
        {
            // Cleared first so an id that is not found leaves it null; DataUpdated then ignores
            // every update. Rows drawn for an earlier activity stay as they were.
            activityInfo = null;
            foreach (PCustomDataType.PSuperGift item in InvestPlanMode.Instance.HaoliInfo)
            {
                if (item.id == activitiesId)
                {
                    activityInfo = item;
                    activityNames = activityInfo.subdesc.Split(spl, System.StringSplitOptions.RemoveEmptyEntries);
                    break;
                }
            }

            if (activityInfo == null)
            {
                return;
            }

            labDesc.text = activityInfo.desc;
            labTime.text = LanguageManager.GetWord("HaoliView_100") + TimeUtil.GetTimemmddHhmm(activityInfo.startTime) +
                "—" + TimeUtil.GetTimemmddHhmm(activityInfo.endTime);
            UpdateHaoliItems();
        }

        private void UpdateHaoliItems()
        {
            // The row list is created lazily, once. It is non-null whenever activityInfo is set,
            // because a found activity always reaches this method.
            if (haoliItems == null)
            {
                haoliItems = new List<HaoliItem>();
                HaoliItem firstItem = new HaoliItem(itemMode);
                haoliItems.Add(firstItem);
            }
            int haoliCount = haoliItems.Count;
            int dataCount = activityInfo.data.Count;
            // Clones only the shortfall: with 2 rows and 5 records, 3 clones are made; with more
            // rows than records the loop does not run. Rows are never destroyed.
            for (int i = 0; i < dataCount - haoliCount; i++)
            {
                // Each clone goes under the template's parent with a reset local transform and the
                // NGUI layer, so the grid can lay it out like the template.
                UnityEngine.GameObject itemObj = UnityEngine.Object.Instantiate(itemMode) as UnityEngine.GameObject;
                HaoliItem haoliItem = new HaoliItem(itemObj);
                itemObj.name = itemMode.name;
                itemObj.transform.parent = itemMode.transform.parent;
                itemObj.transform.localPosition = UnityEngine.Vector3.zero;
                itemObj.transform.localRotation = UnityEngine.Quaternion.identity;
                itemObj.transform.localScale = UnityEngine.Vector3.one;
                NGUITools.SetLayer(itemObj, UnityEngine.LayerMask.NameToLayer("NGUI"));

                haoliItems.Add(haoliItem); 
            }

            for (int i = 0; i < haoliItems.Count; i++)
            {
                if (i < dataCount)
                {
                    haoliItems[i].SetData(activityInfo.data[i]);
                }
                else
                {
                    // Surplus rows are hidden, not removed, and keep their old giftData;
                    // DataUpdated skips them through activeSelf.
                    haoliItems[i].item.SetActive(false);
                }
            }
            grid.Reposition();

        }

        #region override function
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
            // Acts only when the reward update belongs to this activity: the code, the activity
            // type and the id must all match the mode's last reward values.
            if (code == InvestPlanMode.Instance.UPDATE_HAOLI_REWARD
                && activityInfo != null
                && activityInfo.type == InvestPlanMode.Instance.RewardHaoliType
                && activitiesId == InvestPlanMode.Instance.RewardHaoliId)
            {
                for (int i = 0; i < haoliItems.Count; i++)
                {
                    // Only visible rows are matched, so a hidden row holding a stale index is
                    // never redrawn.
                    if (haoliItems[i].item.activeSelf
                        && haoliItems[i].giftData.index == InvestPlanMode.Instance.RewardHaoliIndex)
                    {
                        // Redraws the row from the giftData it already holds; no new record is
                        // passed here.
                        haoliItems[i].SetData(haoliItems[i].giftData);
                        if (InvestPlanMode.Instance.IsRewardMode)
                        {
                            haoliItems[i].RewardOk();
                        }
                        break;
                    }
                }
            }
        }
        #endregion

        #region public function
        public void OpenView(ushort id)
        {
            // The id must be stored before OpenView, because HandleAfterOpenView reads it.
            activitiesId = id;
            OpenView();
        }
        #endregion
    }
}
