using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    [Serializable]
    public class SysDaemonislandVo
    {
        public uint unikey;
        public int id; // ID
        public int type; // 地图类型
        public int parentId; // 前置关卡
        public string list; // 怪物组
        public string name; // 副本名
        public string icon; // 图片名称
        public string monster_icon; // 怪物头像
        public string boss_icon; // boss头像
        public string award1; // 一星奖励
        public string award2; // 二星奖励
        public string award3; // 三星奖励
        public string remark; // 信息
    }
}
