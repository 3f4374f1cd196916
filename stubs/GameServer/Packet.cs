// Stand-in for the game's servers (not rebuilt): the packets of the game protocol. A packet is an
// int32 big-endian length of what follows, then the module byte, the command byte and the body.
// Body primitives are big-endian; a string is a ushort UTF-8 byte length and the bytes; a list is
// its count as one byte and then the items.
using System.IO;
using System.Text;

/// <summary>Reads the primitives of a request body, in order; EndOfStreamException past its end.</summary>
public class PacketReader
{
    private readonly byte[] data;
    private int position;

    public PacketReader(byte[] data)
    {
        this.data = data;
    }

    /// <summary>Steps over the next count bytes and returns where they start.</summary>
    private int Take(int count)
    {
        if (position + count > data.Length)
        {
            throw new EndOfStreamException();
        }
        position += count;
        return position - count;
    }

    /// <summary>The next count bytes as a big-endian unsigned number.</summary>
    private uint Number(int count)
    {
        uint value = 0;
        for (int start = Take(count), i = start; i < start + count; i++)
        {
            value = (value << 8) | data[i];
        }
        return value;
    }

    public byte Byte()
    {
        return (byte)Number(1);
    }

    public ushort UShort()
    {
        return (ushort)Number(2);
    }

    public uint UInt()
    {
        return Number(4);
    }

    public string String()
    {
        int length = UShort();
        return Encoding.UTF8.GetString(data, Take(length), length);
    }
}

/// <summary>Writes one packet to send: the module and command, then the body's primitives.</summary>
public class PacketWriter
{
    private readonly MemoryStream body = new MemoryStream();

    public readonly byte Module;
    public readonly byte Command;

    public PacketWriter(byte module, byte command)
    {
        Module = module;
        Command = command;
    }

    /// <summary>Writes value as a big-endian number of count bytes.</summary>
    public PacketWriter Number(long value, int count)
    {
        for (int shift = (count - 1) * 8; shift >= 0; shift -= 8)
        {
            body.WriteByte((byte)(value >> shift));
        }
        return this;
    }

    public PacketWriter Byte(long value)
    {
        return Number(value, 1);
    }

    public PacketWriter UShort(long value)
    {
        return Number(value, 2);
    }

    public PacketWriter UInt(long value)
    {
        return Number(value, 4);
    }

    public PacketWriter String(string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
        UShort(bytes.Length);
        body.Write(bytes, 0, bytes.Length);
        return this;
    }

    /// <summary>The whole packet: length, module, command and body.</summary>
    public byte[] ToArray()
    {
        PacketWriter packet = new PacketWriter(0, 0).UInt(body.Length + 2).Byte(Module).Byte(Command);
        body.WriteTo(packet.body);
        return packet.body.ToArray();
    }
}
