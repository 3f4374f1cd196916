using com.game.Public.Message;
using Com.Game.Module.Manager;
using UnityEngine;

namespace com.game.manager
{
    /// <summary>
    /// An item slot: the goods' icon on a frame, and its count. The art is a blank placeholder:
    /// the icon's sprite is named after the goods id, the frame's after the quality.
    /// </summary>
    public class ItemContainer : MonoBehaviour
    {
        public const string IC_ICON = "icon";
        public const string IC_COLOR_BORDER = "frame";
        public const string IC_COUNT = "count";

        public uint goodsId;
        public uint count;

        private bool isShowTips;
        private UISprite icon;
        private UISprite frame;
        private UILabel countLabel;

        /// <summary>Finds the slot's icon, frame and count below it, adding those it lacks.</summary>
        public ItemContainer initContainer()
        {
            icon = Part<UISprite>(IC_ICON);
            frame = Part<UISprite>(IC_COLOR_BORDER);
            countLabel = Part<UILabel>(IC_COUNT);
            return this;
        }

        private T Part<T>(string name) where T : Component
        {
            GameObject part = NGUITools.FindChild(gameObject, name);
            if (part == null)
            {
                part = new GameObject(name);
                part.transform.parent = transform;
            }
            return NGUITools.AddMissingComponent<T>(part);
        }

        public void setGoods(uint goodsId, int quality = 0, bool isShowTips = true)
        {
            this.goodsId = goodsId;
            this.isShowTips = isShowTips;
            frame.spriteName = "frame_item_" + quality;
        }

        /// <summary>The count shows where isShow, and for one item only where isShowOne.</summary>
        public void setItemCount(uint count, bool isShow = true, bool isShowOne = false)
        {
            this.count = count;
            countLabel.text = isShow && (count > 1 || isShowOne) ? count.ToString() : string.Empty;
        }

        public void updateGoodsSprite()
        {
            icon.atlas = Singleton<AtlasManager>.Instance.GetAtlas("CommonIcon");
            icon.spriteName = goodsId == 0 ? string.Empty : goodsId.ToString();
        }

        /// <summary>Whether a click on the slot shows the goods' tips.</summary>
        public void setTipsActive(bool active)
        {
            isShowTips = active;
        }

        private void OnClick()
        {
            if (isShowTips && goodsId != 0)
            {
                MessageManager.Show(string.Format(LanguageManager.GetWord("ItemContainer_100"), goodsId, count));
            }
        }
    }
}
