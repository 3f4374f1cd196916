using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    /// <summary>
    /// Holds one buff definition row as public fields with no behaviour; is_debuff, dead_remove,
    /// show and can_turn are flags, and valueArray is the only array field.
    /// </summary>
    public class SysBuffVo
    {
        public uint unikey;
        public int id;
        public string name;
        public string desc;
        public int lvl;
        public bool is_debuff;
        public int type;
        public int[] valueArray;
        public int last_type;
        public int last_val;
        public int last_interval;
        public bool dead_remove;
        public int res;
        public bool show;
        public int effect;
        public int eff_position;
        public bool can_turn;
        public int target;
        public int state_perform;
    }
}
