/*
 * Defines the nested records that message bodies carry. Each has a static read that builds a new
 * instance from the stream's current position and returns it. Records call one another's reads, so
 * a single read can descend several levels; for example, PSuperGift reads its PSuperGiftData
 * entries, and each of those reads its PKeyValue rewards. Reads are positional and nothing marks
 * where a record ends, so adding or reordering a field here shifts every byte read after it.
 */
using System.Collections.Generic;
using System.IO;
using Proto;

namespace PCustomDataType
{
    public class PKeyValue
    {
        public uint key;
        public uint val;

        public static PKeyValue read(MemoryStream msdata)
        {
            PKeyValue info = new PKeyValue();
            // Eight bytes, two big-endian uints; for example, 00 00 00 07 00 00 00 64 gives key 7
            // and val 100.
            info.key = proto_util.readUInt(msdata);
            info.val = proto_util.readUInt(msdata);
            return info;
        }
    }

    public class PItem
    {
        public List<uint> value = new List<uint>();

        public static PItem read(MemoryStream msdata)
        {
            PItem info = new PItem();
            // A count byte, then four bytes per value; an empty PItem still consumes its count
            // byte of 0.
            proto_util.readLoop(msdata, info.value, proto_util.readUInt);
            return info;
        }
    }

    public class PPayActivityData
    {
        public byte index;
        public uint need;
        public byte state;
        public List<PKeyValue> reward = new List<PKeyValue>();

        public static PPayActivityData read(MemoryStream msdata)
        {
            PPayActivityData info = new PPayActivityData();
            info.index = proto_util.readUByte(msdata);
            info.need = proto_util.readUInt(msdata);
            info.state = proto_util.readUByte(msdata);
            // The reward list comes last, after the fixed 1+4+1 = 6 bytes, and only its count byte
            // tells how long it is.
            proto_util.readLoop(msdata, info.reward, PKeyValue.read);
            return info;
        }
    }

    public class PPayActivityInfo
    {
        public uint id;
        public string tag;
        public string desc;
        public uint value;
        public List<PPayActivityData> data = new List<PPayActivityData>();

        public static PPayActivityInfo read(MemoryStream msdata)
        {
            PPayActivityInfo info = new PPayActivityInfo();
            info.id = proto_util.readUInt(msdata);
            // tag and desc each take 2 bytes plus their UTF-8 byte length, so their sizes decide
            // where value starts.
            info.tag = proto_util.readString(msdata);
            info.desc = proto_util.readString(msdata);
            info.value = proto_util.readUInt(msdata);
            // Each PPayActivityData brings its own reward list, so this record's total size is
            // known only after all of it has been read.
            proto_util.readLoop(msdata, info.data, PPayActivityData.read);
            return info;
        }
    }

    public class PPayActivityUpdate
    {
        public uint id;
        public uint value;
        public List<PKeyValue> state = new List<PKeyValue>();

        public static PPayActivityUpdate read(MemoryStream msdata)
        {
            PPayActivityUpdate info = new PPayActivityUpdate();
            info.id = proto_util.readUInt(msdata);
            info.value = proto_util.readUInt(msdata);
            // Unlike PPayActivityData.state, state here is a counted list of key/value pairs
            // rather than a single byte.
            proto_util.readLoop(msdata, info.state, PKeyValue.read);
            return info;
        }
    }

    public class PSuperGiftData
    {
        public byte index;
        public uint value;
        public byte count;
        public byte limit;
        public byte vip;
        public byte state;
        public List<PKeyValue> reward = new List<PKeyValue>();

        public static PSuperGiftData read(MemoryStream msdata)
        {
            PSuperGiftData info = new PSuperGiftData();
            // The fixed part is 1+4+1+1+1+1 = 9 bytes before the reward count.
            info.index = proto_util.readUByte(msdata);
            info.value = proto_util.readUInt(msdata);
            info.count = proto_util.readUByte(msdata);
            info.limit = proto_util.readUByte(msdata);
            info.vip = proto_util.readUByte(msdata);
            info.state = proto_util.readUByte(msdata);
            proto_util.readLoop(msdata, info.reward, PKeyValue.read);
            return info;
        }
    }

    public class PSuperGift
    {
        public uint id;
        public byte type;
        public string tag;
        public string desc;
        public string subdesc;
        public uint startTime;
        public uint endTime;
        public List<PSuperGiftData> data = new List<PSuperGiftData>();

        public static PSuperGift read(MemoryStream msdata)
        {
            PSuperGift info = new PSuperGift();
            info.id = proto_util.readUInt(msdata);
            // type is a single byte that sits between the uint id and the three strings.
            info.type = proto_util.readUByte(msdata);
            info.tag = proto_util.readString(msdata);
            info.desc = proto_util.readString(msdata);
            info.subdesc = proto_util.readString(msdata);
            // startTime and endTime are kept as the raw uints sent; nothing here converts them.
            info.startTime = proto_util.readUInt(msdata);
            info.endTime = proto_util.readUInt(msdata);
            proto_util.readLoop(msdata, info.data, PSuperGiftData.read);
            return info;
        }
    }

    public class PSuperGiftLimit
    {
        public uint id;
        public byte index;
        public byte limit;
        public byte vip;

        public static PSuperGiftLimit read(MemoryStream msdata)
        {
            PSuperGiftLimit info = new PSuperGiftLimit();
            // Always exactly 7 bytes: a uint id, then three single bytes.
            info.id = proto_util.readUInt(msdata);
            info.index = proto_util.readUByte(msdata);
            info.limit = proto_util.readUByte(msdata);
            info.vip = proto_util.readUByte(msdata);
            return info;
        }
    }

    public class PWeixinGift
    {
        public string title;
        public string top;
        public string rule;
        public string way;
        public uint startTime;
        public uint endTime;
        public List<PKeyValue> goods = new List<PKeyValue>();

        public static PWeixinGift read(MemoryStream msdata)
        {
            PWeixinGift info = new PWeixinGift();
            // Four strings, then two uints, then the goods list; each string's prefix sets where
            // the next field starts, so one wrong prefix misaligns everything after it.
            info.title = proto_util.readString(msdata);
            info.top = proto_util.readString(msdata);
            info.rule = proto_util.readString(msdata);
            info.way = proto_util.readString(msdata);
            info.startTime = proto_util.readUInt(msdata);
            info.endTime = proto_util.readUInt(msdata);
            proto_util.readLoop(msdata, info.goods, PKeyValue.read);
            return info;
        }
    }

    public class PActivityNotice
    {
        public ushort order;
        public string tag;
        public string title;
        public string content;

        public static PActivityNotice read(MemoryStream msdata)
        {
            PActivityNotice info = new PActivityNotice();
            // order is a two-byte ushort read before the three strings.
            info.order = proto_util.readUShort(msdata);
            info.tag = proto_util.readString(msdata);
            info.title = proto_util.readString(msdata);
            info.content = proto_util.readString(msdata);
            return info;
        }
    }

    public class PKwFinalRole
    {
        public uint id;
        public string name;
        public byte lvl;
        public byte job;

        public static PKwFinalRole read(MemoryStream msdata)
        {
            PKwFinalRole info = new PKwFinalRole();
            // The lvl and job bytes follow name, so their positions depend on the length of name.
            info.id = proto_util.readUInt(msdata);
            info.name = proto_util.readString(msdata);
            info.lvl = proto_util.readUByte(msdata);
            info.job = proto_util.readUByte(msdata);
            return info;
        }
    }
}
