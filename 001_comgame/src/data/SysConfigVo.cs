/*
 * Serializable name and value pair, with value kept as a string for callers to convert.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    [Serializable]
    public class SysConfigVo
    {
        public uint unikey;
        public int num;
        public string name;
        public string value;
    }
}
