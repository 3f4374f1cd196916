using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.Plugins.SDKManager;
using com.game;
using com.game.start;
using LitJson;
using UnityEngine;
using Xunit;

public class LauncherTests
{
    [Fact]
    public void StartDownloadsEverythingAndLoadsTheCodeLaterStartsFetchOnlyWhatChanged()
    {
        Game.ResetState();
        string dir = Application.persistentDataPath;
        Directory.Delete(dir, true);
        Directory.CreateDirectory(dir);
        Dictionary<string, int> files = new WWW(Game.Server.HttpAddress + "res/filelist.txt").text
            .Split('\n').Skip(1).Select(line => line.Split(' ')).ToDictionary(words => words[0], words => int.Parse(words[2]));
        long size = ClientUpdate.downLoadSize;
        try
        {
            // An empty folder on a store channel: the whole list comes down, the channel adds UpdateDataManager
            // with the platform's apk version, and every start step reaches the stats server, the fixed hosts' too.
            GameObject first = StartMain("001005");
            Assert.Equal(size + files.Values.Sum(), ClientUpdate.downLoadSize);
            foreach (KeyValuePair<string, int> file in files)
            {
                Assert.Equal(file.Value, new FileInfo(Path.Combine(dir, file.Key)).Length);
            }
            Assert.NotNull(first.GetComponent<UpdateDataManager>());
            Assert.Equal("2", AppStart.versionCode);
            Game.RunUntil(() => Steps().Count == 5, "steps 8001-8005 at the stats server");
            Assert.Equal(new long[] { 8001, 8002, 8003, 8004, 8005 }, Steps().OrderBy(step => step));

            // A second start on another channel: nothing comes down.
            GameObject second = StartMain(SDKChannelConstants.SDK_NOSDK);
            Assert.Equal(size + files.Values.Sum(), ClientUpdate.downLoadSize);
            Assert.Null(second.GetComponent<UpdateDataManager>());

            // One asset the local list holds in an older version: only that one comes down.
            string name = "UI/Login/LoginView.assetbundle";
            string list = Path.Combine(dir, "filelist.txt");
            File.WriteAllLines(list, File.ReadAllLines(list).Select(line => line.StartsWith(name + " ") ? name + " old 3" : line));
            File.WriteAllText(Path.Combine(dir, name), "old");
            Assert.True(Update());
            Assert.Equal(size + files.Values.Sum() + files[name], ClientUpdate.downLoadSize);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Game.Root, "001_comgame/res", name)), File.ReadAllBytes(Path.Combine(dir, name)));
        }
        finally
        {
            AppStart.SDKType = null;
        }
    }

    [Fact]
    public void UpdateWithTheResourceServerDownLogsTheFailureAndDoesNotFinish()
    {
        Game.ResetState();
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        closed.Stop();
        // Game.Server cannot be replaced, so the update is pointed at a port where no server listens.
        string down = "updateUrl=http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/";
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        TextWriter synced = TextWriter.Synchronized(log);
        Console.SetOut(synced);
        try
        {
            Settings.With("updateUrl=" + Game.Server.HttpAddress, down, () => Assert.False(Update()));
        }
        finally
        {
            Console.SetOut(console);
        }
        lock (synced)
        {
            Assert.Contains("[error] update: no file list from http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port, log.ToString());
        }
    }

    /// <summary>A start as the engine does it, the platform giving the channel of the settings: main code loaded, then its GameObject destroyed at once.</summary>
    private static GameObject StartMain(string channel)
    {
        AppStart.MainAssembly = null;
        GameObject go = new GameObject("AppStart");
        go.AddComponent<AppStart>();
        Settings.With("sdkType=" + SDKChannelConstants.SDK_NOSDK, "sdkType=" + channel, () => Game.RunFrames(1));
        Assert.Equal(channel, AppStart.SDKType);
        Game.RunUntil(() => AppStart.MainAssembly != null && go.GetComponent(AppStart.MainAssembly.GetType("com.game.Main")) != null, "com.game.Main");
        // The game's own Main runs already: this copy must never start.
        UnityEngine.Object.Destroy(go);
        Assert.Equal("Assembly-CSharp", AppStart.MainAssembly.GetName().Name);
        Assert.NotSame(typeof(Main).Assembly, AppStart.MainAssembly);
        return go;
    }

    /// <summary>Runs an update as Game.Start does, to its end: whether it called its finish.</summary>
    private static bool Update()
    {
        bool finished = false;
        bool ended = false;
        MonoBehaviour runner = new GameObject("UpdateRunner").AddComponent<MonoBehaviour>();
        runner.StartCoroutine(Run(ClientUpdate.ClientStart(runner.gameObject, () => finished = true, false), () => ended = true));
        Game.RunUntil(() => ended, "the end of the update");
        UnityEngine.Object.Destroy(runner.gameObject);
        return finished;
    }

    private static IEnumerator Run(IEnumerator routine, Action end)
    {
        yield return routine;
        end();
    }

    private static List<long> Steps()
    {
        lock (Game.Server.Lock)
        {
            JsonData steps = Game.Server.State.ContainsKey("loadSteps") ? Game.Server.State["loadSteps"] : new JsonData();
            return steps.IsArray ? steps.Cast<JsonData>().Select(step => long.Parse(step.ToString())).ToList() : new List<long>();
        }
    }
}

/// <summary>A line of the run's settings.txt changed while run runs.</summary>
public static class Settings
{
    public static void With(string from, string to, Action run)
    {
        string settings = File.ReadAllText("settings.txt");
        Assert.Contains(from, settings);
        File.WriteAllText("settings.txt", settings.Replace(from, to));
        try
        {
            run();
        }
        finally
        {
            File.WriteAllText("settings.txt", settings);
        }
    }
}
