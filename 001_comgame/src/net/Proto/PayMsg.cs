/*
 * Decodes three server messages. Each reads a ushort first, then either a counted list of uints or
 * a length-prefixed string.
 */
using System.Collections.Generic;
using System.IO;
using PCustomDataType;

namespace Proto
{
    public class PayInfoMsg_45_1
    {
        public ushort mouthCardLeftDay;
        public List<uint> moneyList = new List<uint>();

        public void read(MemoryStream msdata)
        {
            mouthCardLeftDay = proto_util.readUShort(msdata);
            // A count byte, then four bytes per entry; a count of 2 makes the body 2 + 1 + 8 = 11
            // bytes.
            proto_util.readLoop(msdata, moneyList, proto_util.readUInt);
        }
    }

    public class PayOrderInfoMsg_45_3
    {
        public ushort code;
        public string orderId;

        public void read(MemoryStream msdata)
        {
            code = proto_util.readUShort(msdata);
            orderId = proto_util.readString(msdata);
        }
    }

    public class PayTencentConfirmMsg_45_30
    {
        public ushort code;
        public string billno;

        public void read(MemoryStream msdata)
        {
            // Same layout as PayOrderInfoMsg_45_3: a ushort code, then a string with a two-byte
            // length prefix.
            code = proto_util.readUShort(msdata);
            billno = proto_util.readString(msdata);
        }
    }
}
