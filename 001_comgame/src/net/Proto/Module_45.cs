/*
 * Serializes four request bodies, each as a fixed sequence of fields written through proto_util.
 * Strings carry a two-byte UTF-8 length prefix and numbers are big-endian, so the order of the
 * calls is the order on the wire.
 */
using System.Collections.Generic;
using System.IO;

namespace Proto
{
    /// <summary>Writes the bodies of the module 45 requests.</summary>
    public class Module_45
    {
        public static void write_45_3(MemoryStream msdata, int amount, string productId)
        {
            // amount is written as a signed four-byte int, the only signed field in these writers.
            proto_util.writeInt(msdata, amount);
            proto_util.writeString(msdata, productId);
        }

        public static void write_45_7(MemoryStream msdata, string accessToken, string billNo)
        {
            proto_util.writeString(msdata, accessToken);
            proto_util.writeString(msdata, billNo);
        }

        public static void write_45_30(MemoryStream msdata, string billno, uint money)
        {
            proto_util.writeString(msdata, billno);
            proto_util.writeUInt(msdata, money);
        }

        public static void write_45_31(MemoryStream msdata, List<string> datas)
        {
            // A one-byte count, then each string with its own prefix; a null entry goes out as a
            // zero-length string.
            proto_util.writeLoop(msdata, datas, proto_util.writeString);
        }
    }
}
