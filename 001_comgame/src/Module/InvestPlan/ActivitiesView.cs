/*
 * Shows one recharge activity inside the invest window. OpenView(id) stores the activity id. The
 * reward rows are rebuilt from ActivitiesData on each open, and on each InvestPlanMode update with
 * code UPDATE_ACTIVITIES_REWARD for the same RewardId. Rows are cloned from a hidden template and
 * kept, hidden when unused. As a NoneLayer view, its gameObject comes from the parent, and opening
 * it again while open reruns HandleAfterOpenView, so switching to another activity id redraws at
 * once.
 */
namespace com.game.module.InvestPlan
{
    using System.Collections.Generic;
    using com.game.manager;
    using com.game.module.test;
    using UnityEngine;

    /// <summary>One recharge activity of the invest window: a row for each of its rewards, with its state and a claim button.</summary>
    public class ActivitiesView : BaseView<ActivitiesView>
    {
        /// <summary>
        /// This id is read by UpdateItems, DataUpdated and the claim buttons, and it is set before
        /// OpenView so the first draw uses it.
        /// </summary>
        private uint activitiesId;
        private GameObject itemMode;
        private List<GameObject> items = new List<GameObject>();

        public override ViewLayer layerType
        {
            get { return ViewLayer.NoneLayer; }
        }

        protected override void Init()
        {
            itemMode = FindChild("items/grid/0");
            itemMode.SetActive(false);
            // Init runs once per gameObject, so rows cloned under an earlier gameObject are
            // dropped from the list.
            items.Clear();
        }

        public void OpenView(ushort id)
        {
            activitiesId = id;
            OpenView();
        }

        protected override void HandleAfterOpenView()
        {
            UpdateItems();
        }

        public override void RegisterUpdateHandler()
        {
            // The handler is registered when the view is shown and cancelled when it closes, so
            // updates are heard only while the view is shown.
            InvestPlanMode.Instance.dataUpdated += DataUpdated;
        }

        public override void CancelUpdateHandler()
        {
            InvestPlanMode.Instance.dataUpdated -= DataUpdated;
        }

        public override void DataUpdated(object sender, int code)
        {
            // Updates for any other activity id or code are ignored.
            if (code == InvestPlanMode.Instance.UPDATE_ACTIVITIES_REWARD && InvestPlanMode.Instance.RewardId == activitiesId)
            {
                UpdateItems();
            }
        }

        private void UpdateItems()
        {
            // The id must be present in ActivitiesData, because Find gives null otherwise and info
            // is read directly.
            PCustomDataType.PPayActivityInfo info = InvestPlanMode.Instance.ActivitiesData.Find(a => a.id == activitiesId);
            FindInChild<UILabel>("info").text = info.desc;
            FindInChild<UILabel>("value").text = string.Format(LanguageManager.GetWord("ActivitiesView_100"), info.value);
            // Rows only grow. For example, with 5 rewards and 3 rows, 2 rows are added; a later
            // activity with 2 rewards leaves 5 rows and hides rows 2 to 4.
            while (items.Count < info.data.Count)
            {
                items.Add(NGUITools.AddChild(FindChild("items/grid"), itemMode));
            }
            for (int i = 0; i < items.Count; i++)
            {
                items[i].SetActive(i < info.data.Count);
                if (i < info.data.Count)
                {
                    SetItem(items[i], info.data[i]);
                }
            }
            FindInChild<UIGrid>("items/grid").Reposition();
        }

        /// <summary>state 0: not reached yet, 1: can be claimed, 2: claimed.</summary>
        private void SetItem(GameObject item, PCustomDataType.PPayActivityData data)
        {
            NGUITools.FindInChild<UILabel>(item, "need").text = string.Format(LanguageManager.GetWord("ActivitiesView_200"), data.need);
            // Each row has four fixed goods slots, item0 to item3, and rewards past the fourth are
            // not shown.
            for (int i = 0; i < 4; i++)
            {
                GameObject slot = NGUITools.FindChild(item, "item" + i);
                slot.SetActive(i < data.reward.Count);
                if (i < data.reward.Count)
                {
                    ItemContainer container = NGUITools.AddMissingComponent<ItemContainer>(slot).initContainer();
                    container.setGoods(data.reward[i].key);
                    container.setItemCount(data.reward[i].val);
                    container.updateGoodsSprite();
                }
            }
            Button btnGet = NGUITools.FindInChild<Button>(item, "btn_get");
            btnGet.isEnabled = data.state == 1;
            // The key is ActivitiesView_30 followed by the state, so states 0, 1 and 2 pick
            // ActivitiesView_300, ActivitiesView_301 and ActivitiesView_302.
            btnGet.label.text = LanguageManager.GetWord("ActivitiesView_30" + data.state);
            // onClick is assigned rather than added, so a reused row claims only the reward from
            // its last redraw, sending that reward's index.
            btnGet.onClick = (go) => { InvestPlanControl.Instance.GetActivitiesReward(activitiesId, data.index); };
        }
    }
}
