/*
 * Decodes three small server messages. The first reads a rank byte followed directly by a nested
 * PKwFinalRole record, with no count before that record.
 */
using System.Collections.Generic;
using System.IO;
using PCustomDataType;

namespace Proto
{
    public class KingwarResultMsg_50_1
    {
        public byte rank;
        public PKwFinalRole role;

        public void read(MemoryStream msdata)
        {
            rank = proto_util.readUByte(msdata);
            role = PKwFinalRole.read(msdata);
        }
    }

    public class KingwarFinalsRankMsg_50_2
    {
        public ushort myRank;

        public void read(MemoryStream msdata)
        {
            // Read as two big-endian bytes, so myRank covers 0 to 65535.
            myRank = proto_util.readUShort(msdata);
        }
    }

    public class KingwarPrimaryInfoMsg_50_3
    {
        public byte phase;

        public void read(MemoryStream msdata)
        {
            phase = proto_util.readUByte(msdata);
        }
    }
}
