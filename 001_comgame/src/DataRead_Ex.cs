/*
 * Decodes count-prefixed arrays from a MemoryStream by calling proto_util readers one after
 * another. Every method first reads one unsigned byte as the element count, then reads that many
 * elements, so an array holds at most 255 items. The two-dimensional versions repeat this per row,
 * and each row carries its own count byte. All methods read forward from the stream's current
 * position, so callers must call them in the same order the values were written.
 */
using System.IO;
using Proto;

class DataRead_Ex
{
    /// <summary>
    /// Example: a count byte of 3 followed by three encoded bools yields a three-element array, and
    /// the stream is left just after the third value.
    /// </summary>
    public static bool[] readLoopBool(MemoryStream data)
    {
        // Being a byte, the count ranges from 0 to 255; a count of 0 skips the loop and returns an
        // empty array without reading anything more.
        byte length = proto_util.readUByte(data);
        bool[] value = new bool[length];
        for (int i = 0; i < length; i++)
        {
            value[i] = proto_util.readBool(data);
        }
        return value;
    }
    /// <summary>
    /// Each string is read whole by proto_util.readString before the next one starts, so element
    /// order in the array matches order in the stream.
    /// </summary>
    public static string[] readLoopString(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        string[] value = new string[length];
        for (int i = 0; i < length; i++)
        {
            value[i] = proto_util.readString(data);
        }
        return value;
    }
    /// <summary>
    /// Elements are read one at a time with readUByte rather than as a block, keeping the same
    /// per-element pattern as the other readers.
    /// </summary>
    public static byte[] readLoopByte(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        byte[] value = new byte[length];
        for (int i = 0; i < length; i++)
        {
            value[i] = proto_util.readUByte(data);
        }
        return value;
    }
    public static short[] readLoopShort(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        short[] value = new short[length];
        for (int i = 0; i < length; i++)
        {
            value[i] = proto_util.readShort(data);
        }
        return value;
    }
    public static int[] readLoopInt(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        int[] value = new int[length];
        for (int i = 0; i < length; i++)
        {
            value[i] = proto_util.readInt(data);
        }
        return value;
    }
    public static ushort[] readLoopUShort(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        ushort[] value = new ushort[length];
        for (int i = 0; i < length; i++)
        {
            value[i] = proto_util.readUShort(data);
        }
        return value;
    }
    public static uint[] readLoopUInt(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        uint[] value = new uint[length];
        for (int i = 0; i < length; i++)
        {
            value[i] = proto_util.readUInt(data);
        }
        return value;
    }
    /// <summary>
    /// Worked example: outer count 2, then a row count of 3 with three bools, then a row count of
    /// 0, gives [[a, b, c], []]; rows may differ in length.
    /// </summary>
    public static bool[][] readLoopBool2(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        bool[][] value = new bool[length][];
        for (int i = 0; i < length; i++)
        {
            // Read inside the outer loop, so each row's count sits directly before that row's own
            // elements rather than all counts being grouped at the front.
            byte length_size = proto_util.readUByte(data);
            value[i] = new bool[length_size];
            for (int j = 0; j < length_size; j++)
            {
                value[i][j] = proto_util.readBool(data);
            }
        }
        return value;
    }
    public static string[][] readLoopString2(MemoryStream data)
    {
        // The outer count limits the number of rows to 255, and each row's own count byte limits
        // its strings to 255.
        byte length = proto_util.readUByte(data);
        string[][] value = new string[length][];
        for (int i = 0; i < length; i++)
        {
            byte length_size = proto_util.readUByte(data);
            value[i] = new string[length_size];
            for (int j = 0; j < length_size; j++)
            {
                value[i][j] = proto_util.readString(data);
            }
        }
        return value;
    }
    public static byte[][] readLoopByte2(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        byte[][] value = new byte[length][];
        for (int i = 0; i < length; i++)
        {
            byte length_size = proto_util.readUByte(data);
            value[i] = new byte[length_size];
            for (int j = 0; j < length_size; j++)
            {
                value[i][j] = proto_util.readUByte(data);
            }
        }
        return value;
    }
    public static short[][] readLoopShort2(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        short[][] value = new short[length][];
        for (int i = 0; i < length; i++)
        {
            byte length_size = proto_util.readUByte(data);
            value[i] = new short[length_size];
            for (int j = 0; j < length_size; j++)
            {
                value[i][j] = proto_util.readShort(data);
            }
        }
        return value;
    }
    public static int[][] readLoopInt2(MemoryStream data)
    {
        // The same layout as the other two-dimensional readers: one outer count, then a count and
        // its elements for each row in turn.
        byte length = proto_util.readUByte(data);
        int[][] value = new int[length][];
        for (int i = 0; i < length; i++)
        {
            byte length_size = proto_util.readUByte(data);
            value[i] = new int[length_size];
            for (int j = 0; j < length_size; j++)
            {
                value[i][j] = proto_util.readInt(data);
            }
        }
        return value;
    }
    public static ushort[][] readLoopUShort2(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        ushort[][] value = new ushort[length][];
        for (int i = 0; i < length; i++)
        {
            byte length_size = proto_util.readUByte(data);
            value[i] = new ushort[length_size];
            for (int j = 0; j < length_size; j++)
            {
                value[i][j] = proto_util.readUShort(data);
            }
        }
        return value;
    }
    public static uint[][] readLoopUInt2(MemoryStream data)
    {
        byte length = proto_util.readUByte(data);
        uint[][] value = new uint[length][];
        for (int i = 0; i < length; i++)
        {
            byte length_size = proto_util.readUByte(data);
            value[i] = new uint[length_size];
            for (int j = 0; j < length_size; j++)
            {
                value[i][j] = proto_util.readUInt(data);
            }
        }
        return value;
    }
}
