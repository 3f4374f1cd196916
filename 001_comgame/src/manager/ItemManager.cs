using com.game.manager;
using UnityEngine;

namespace Com.Game.Module.Manager
{
    public enum ItemType
    {
        BaseGoods,
    }

    /// <summary>Fills item slots.</summary>
    public class ItemManager : Singleton<ItemManager>
    {
        /// <summary>The goods id of an empty slot.</summary>
        public readonly uint EMPTY_ICON = 0;

        public void InitItem(ItemContainer container, uint goodsId, ItemType type)
        {
            container.setGoods(goodsId);
            container.setItemCount(0);
            container.updateGoodsSprite();
        }
    }

    /// <summary>The sprite atlases by name; the art is a blank placeholder, one empty atlas a name.</summary>
    public class AtlasManager : Singleton<AtlasManager>
    {
        private readonly System.Collections.Generic.Dictionary<string, UIAtlas> atlases = new System.Collections.Generic.Dictionary<string, UIAtlas>();

        public UIAtlas GetAtlas(string name)
        {
            UIAtlas atlas;
            if (!atlases.TryGetValue(name, out atlas))
            {
                atlas = new UIAtlas();
                atlas.name = name;
                atlases[name] = atlas;
            }
            return atlas;
        }
    }
}
