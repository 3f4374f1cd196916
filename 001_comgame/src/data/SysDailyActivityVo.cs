using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    public class SysDailyActivityVo
    {
        public uint unikey;
        public int id; // 编号
        public int order; // 活动顺序
        public string name; // 名称
        public int type; // 活动类型
        public string times; // 活动时长
        public int limit; // 总次数上限
        public int each; // 每日次数上限
        public int max; // 每小时次数上限
        public string rewards; // 奖励
        public string info; // 信息提示
        public string mode; // 打开方式（1.直接打开，2.对应NPC传送文本）
        public string des; // 功能描述
    }
}
