using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    public class SysDailyGoalVo
    {
        public uint unikey;
        public int id; // 活动ID
        public string name; // 活动名称
        public int icon; // 活动图标
        public string desc; // 活动描述
        public string item_reward; // 额外奖励物品
        public int need_times; // 需要次数
        public int need_lvl; // 等级需求
        public string start_time; // 开启时间
        public string end_time; // 结束时间
        public int res_id; // 场景地图ID
        public int direction; // npc朝向
    }
}
