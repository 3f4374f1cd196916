/*
 * Supplies the primitive encoders and decoders that every message reader and request writer is
 * built on. Multi-byte numbers pass through readBytes and writeBytes, which flip the byte order on
 * little-endian hosts. That way BitConverter works in host order while the wire stays big-endian.
 * Strings and lists rely on prefixes, so a reader must consume exactly the bytes its writer
 * produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Proto
{
    /// <summary>
    /// Reads and writes the primitives of the game protocol, big-endian. A string is its UTF-8
    /// byte length as a ushort and then the bytes; a list is its count as a byte and then the items.
    /// </summary>
    public class proto_util
    {
        private static byte[] readBytes(MemoryStream data, int count)
        {
            byte[] bytes = new byte[count];
            // MemoryStream.Read comes back short only when the stream runs out, so a short read
            // means the body ended early and throws instead of yielding zeros.
            if (data.Read(bytes, 0, count) < count)
            {
                throw new EndOfStreamException();
            }
            // For example, the wire bytes 01 02 are reversed to 02 01, and ToUInt16 then gives
            // 0x0102 = 258.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        private static void writeBytes(MemoryStream data, byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
            {
                // Reverses the caller's array in place; each writer here passes a fresh array from
                // BitConverter.GetBytes.
                Array.Reverse(bytes);
            }
            data.Write(bytes, 0, bytes.Length);
        }

        public static byte readUByte(MemoryStream data)
        {
            return readBytes(data, 1)[0];
        }

        public static bool readBool(MemoryStream data)
        {
            // Any nonzero byte counts as true, not only 1.
            return readUByte(data) != 0;
        }

        public static short readShort(MemoryStream data)
        {
            return BitConverter.ToInt16(readBytes(data, 2), 0);
        }

        public static ushort readUShort(MemoryStream data)
        {
            return BitConverter.ToUInt16(readBytes(data, 2), 0);
        }

        public static int readInt(MemoryStream data)
        {
            return BitConverter.ToInt32(readBytes(data, 4), 0);
        }

        public static uint readUInt(MemoryStream data)
        {
            return BitConverter.ToUInt32(readBytes(data, 4), 0);
        }

        public static string readString(MemoryStream data)
        {
            ushort length = readUShort(data);
            byte[] bytes = new byte[length];
            // The string bytes are read directly instead of through readBytes, because readBytes
            // would reverse them on little-endian hosts and scramble the text.
            if (data.Read(bytes, 0, length) < length)
            {
                throw new EndOfStreamException();
            }
            return Encoding.UTF8.GetString(bytes);
        }

        public static void readLoop<T>(MemoryStream data, List<T> list, Func<MemoryStream, T> read)
        {
            // The count is a single unsigned byte, so a list holds 0 to 255 items; they are
            // appended to the caller's list, which is not cleared first.
            byte length = readUByte(data);
            for (int i = 0; i < length; i++)
            {
                list.Add(read(data));
            }
        }

        public static void writeUByte(MemoryStream data, byte value)
        {
            // A single byte has no order to flip, so it skips writeBytes.
            data.WriteByte(value);
        }

        public static void writeBool(MemoryStream data, bool value)
        {
            data.WriteByte(value ? (byte)1 : (byte)0);
        }

        public static void writeShort(MemoryStream data, short value)
        {
            writeBytes(data, BitConverter.GetBytes(value));
        }

        public static void writeUShort(MemoryStream data, ushort value)
        {
            writeBytes(data, BitConverter.GetBytes(value));
        }

        public static void writeInt(MemoryStream data, int value)
        {
            writeBytes(data, BitConverter.GetBytes(value));
        }

        public static void writeUInt(MemoryStream data, uint value)
        {
            writeBytes(data, BitConverter.GetBytes(value));
        }

        public static void writeString(MemoryStream data, string value)
        {
            // A null string is written as a zero-length prefix with no bytes.
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            // The prefix counts UTF-8 bytes, not characters; for example, two characters of three
            // bytes each give a prefix of 6.
            writeUShort(data, (ushort)bytes.Length);
            data.Write(bytes, 0, bytes.Length);
        }

        public static void writeLoop<T>(MemoryStream data, IList<T> list, Action<MemoryStream, T> write)
        {
            // Callers must keep lists to 255 items or fewer, the most a one-byte count can hold.
            writeUByte(data, (byte)list.Count);
            foreach (T item in list)
            {
                write(data, item);
            }
        }
    }
}
