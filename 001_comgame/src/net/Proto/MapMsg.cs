/*
 * Decodes two small server messages. Each reads a four-byte instance value, with either a counted
 * list or a leading ushort alongside it.
 */
using System.Collections.Generic;
using System.IO;
using PCustomDataType;

namespace Proto
{
    public class MapMyInstanceMsg_4_1
    {
        public uint myInstance;
        public List<uint> list = new List<uint>();

        public void read(MemoryStream msdata)
        {
            // myInstance comes first, then a counted list of uints: 4 + 1 + 4n bytes.
            myInstance = proto_util.readUInt(msdata);
            proto_util.readLoop(msdata, list, proto_util.readUInt);
        }
    }

    public class MapChangeInstanceMsg_4_2
    {
        public ushort code;
        public uint myInstance;

        public void read(MemoryStream msdata)
        {
            code = proto_util.readUShort(msdata);
            myInstance = proto_util.readUInt(msdata);
        }
    }
}
