using System.Collections;
using System.Collections.Generic;
using System.IO;
using com.game.start;
using UnityEngine;

public delegate void UpdateFinish();

/// <summary>
/// Brings the assets in Application.persistentDataPath up to date with the resource server: its
/// file list (first line the version, then one "name md5 length" line per file) is compared with
/// the local one, and each file whose md5 differs is downloaded.
/// </summary>
public class ClientUpdate
{
    private const string FILE_LIST = "filelist.txt";

    private const string SETTINGS_FILE = "settings.txt";

    public static string localVersionStr = string.Empty;

    /// <summary>Bytes downloaded so far, shown by UpdateView.</summary>
    public static long downLoadSize;

    /// <summary>A value of the settings file: "key=value" lines, "#" starts a comment.</summary>
    public static string GetSetting(string key)
    {
        foreach (string line in File.ReadAllLines(SETTINGS_FILE))
        {
            if (line.StartsWith(key + "="))
            {
                return line.Substring(key.Length + 1).Trim();
            }
        }
        return string.Empty;
    }

    /// <summary>The local copy of an asset: its WWW url, or with isPath its file path.</summary>
    public static string GetLocalAssetBundlePath(string fileName, bool isPath)
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        return isPath ? path : "file://" + path;
    }

    /// <summary>With forceUpdate every file is downloaded again. finish runs once all are in.</summary>
    public static IEnumerator ClientStart(GameObject root, UpdateFinish finish, bool forceUpdate)
    {
        string updateUrl = GetSetting("updateUrl");
        string statsUrl = GetSetting("statsUrl");
        AppStart.StepLog(statsUrl, AppStart.START_STEP_ASSET_UPDATE_START);
        string localListPath = GetLocalAssetBundlePath(FILE_LIST, true);
        Dictionary<string, AssetFileDes> localFiles = ReadFileList(File.Exists(localListPath) ? File.ReadAllLines(localListPath) : new string[0]);

        AppStart.StepLog(statsUrl, AppStart.START_STEP_ASSET_UPDATE_SERVERGET_START);
        WWW listWWW = new WWW(updateUrl + FILE_LIST);
        yield return listWWW;
        if (listWWW.error != null)
        {
            Debug.LogError("update: no file list from " + updateUrl + ": " + listWWW.error);
            yield break;
        }
        AppStart.StepLog(statsUrl, AppStart.START_STEP_ASSET_UPDATE_SERVERGET_OVER);
        string[] serverList = listWWW.text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        foreach (AssetFileDes file in ReadFileList(serverList).Values)
        {
            AssetFileDes local;
            if (!forceUpdate && localFiles.TryGetValue(file.fileName, out local) && local.md5 == file.md5)
            {
                continue;
            }
            WWW fileWWW = new WWW(updateUrl + file.fileName);
            yield return fileWWW;
            if (fileWWW.error != null)
            {
                Debug.LogError("update: " + file.fileName + " not downloaded: " + fileWWW.error);
                yield break;
            }
            string path = GetLocalAssetBundlePath(file.fileName, true);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, fileWWW.bytes);
            downLoadSize += fileWWW.bytes.Length;
            localFiles[file.fileName] = file;
            WriteFileList(localListPath, localVersionStr, localFiles.Values);
        }
        localVersionStr = serverList.Length > 0 ? serverList[0].Trim() : string.Empty;
        WriteFileList(localListPath, localVersionStr, localFiles.Values);
        finish();
    }

    private static Dictionary<string, AssetFileDes> ReadFileList(string[] lines)
    {
        Dictionary<string, AssetFileDes> files = new Dictionary<string, AssetFileDes>();
        for (int i = 1; i < lines.Length; i++)
        {
            string[] words = lines[i].Trim().Split(' ');
            if (words.Length == 3)
            {
                files[words[0]] = new AssetFileDes(words[0], words[1], int.Parse(words[2]));
            }
        }
        return files;
    }

    private static void WriteFileList(string path, string version, IEnumerable<AssetFileDes> files)
    {
        List<string> lines = new List<string>();
        lines.Add(version);
        foreach (AssetFileDes file in files)
        {
            lines.Add(file.fileName + " " + file.md5 + " " + file.length);
        }
        File.WriteAllLines(path, lines);
    }
}
