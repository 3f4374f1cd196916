// Stand-in for the game's servers (not rebuilt): starts and stops the HTTP and TCP listeners on
// the settings' host, and holds the state loaded from the state file and the config tables that
// the answers are computed from. The state changes in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LitJson;

public partial class GameServer
{
    /// <summary>The live state; take Lock while reading or changing it.</summary>
    public JsonData State;

    /// <summary>Taken by every request handler while it uses State.</summary>
    public readonly object Lock = new object();

    private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
    private JsonData giftTable;
    private JsonData investmentTable;
    private HttpListener http;
    private TcpListener tcp;
    private readonly List<TcpClient> clients = new List<TcpClient>();
    private volatile bool stopping;

    /// <summary>The HTTP listener's address, as http://host:port/.</summary>
    public string HttpAddress
    {
        get { return "http://" + settings["host"] + ":" + settings["httpPort"] + "/"; }
    }

    /// <summary>The game protocol's address, as host:port.</summary>
    public string GameAddress
    {
        get { return settings["host"] + ":" + settings["gamePort"]; }
    }

    private string ResourceDir
    {
        get { return Path.GetFullPath(settings["resourceDir"]); }
    }

    /// <summary>
    /// Reads settings.txt from the current folder, loads the state file and the config tables,
    /// and starts both listeners on background threads.
    /// </summary>
    public static GameServer Start()
    {
        GameServer server = new GameServer();
        foreach (string line in File.ReadAllLines("settings.txt"))
        {
            string[] pair = line.Split('#')[0].Split('=', 2);
            if (pair.Length == 2)
            {
                server.settings[pair[0].Trim()] = pair[1].Trim();
            }
        }
        server.State = JsonMapper.ToObject(File.ReadAllText(server.settings["stateFile"]));
        server.giftTable = server.ReadTable("SysGiftVo");
        server.investmentTable = server.ReadTable("SysInvestmentVo");
        server.http = new HttpListener();
        server.http.Prefixes.Add(server.HttpAddress);
        server.http.Start();
        server.tcp = new TcpListener(IPAddress.Parse(server.settings["host"]), int.Parse(server.settings["gamePort"]));
        server.tcp.Start();
        server.Background(server.ServeHttp);
        server.Background(server.AcceptClients);
        return server;
    }

    /// <summary>Stops both listeners and closes every client socket.</summary>
    public void Stop()
    {
        stopping = true;
        http.Close();
        tcp.Stop();
        lock (clients)
        {
            foreach (TcpClient client in clients)
            {
                client.Close();
            }
            clients.Clear();
        }
    }

    private void Background(ThreadStart work)
    {
        Thread thread = new Thread(work);
        thread.IsBackground = true;
        thread.Start();
    }

    private static void Log(string line)
    {
        Console.WriteLine(line);
    }

    private static long Now()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>The rows of the config table Data/{name}.json under resourceDir; none where it is missing.</summary>
    private JsonData ReadTable(string name)
    {
        string path = Path.Combine(ResourceDir, "Data", name + ".json");
        return File.Exists(path) ? JsonMapper.ToObject(File.ReadAllText(path)) : JsonMapper.ToObject("[]");
    }

    /// <summary>The needs ("type") of a gift list's gifts in file order: the gift of index i (from 1) is at i - 1.</summary>
    private List<long> Gifts(long list)
    {
        return giftTable.Cast<JsonData>().Where(gift => Num(gift, "id") == list).Select(gift => Num(gift, "type")).ToList();
    }

    /// <summary>A member of a JSON object, or null where it or the object is missing.</summary>
    private static JsonData Get(JsonData obj, string key)
    {
        return obj != null && obj.IsObject && obj.ContainsKey(key) ? obj[key] : null;
    }

    /// <summary>A JSON number (or bool, or numeric string) as a long; 0 for null.</summary>
    private static long Num(JsonData value)
    {
        return value == null ? 0 : value.IsInt ? (int)value : value.IsLong ? (long)value : value.IsDouble ? (long)(double)value
            : value.IsBoolean ? ((bool)value ? 1 : 0) : value.IsString ? long.Parse((string)value) : 0;
    }

    private static long Num(JsonData obj, string key)
    {
        return Num(Get(obj, key));
    }

    private static string Text(JsonData obj, string key)
    {
        JsonData value = Get(obj, key);
        return value == null ? string.Empty : value.IsString ? (string)value : value.ToString();
    }

    /// <summary>The member key of parent, set there first to empty (blank "[]" or "{}") where it is missing or of another kind.</summary>
    private static JsonData At(JsonData parent, string key, string blank)
    {
        JsonData value = Get(parent, key);
        JsonData empty = JsonMapper.ToObject(blank);
        if (value == null || value.GetJsonType() != empty.GetJsonType())
        {
            parent[key] = value = empty;
        }
        return value;
    }

    /// <summary>The first item of an array that equals value, or whose member key does; null where none.</summary>
    private static JsonData Find(JsonData array, string key, long value)
    {
        return array == null ? null : array.Cast<JsonData>().FirstOrDefault(item => Num(key == null ? item : Get(item, key)) == value);
    }
}
