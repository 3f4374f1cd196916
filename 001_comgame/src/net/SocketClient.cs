/*
 * Frames requests onto a TCP stream and splits the incoming bytes back into messages, driven by
 * coroutines so no frame waits on the network. Connect replaces any earlier connection. Receive
 * then runs each frame: it copies what the socket holds into the received buffer and takes whole
 * packets from NextPacket until none are left, passing each one to dispatch. Bytes of an
 * unfinished packet stay buffered for the next frame. Send writes synchronously and needs a
 * finished Connect first, since that is where stream is set.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using com.net.interfaces;
using Proto;
using UnityEngine;

namespace com.net
{
    public class NetData : INetData
    {
        public byte module;
        public byte cmd;
        private readonly byte[] body;

        public NetData(byte module, byte cmd, byte[] body)
        {
            this.module = module;
            this.cmd = cmd;
            this.body = body;
        }

        /// <summary>
        /// Each call wraps the same body in a new stream at position 0, so every reader decodes
        /// from the first body byte.
        /// </summary>
        public MemoryStream GetMemoryStream()
        {
            return new MemoryStream(body);
        }
    }

    /// <summary>
    /// The TCP connection to the game server. A packet is its length (an int counting what
    /// follows), the module, the command and the body. What arrives is read each frame, so every
    /// message is handled on the main thread.
    /// </summary>
    public class SocketClient
    {
        private TcpClient client;
        private NetworkStream stream;
        private MemoryStream received = new MemoryStream();

        public bool Connected
        {
            get { return client != null && client.Connected; }
        }

        public IEnumerator Connect(string ip, int port, Action<bool> callback)
        {
            // Drops any earlier client first; a Receive loop still bound to it sees the client
            // change and stops.
            Close();
            client = new TcpClient();
            Task connecting = client.ConnectAsync(ip, port);
            // Yields one frame at a time instead of blocking on the task.
            while (!connecting.IsCompleted)
            {
                yield return null;
            }
            if (connecting.IsFaulted)
            {
                Debug.LogError("connect " + ip + ":" + port + " failed: " + connecting.Exception.GetBaseException().Message);
                Close();
                callback(false);
                yield break;
            }
            stream = client.GetStream();
            // A fresh buffer, so bytes left over from an earlier connection are never parsed as
            // part of this one.
            received = new MemoryStream();
            callback(true);
        }

        public void Send(byte module, byte cmd, MemoryStream body)
        {
            MemoryStream packet = new MemoryStream();
            // The length counts the module and command bytes plus the body; for example, a 3-byte
            // body gives 5, and 9 bytes go out in total.
            proto_util.writeInt(packet, (int)body.Length + 2);
            proto_util.writeUByte(packet, module);
            proto_util.writeUByte(packet, cmd);
            // WriteTo copies the whole content of body, whatever its current Position is.
            body.WriteTo(packet);
            // GetBuffer can be longer than the data, so only packet.Length bytes are sent.
            stream.Write(packet.GetBuffer(), 0, (int)packet.Length);
        }

        /// <summary>Hands each whole packet that has arrived to dispatch, frame after frame, while connected.</summary>
        public IEnumerator Receive(Action<NetData> dispatch)
        {
            byte[] chunk = new byte[8192];
            // Remembers which client this loop serves, so a later Connect that swaps the client
            // ends the loop.
            TcpClient current = client;
            while (client == current && Connected)
            {
                // A socket that polls readable but has nothing available means the peer closed the
                // connection.
                if (client.Client.Poll(0, SelectMode.SelectRead) && client.Available == 0)
                {
                    Close();
                    break;
                }
                while (client.Available > 0)
                {
                    // Appends, because received always sits at its end, both when it is new and
                    // after NextPacket rebuilds it; Read is called only while Available is
                    // positive.
                    received.Write(chunk, 0, stream.Read(chunk, 0, chunk.Length));
                }
                NetData data;
                // Drains every complete packet this frame, so messages that arrived together are
                // all dispatched before the next yield.
                while ((data = NextPacket()) != null)
                {
                    dispatch(data);
                }
                yield return null;
            }
            // client is null only after Close ran, so a loop ended by a newer Connect logs
            // nothing.
            if (client == null)
            {
                Debug.LogError("disconnected from the game server");
            }
        }

        private NetData NextPacket()
        {
            if (received.Length < 4)
            {
                return null;
            }
            // Decodes from a copy, so an incomplete packet leaves received exactly as it was.
            MemoryStream all = new MemoryStream(received.ToArray());
            int length = proto_util.readInt(all);
            // For example, with 12 bytes buffered and a length of 5, 12 - 4 = 8 >= 5, so the
            // packet is taken and 3 bytes remain.
            if (all.Length - 4 < length)
            {
                return null;
            }
            byte module = proto_util.readUByte(all);
            byte cmd = proto_util.readUByte(all);
            byte[] body = new byte[length - 2];
            all.Read(body, 0, body.Length);
            // Rebuilds the buffer from the bytes after this packet; CopyTo leaves it positioned at
            // its end for the next append.
            received = new MemoryStream();
            all.CopyTo(received);
            return new NetData(module, cmd, body);
        }

        public void Close()
        {
            if (client != null)
            {
                // Closing the client and clearing the field is what ends the Receive loop at its
                // next check.
                client.Close();
                client = null;
            }
        }
    }
}
