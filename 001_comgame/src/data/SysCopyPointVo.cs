/*
 * Serializable row holding two list fields as plain strings; nothing here parses them.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    [Serializable]
    public class SysCopyPointVo
    {
        public uint unikey;
        public string typeList;
        public string posList;
    }
}
