/*
 * Collects goods into goodsList through addOneGoods or setGoodsList. addComplete then either opens
 * the window or, if it is already open, redraws it. Refresh writes the title and fills slots
 * cloned from the hidden grid/item template. Slots are only ever added, and unused ones are
 * hidden, so they are reused the next time. Closing clears goodsList, so goods added after a close
 * start a new list.
 */
using System.Collections.Generic;
using com.game.manager;
using com.game.module.test;
using UnityEngine;

namespace Com.Game.Module.CommonNewItemsAlert
{
    /// <summary>Shows the goods just received under a title. Goods added while it is open join those shown.</summary>
    public class CommonNewItemsAlertView : BaseView<CommonNewItemsAlertView>
    {
        /// <summary>
        /// Each entry is {goodsId, count}.
        /// </summary>
        private readonly List<uint[]> goodsList = new List<uint[]>();
        private readonly List<ItemContainer> slots = new List<ItemContainer>();
        private string title;
        private GameObject slotTemplate;

        public override string url
        {
            get { return "UI/CommonNewItemsAlert/CommonNewItemsAlertView.assetbundle"; }
        }

        public override ViewLayer layerType
        {
            get { return ViewLayer.TopLayer; }
        }

        public void setGoodsList(List<ItemContainer> containers)
        {
            foreach (ItemContainer container in containers)
            {
                addOneGoods(container.goodsId, container.count);
            }
        }

        public void addOneGoods(uint goodsId, uint count)
        {
            goodsList.Add(new uint[] { goodsId, count });
        }

        public void setTitle(string title)
        {
            this.title = title;
            // Refresh does nothing until the view is open and loaded, so a title set before
            // addComplete is drawn when the view first shows.
            Refresh();
        }

        /// <summary>Shows the goods added so far.</summary>
        public void addComplete()
        {
            // IsOpened is true from OpenView on, even while the view is still loading. In that
            // case Refresh returns early because gameObject is still null, and HandleAfterOpenView
            // draws the goods once loading finishes.
            if (IsOpened)
            {
                Refresh();
            }
            else
            {
                OpenView();
            }
        }

        protected override void Init()
        {
            FindInChild<Button>("btn_close").onClick = (go) => { CloseView(); };
            slotTemplate = FindChild("grid/item");
            // The template stays hidden, and every slot is a clone of it.
            slotTemplate.SetActive(false);
        }

        protected override void HandleAfterOpenView()
        {
            Refresh();
        }

        protected override void HandleBeforeCloseView()
        {
            // The list is cleared on close, so the next alert does not show these goods again.
            goodsList.Clear();
        }

        private void Refresh()
        {
            if (!IsOpened || gameObject == null)
            {
                return;
            }
            FindInChild<UILabel>("title").text = title;
            while (slots.Count < goodsList.Count)
            {
                // For example, with 3 goods and 1 slot, 2 clones are added. With 1 goods entry and
                // 3 slots, nothing is added and slots 1 and 2 are hidden below.
                slots.Add(NGUITools.AddMissingComponent<ItemContainer>(NGUITools.AddChild(FindChild("grid"), slotTemplate)).initContainer());
            }
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].SetActive(i < goodsList.Count);
                if (i < goodsList.Count)
                {
                    slots[i].setGoods(goodsList[i][0]);
                    slots[i].setItemCount(goodsList[i][1], true, true);
                    slots[i].updateGoodsSprite();
                }
            }
            // The grid is repositioned after slots are shown and hidden, so the visible ones close
            // up.
            FindInChild<UIGrid>("grid").Reposition();
        }
    }
}
