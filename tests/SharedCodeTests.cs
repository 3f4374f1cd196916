/*
 * Tests code shared by the game and its launcher: BatchLoader loading bundles and textures, the
 * DataRead_Ex readers against the proto_util writers, and the road link table. The loader test
 * writes small bundle files and a texture file under persistentDataPath/Test. It then checks that
 * textures land on the loaded copy and not on the cached original. The read test writes every kind
 * into one stream, noting a method name and an expected value for each write. It then reads them
 * back in the same order and checks that the stream is used up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.game;
using com.game.data;
using com.game.manager;
using Proto;
using UnityEngine;
using Xunit;

public class SharedCodeTests
{
    [Fact]
    public void BatchLoaderLoadsBatchesAndTexturesUnitModels()
    {
        Game.ResetState();
        string dir = Path.Combine(Application.persistentDataPath, "Test");
        Directory.CreateDirectory(dir);
        // The two lines become children 0 and 1, each carrying the SkinnedMeshRenderer that
        // MainTex reads.
        File.WriteAllText(Path.Combine(dir, "Unit.assetbundle"), "body SkinnedMeshRenderer\nweapon SkinnedMeshRenderer\n");
        // Unit2 is a second bundle with the same content, so the batch below has two bundles to
        // wait for.
        File.Copy(Path.Combine(dir, "Unit.assetbundle"), Path.Combine(dir, "Unit2.assetbundle"), true);
        File.WriteAllBytes(Path.Combine(dir, "Unit.png"), new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });

        GameObject unit = null;
        BatchLoader.LoadUnit("Test/Unit.assetbundle", "Test/Unit.png", (go) => unit = go);
        Game.RunUntil(() => unit != null, "the unit");
        GameObject cached = AssetManager.Instance.TryGetCache("Test/Unit.assetbundle");
        // LoadUnit hands back a copy and not the cached object, so the texture set on the copy
        // leaves the cache untouched.
        Assert.NotSame(cached, unit);
        Assert.IsType<Texture>(MainTex(unit, 1));
        // Only child 1 gets the texture; child 0 has none.
        Assert.Null(MainTex(unit, 0));
        Assert.Null(MainTex(cached, 1));

        GameObject model = (GameObject)UnityEngine.Object.Instantiate(cached);
        UnityEngine.Object map = null;
        // The object passed to the callback is the same texture that is set on the given
        // instance's child 1.
        BatchLoader.loadModelTexture(model, "Test/Unit.png", (tex) => map = tex);
        Game.RunUntil(() => map != null, "the model texture");
        Assert.Same(map, MainTex(model, 1));

        int calls = 0;
        bool allIn = false;
        BatchLoader.Load(new List<string> { "Test/Unit.assetbundle", "Test/Unit.png", "Test/Unit2.assetbundle" }, () =>
        {
            calls++;
            allIn = AssetManager.Instance.TryGetCache("Test/Unit2.assetbundle") != null;
        });
        Game.RunUntil(() => calls > 0, "the batch callback");
        // Five more frames give a second callback the chance to run and be counted.
        Game.RunFrames(5);
        Assert.Equal(1, calls);
        // allIn shows that the callback ran only after Unit2 was cached.
        Assert.True(allIn, "called back before the last load");
        UnityEngine.Object.Destroy(unit);
        UnityEngine.Object.Destroy(model);
    }

    [Fact]
    public void DataReadExReadsBackEachLoopKindProtoUtilWrites()
    {
        MemoryStream data = new MemoryStream();
        List<object[]> written = new List<object[]>();
        Write(data, written, "Bool", proto_util.writeBool, new[] { true, false }, new[] { new[] { false }, new bool[0] });
        Write(data, written, "String", proto_util.writeString, new[] { "王城", "" }, new[] { new[] { "a", "bc" } });
        Write(data, written, "Byte", proto_util.writeUByte, new byte[] { 0, 255 }, new[] { new byte[] { 7 }, new byte[] { 128, 1 } });
        Write(data, written, "Short", proto_util.writeShort, new short[] { -300, 32767 }, new[] { new short[] { -1 } });
        Write(data, written, "Int", proto_util.writeInt, new[] { -70000, 1 }, new[] { new[] { int.MinValue }, new[] { 2, 3 } });
        Write(data, written, "UShort", proto_util.writeUShort, new ushort[] { 65535, 10001 }, new[] { new ushort[] { 300 } });
        Write(data, written, "UInt", proto_util.writeUInt, new[] { 4000000000u }, new[] { new uint[0], new[] { 11012u } });
        data.Position = 0;
        // DataRead_Ex is looked up by name in the game's assembly, so its readers are called by
        // reflection.
        Type reader = typeof(Main).Assembly.GetType("DataRead_Ex");
        foreach (object[] pair in written)
        {
            // The readers run in the order the values were written, each taking its part of the
            // shared stream.
            Assert.Equal(pair[1], reader.GetMethod((string)pair[0]).Invoke(null, new object[] { data }));
        }
        // The stream position must reach its length, so the readers consume exactly what was
        // written.
        Assert.Equal(data.Length, data.Position);
    }

    [Fact]
    public void RoadLinksGiveTheWaypointsBetweenMaps()
    {
        Dictionary<string, List<uint>> links = RoadLinkData.GetRoadLinks();
        // There are 26 links keyed "from_to", and each list ends with the destination map: 10000
        // to 11007 goes by 10001, then 11007.
        Assert.Equal(26, links.Count);
        Assert.Equal(new uint[] { 10001 }, links["10000_10001"]);
        Assert.Equal(new uint[] { 10001, 11007 }, links["10000_11007"]);
        Assert.Equal(new uint[] { 10000, 11006 }, links["10001_11006"]);
        Assert.Equal(new uint[] { 11012 }, links["10001_11012"]);
    }

    private static UnityEngine.Object MainTex(GameObject model, int child)
    {
        return model.transform.GetChild(child).GetComponent<SkinnedMeshRenderer>().materials[0].GetTexture("_MainTex");
    }

    /// <summary>Writes a list and a list of lists of one kind, and notes the DataRead_Ex readers and what they must give.</summary>
    private static void Write<T>(MemoryStream data, List<object[]> written, string kind, Action<MemoryStream, T> write, T[] loop, T[][] loop2)
    {
        proto_util.writeLoop(data, loop, write);
        // The nested form writes each inner list with writeLoop inside an outer writeLoop,
        // straight after the flat list in the same stream.
        proto_util.writeLoop(data, loop2, (stream, row) => proto_util.writeLoop(stream, row, write));
        written.Add(new object[] { "readLoop" + kind, loop });
        // Readers are named readLoop plus the kind, with "2" for the nested form, for example
        // readLoopInt2.
        written.Add(new object[] { "readLoop" + kind + "2", loop2 });
    }
}
