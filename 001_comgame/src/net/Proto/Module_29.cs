/*
 * Serializes request bodies into a stream the caller supplies, appending at its current position.
 * The parameterless methods write nothing and leave an empty body. The others write one or two
 * big-endian fields through proto_util, in parameter order, and that order is the wire order.
 */
using System.Collections.Generic;
using System.IO;

namespace Proto
{
    /// <summary>Writes the bodies of the module 29 requests.</summary>
    public class Module_29
    {
        /// <summary>
        /// An empty body is still framed by SocketClient.Send as length 2 plus the module and
        /// command bytes, 6 bytes on the wire.
        /// </summary>
        public static void write_29_0(MemoryStream msdata)
        {
        }

        public static void write_29_1(MemoryStream msdata, byte day)
        {
            proto_util.writeUByte(msdata, day);
        }

        public static void write_29_5(MemoryStream msdata)
        {
        }

        public static void write_29_6(MemoryStream msdata)
        {
        }

        public static void write_29_7(MemoryStream msdata)
        {
        }

        public static void write_29_8(MemoryStream msdata, byte type)
        {
            proto_util.writeUByte(msdata, type);
        }

        public static void write_29_11(MemoryStream msdata)
        {
        }

        public static void write_29_12(MemoryStream msdata, ushort id)
        {
            // Two bytes, big-endian; for example, an id of 258 goes out as 01 02.
            proto_util.writeUShort(msdata, id);
        }

        public static void write_29_13(MemoryStream msdata, ushort id)
        {
            proto_util.writeUShort(msdata, id);
        }

        public static void write_29_14(MemoryStream msdata)
        {
        }

        public static void write_29_16(MemoryStream msdata, uint id, byte index)
        {
            // A uint then a byte, 5 bytes; for example, id 1 with index 3 gives 00 00 00 01 03.
            proto_util.writeUInt(msdata, id);
            proto_util.writeUByte(msdata, index);
        }

        public static void write_29_20(MemoryStream msdata)
        {
        }

        public static void write_29_30(MemoryStream msdata)
        {
        }

        public static void write_29_32(MemoryStream msdata, uint id, byte index)
        {
            proto_util.writeUInt(msdata, id);
            proto_util.writeUByte(msdata, index);
        }

        public static void write_29_37(MemoryStream msdata, byte type)
        {
            proto_util.writeUByte(msdata, type);
        }

        public static void write_29_39(MemoryStream msdata)
        {
        }

        public static void write_29_40(MemoryStream msdata, byte type)
        {
            proto_util.writeUByte(msdata, type);
        }

        public static void write_29_41(MemoryStream msdata)
        {
        }

        public static void write_29_42(MemoryStream msdata, uint type)
        {
            // type goes out as four bytes here, whereas write_29_37 and write_29_40 write a single
            // byte.
            proto_util.writeUInt(msdata, type);
        }
    }
}
