using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using com.game;
using com.game.module.login;
using Com.Game.Module.Maininterface;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game the tests play, doing the engine's part as stubs/Player does: in a folder of its own
/// with a settings.txt on free ports, against one game server stand-in, the assets downloaded once.
/// </summary>
public static class Game
{
    public static readonly string Root;
    public static readonly GameServer Server;
    private static bool started;

    static Game()
    {
        Root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(Root, "Game.slnx")))
        {
            Root = Path.GetDirectoryName(Root.TrimEnd('/'));
        }
        string run = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(run);
        TcpListener http = new TcpListener(IPAddress.Loopback, 0);
        TcpListener game = new TcpListener(IPAddress.Loopback, 0);
        http.Start();
        game.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)http.LocalEndpoint).Port;
        File.WriteAllLines(Path.Combine(run, "settings.txt"), new string[]
        {
            "persistentDataPath=persistent",
            "updateUrl=" + url + "/res/",
            "statsUrl=" + url + "/load_step",
            "hosts=127.0.0.1:" + ((IPEndPoint)http.LocalEndpoint).Port + " stats.example:8001 stats-intl.example:8001",
            "sdkType=100000",
            "apkVersion=2",
            "serverListUrl=" + url + "/serverlist.xml",
            "loginedServerListUrl=" + url + "/logined?account={0}",
            "host=127.0.0.1",
            "httpPort=" + ((IPEndPoint)http.LocalEndpoint).Port,
            "gamePort=" + ((IPEndPoint)game.LocalEndpoint).Port,
            "resourceDir=" + Path.Combine(Root, "001_comgame/res"),
            "stateFile=" + Path.Combine(Root, "stubs/GameServer/state.json"),
        });
        http.Stop();
        game.Stop();
        Directory.SetCurrentDirectory(run);
        Server = GameServer.Start();
        AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
        {
            Server.Stop();
            Directory.Delete(run, true);
        };
    }

    /// <summary>Runs frames until done, and fails the test if it never is.</summary>
    public static void RunUntil(Func<bool> done, string what)
    {
        for (int i = 0; i < 2000 && !done(); i++)
        {
            PlayerLoop.RunFrame();
            Thread.Sleep(2);
        }
        Assert.True(done(), "timed out waiting for " + what);
    }

    /// <summary>Runs frames for a while, so that what was going to arrive has arrived.</summary>
    public static void RunFrames(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.RunFrame();
            Thread.Sleep(2);
        }
    }

    public static T Find<T>(string path) where T : Component
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "no GameObject " + path);
        return go.GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Find<UILabel>(path).text;
    }

    /// <summary>The singleton Instance of a main-code type that is internal to its assembly.</summary>
    public static object Internal(string typeName)
    {
        return typeof(Main).Assembly.GetType(typeName)
            .GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
    }

    /// <summary>A click, as the player's touch would send it.</summary>
    public static void Click(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "no GameObject " + path);
        go.SendMessage("OnClick");
    }

    /// <summary>The T of each active child of a grid, in order.</summary>
    public static List<T> Rows<T>(string gridPath) where T : Component
    {
        List<T> rows = new List<T>();
        foreach (Transform child in GameObject.Find(gridPath).transform)
        {
            if (child.gameObject.activeSelf && child.GetComponent<T>() != null)
            {
                rows.Add(child.GetComponent<T>());
            }
        }
        return rows;
    }

    /// <summary>Downloads the assets and starts the main code, once: the login view shows the default server.</summary>
    public static void Start()
    {
        if (started)
        {
            return;
        }
        started = true;
        bool updated = false;
        MonoBehaviour runner = new GameObject("TestRunner").AddComponent<MonoBehaviour>();
        runner.StartCoroutine(ClientUpdate.ClientStart(runner.gameObject, () => updated = true, false));
        RunUntil(() => updated, "the asset update");
        new GameObject("Main").AddComponent<Main>();
        RunUntil(() => LoginView.Instance.Info != null, "the login view with a server");
    }

    /// <summary>Logs in with the state's role, once: the main interface opens.</summary>
    public static void LogIn()
    {
        Start();
        if (!MainInterfaceView.Instance.IsOpened)
        {
            Click("UIRoot/LoginView/btn_enter");
            RunUntil(() => GameObject.Find("UIRoot/MainInterfaceView") != null, "the main interface");
        }
    }

    /// <summary>Puts the server's state back as its file has it, then changes it.</summary>
    public static void ResetState(Action<JsonData> change = null)
    {
        lock (Server.Lock)
        {
            Server.State = JsonMapper.ToObject(File.ReadAllText(Path.Combine(Root, "stubs/GameServer/state.json")));
            if (change != null)
            {
                change(Server.State);
            }
        }
    }
}
