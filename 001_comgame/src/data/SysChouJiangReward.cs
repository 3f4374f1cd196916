/*
 * Holds one reward row; special is kept as raw text, while item is a numeric id.
 */
using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    public class SysChouJiangReward
    {
        public uint unikey;
        public int type; // 奖励类型
        public int lvl; // 角色等级
        public int item; // 物品ID
        public string special;// 奖励物品
    }
}
