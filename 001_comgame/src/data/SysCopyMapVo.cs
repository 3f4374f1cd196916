using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    [Serializable]
    public class SysCopyMapVo
    {
        public uint unikey;
        public int id; // 副本ID
        public uint mapId; // 地图ID
        public int queue; // 副本选项卡 
        public int parentId; // 关联副本ID
        public string name; // 副本名称
        public string remark; // 关卡描述
        public  int x;// 英雄位置x
        public  int y;// 英雄位置y
        public string icon;// 图片名称
        public string goodsId;
        public string animation; // 动画名称
        public int level; // 副本等级
        public int vigour; // 活力值

    }
}
