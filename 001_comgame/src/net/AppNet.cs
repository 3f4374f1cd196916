/*
 * Routes incoming server messages to registered callbacks and owns the single shared game-server
 * connection. gameNet.connect starts a connect coroutine. On success it starts the receive loop,
 * with main.dispatch as the sink, before it reports to the caller. Each packet that arrives is
 * then looked up by module and command in the static handler table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.game.manager;
using com.net;
using com.net.interfaces;
using UnityEngine;

namespace AppNet
{
    /// <summary>The message handlers, by key module * 256 + command.</summary>
    public class main
    {
        private static readonly Dictionary<string, Action<INetData>> handlers = new Dictionary<string, Action<INetData>>();

        public static void addCMD(string cmd, Action<INetData> handler)
        {
            // Assignment replaces any handler already registered under the key, so each key holds
            // at most one handler.
            handlers[cmd] = handler;
        }

        public static void dispatch(NetData data)
        {
            Action<INetData> handler;
            // module and cmd are bytes, so module * 256 + cmd is unique for each pair; for
            // example, module 29 with cmd 5 gives the key "7429".
            if (!handlers.TryGetValue((data.module * 256 + data.cmd).ToString(), out handler))
            {
                Debug.LogWarning("no handler for " + data.module + "_" + data.cmd);
                return;
            }
            // Catching here stops an exception in one handler from ending the receive loop that
            // called dispatch, so later packets still arrive.
            try
            {
                handler(data);
            }
            catch (Exception e)
            {
                Debug.LogError("handling " + data.module + "_" + data.cmd + ": " + e);
            }
        }
    }

    /// <summary>The connection to the chosen game server.</summary>
    public class gameNet
    {
        private static readonly SocketClient client = new SocketClient();

        public static void connect(string ip, int port, Action<bool> callback)
        {
            CoroutineManager.StartCoroutine(client.Connect(ip, port, (ok) =>
            {
                if (ok)
                {
                    // Reading starts only after a successful connect, and before the caller's
                    // callback runs.
                    CoroutineManager.StartCoroutine(client.Receive(main.dispatch), true);
                }
                callback(ok);
            }), true);
        }

        public static void send(MemoryStream stream, byte module, byte cmd)
        {
            if (!client.Connected)
            {
                Debug.LogError("not connected: " + module + "_" + cmd + " not sent");
                return;
            }
            client.Send(module, cmd, stream);
        }
    }
}
