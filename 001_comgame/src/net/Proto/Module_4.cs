/*
 * Serializes two request bodies: write_4_1 writes nothing, and write_4_2 writes its instance as
 * four big-endian bytes.
 */
using System.Collections.Generic;
using System.IO;

namespace Proto
{
    /// <summary>Writes the bodies of the module 4 requests.</summary>
    public class Module_4
    {
        public static void write_4_1(MemoryStream msdata)
        {
        }

        public static void write_4_2(MemoryStream msdata, uint instance)
        {
            proto_util.writeUInt(msdata, instance);
        }
    }
}
