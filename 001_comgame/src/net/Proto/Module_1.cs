/*
 * Serializes one request body into the caller's stream: a length-prefixed UTF-8 string, then a
 * big-endian ushort.
 */
using System.Collections.Generic;
using System.IO;

namespace Proto
{
    /// <summary>Writes the bodies of the module 1 requests.</summary>
    public class Module_1
    {
        public static void write_1_0(MemoryStream msdata, string accountName, ushort serverId)
        {
            proto_util.writeString(msdata, accountName);
            proto_util.writeUShort(msdata, serverId);
        }
    }
}
