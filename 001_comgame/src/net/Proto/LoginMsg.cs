/*
 * Decodes one message whose body is a fixed sequence of fields read in order. name is the only
 * field of variable length, and its two-byte prefix decides where level begins.
 */
using System.Collections.Generic;
using System.IO;
using PCustomDataType;

namespace Proto
{
    public class LoginRoleInfoMsg_1_0
    {
        public ushort code;
        public uint id;
        public string name;
        public byte level;
        public uint fightPoint;
        public byte vip;
        public uint vipExp;
        public byte job;
        public uint serverTime;

        public void read(MemoryStream msdata)
        {
            // The fixed fields take 2+4+1+4+1+4+1+4 = 21 bytes, plus 2 for name's prefix and the
            // UTF-8 byte length of name.
            code = proto_util.readUShort(msdata);
            id = proto_util.readUInt(msdata);
            name = proto_util.readString(msdata);
            level = proto_util.readUByte(msdata);
            fightPoint = proto_util.readUInt(msdata);
            vip = proto_util.readUByte(msdata);
            vipExp = proto_util.readUInt(msdata);
            job = proto_util.readUByte(msdata);
            serverTime = proto_util.readUInt(msdata);
        }
    }
}
