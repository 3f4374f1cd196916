/*
 * Holds one achievement row as public fields with no logic; [Serializable] lets the .NET runtime
 * serializers write and read its instances.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.game.data
{
    [Serializable]
    public class SysAchieveVo
    {
        public uint unikey;
        public int id; // 成就ID
        public int type; // 成就类型
        public string describe; // 成就描述
        public string condition; // 完成条件
        public string reward; // 解锁奖励
    }
}
