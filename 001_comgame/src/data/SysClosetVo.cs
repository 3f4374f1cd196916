using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    /// <summary>
    /// Holds one record as public fields; skill and number are strings, so any parsing is left to
    /// the code that reads them.
    /// </summary>
    public class SysClosetVo
    {
        public uint unikey;
        public int id; // 神装ID
        public string skill; // 技能
        public int fragment; // 神装碎片ID
        public string number; // 所需数量
        public int resolve_soul; // 分解神髓数量
        public string ext_effect; // 额外效果
    }
}
