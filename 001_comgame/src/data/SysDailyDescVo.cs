using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    [Serializable]
    public class SysDailyDescVo
    {
        public uint unikey;
        public int id; // ID
        public int output; // 是否出产
        public int type; // 所属活动类型
        public int subtype; // 人物身份
        public string name; // 名称
        public int lvl; // 需求等级
        public int times_min; // 最小次数
        public int times_max; // 最大次数
        public int count_down; // 倒计时（分钟）
        public string npc; // npc名称
        public string entrust; // 接取日常对话
        public string desc; // 日常描述
        public int exp_index; // 经验指数
        public int silver_index; // 银币指数
        public string item_index; // 道具指数
        public int show_box; // 是否显示宝箱（1/0）
        public int entrust_id; // 任务id
    }
}
