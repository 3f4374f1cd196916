/*
 * Decodes message bodies into plain field holders. Each read method pulls values from the stream
 * in field declaration order through proto_util, and reads nested records through the static read
 * methods in PCustomDataType. Nothing checks for leftover bytes, so a longer body leaves its tail
 * unread. A body shorter than its fields throws EndOfStreamException from proto_util.
 */
using System.Collections.Generic;
using System.IO;
using PCustomDataType;

namespace Proto
{
    public class GiftLoginGiftStatusMsg_29_0
    {
        public byte day;
        /// <summary>
        /// Items are appended after a one-byte count, so a reused instance keeps its earlier items;
        /// read each body into a new object.
        /// </summary>
        public List<byte> status = new List<byte>();

        public void read(MemoryStream msdata)
        {
            // The day byte comes before the list count, so swapping these two calls would treat
            // the day as the count.
            day = proto_util.readUByte(msdata);
            proto_util.readLoop(msdata, status, proto_util.readUByte);
        }
    }

    public class GiftGetLoginGiftMsg_29_1
    {
        public ushort code;
        public byte day;

        public void read(MemoryStream msdata)
        {
            // The body is exactly 3 bytes: a big-endian ushort, then one byte.
            code = proto_util.readUShort(msdata);
            day = proto_util.readUByte(msdata);
        }
    }

    public class GiftOnlineGiftMsg_29_5
    {
        public uint remainTime;
        public byte type;

        public void read(MemoryStream msdata)
        {
            // Four bytes come first, then the type byte, 5 bytes in all; for example, 00 00 01 2C
            // 02 gives remainTime 300 and type 2.
            remainTime = proto_util.readUInt(msdata);
            type = proto_util.readUByte(msdata);
        }
    }

    public class GiftGetOnlineGiftMsg_29_6
    {
        public ushort code;
        public byte type;

        public void read(MemoryStream msdata)
        {
            code = proto_util.readUShort(msdata);
            type = proto_util.readUByte(msdata);
        }
    }

    public class GiftLevelGiftMsg_29_7
    {
        public List<byte> typeList = new List<byte>();

        public void read(MemoryStream msdata)
        {
            // A count byte, then that many type bytes; a count of 0 consumes one byte and leaves
            // typeList empty.
            proto_util.readLoop(msdata, typeList, proto_util.readUByte);
        }
    }

    public class GiftGetLevelGiftMsg_29_8
    {
        public ushort code;
        public byte type;

        public void read(MemoryStream msdata)
        {
            code = proto_util.readUShort(msdata);
            type = proto_util.readUByte(msdata);
        }
    }

    public class GiftInvestmentPlanInfoMsg_29_11
    {
        public List<PItem> info = new List<PItem>();

        public void read(MemoryStream msdata)
        {
            // Each PItem is itself a counted list of uints, so two counts nest; for example, 01 02
            // followed by 8 bytes yields one PItem holding two values.
            proto_util.readLoop(msdata, info, PItem.read);
        }
    }

    public class GiftBuyInvestmentPlanMsg_29_12
    {
        public ushort code;

        public void read(MemoryStream msdata)
        {
            code = proto_util.readUShort(msdata);
        }
    }

    public class GiftGetInvestmentPlanRewardMsg_29_13
    {
        public ushort code;

        public void read(MemoryStream msdata)
        {
            code = proto_util.readUShort(msdata);
        }
    }

    public class GiftPayActivityInfoMsg_29_14
    {
        public List<PPayActivityInfo> info = new List<PPayActivityInfo>();

        public void read(MemoryStream msdata)
        {
            // Each PPayActivityInfo carries its own nested lists, so the only way to find the end
            // of the body is to read it completely.
            proto_util.readLoop(msdata, info, PPayActivityInfo.read);
        }
    }

    public class GiftUpdatePayActivityInfoMsg_29_15
    {
        public List<PPayActivityUpdate> info = new List<PPayActivityUpdate>();

        public void read(MemoryStream msdata)
        {
            proto_util.readLoop(msdata, info, PPayActivityUpdate.read);
        }
    }

    public class GiftGetPayActivityRewardMsg_29_16
    {
        public ushort code;
        public uint id;
        public byte index;

        public void read(MemoryStream msdata)
        {
            // A ushort, a uint, then a byte, 7 bytes in all. The id comes before the index, the
            // same order that Module_29.write_29_16 writes into its request.
            code = proto_util.readUShort(msdata);
            id = proto_util.readUInt(msdata);
            index = proto_util.readUByte(msdata);
        }
    }

    public class GiftWeixinGiftMsg_29_17
    {
        public PWeixinGift info;

        public void read(MemoryStream msdata)
        {
            // A single record rather than a list, so no count byte comes before it.
            info = PWeixinGift.read(msdata);
        }
    }

    public class GiftIsTestModeMsg_29_20
    {
        public bool status;

        public void read(MemoryStream msdata)
        {
            // A single byte; any nonzero value reads as true.
            status = proto_util.readBool(msdata);
        }
    }

    public class GiftSuperGiftInfoMsg_29_30
    {
        public List<PSuperGift> info = new List<PSuperGift>();

        public void read(MemoryStream msdata)
        {
            proto_util.readLoop(msdata, info, PSuperGift.read);
        }
    }

    public class GiftUpdateSuperGiftInfoMsg_29_31
    {
        public uint id;
        public byte index;
        public byte count;
        public byte state;

        public void read(MemoryStream msdata)
        {
            // Fixed at 7 bytes: a four-byte id followed by three single bytes.
            id = proto_util.readUInt(msdata);
            index = proto_util.readUByte(msdata);
            count = proto_util.readUByte(msdata);
            state = proto_util.readUByte(msdata);
        }
    }

    public class GiftGetSuperGiftRewardMsg_29_32
    {
        public ushort code;
        public uint id;
        public byte index;

        public void read(MemoryStream msdata)
        {
            code = proto_util.readUShort(msdata);
            id = proto_util.readUInt(msdata);
            index = proto_util.readUByte(msdata);
        }
    }

    public class GiftUpdateSuperGiftLimitMsg_29_33
    {
        public List<PSuperGiftLimit> data = new List<PSuperGiftLimit>();

        public void read(MemoryStream msdata)
        {
            proto_util.readLoop(msdata, data, PSuperGiftLimit.read);
        }
    }

    public class GiftFbShareMsg_29_37
    {
        public ushort code;

        public void read(MemoryStream msdata)
        {
            code = proto_util.readUShort(msdata);
        }
    }

    public class GiftQqInviteFriendMsg_29_39
    {
        public ushort count;

        public void read(MemoryStream msdata)
        {
            // count is a two-byte ushort read directly here, not a list prefix.
            count = proto_util.readUShort(msdata);
        }
    }

    public class GiftActivityNoticeMsg_29_40
    {
        public byte type;
        public List<PActivityNotice> info = new List<PActivityNotice>();

        public void read(MemoryStream msdata)
        {
            // The type byte is read before the notice list's count byte.
            type = proto_util.readUByte(msdata);
            proto_util.readLoop(msdata, info, PActivityNotice.read);
        }
    }

    public class GiftFightpointGiftMsg_29_41
    {
        public List<uint> list = new List<uint>();

        public void read(MemoryStream msdata)
        {
            // Each item is a four-byte uint, so a count of n consumes 1 + 4n bytes.
            proto_util.readLoop(msdata, list, proto_util.readUInt);
        }
    }

    public class GiftGetFightpointGiftMsg_29_42
    {
        public ushort code;
        public uint type;

        public void read(MemoryStream msdata)
        {
            // Here type is a four-byte uint, unlike the one-byte type fields elsewhere in this
            // file, so the body is 6 bytes.
            code = proto_util.readUShort(msdata);
            type = proto_util.readUInt(msdata);
        }
    }
}
