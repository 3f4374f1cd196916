/*
 * Serializable row of an id, a type and two text fields; it carries no behaviour or validation.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    [Serializable]
    public class SysDailyBuffVo
    {
        public uint unikey;
        public int id; // ID
        public int type; // 状态效果
        public string name; // 名称
        public string desc; // 描述
    }
}
