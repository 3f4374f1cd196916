// Stand-in for the game's servers (not rebuilt): the HTTP side. The resource server (its file list
// and files under resourceDir), the server list, the servers an account has logged in on, and the
// start-step statistics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using LitJson;

public partial class GameServer
{
    private void ServeHttp()
    {
        while (!stopping)
        {
            HttpListenerContext context;
            try
            {
                context = http.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                Log("http " + context.Request.Url.AbsolutePath + " failed: " + e.Message);
            }
            finally
            {
                context.Response.Close();
            }
        }
    }

    private void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        string note = string.Empty;
        byte[] answer = null;
        if (path == "/res/filelist.txt")
        {
            answer = Encoding.UTF8.GetBytes(FileList());
        }
        else if (path.StartsWith("/res/"))
        {
            string file = Path.GetFullPath(Path.Combine(ResourceDir, Uri.UnescapeDataString(path.Substring(5))));
            if (file.StartsWith(ResourceDir + Path.DirectorySeparatorChar) && File.Exists(file))
            {
                answer = File.ReadAllBytes(file);
            }
        }
        else if (path == "/serverlist.xml")
        {
            answer = Encoding.UTF8.GetBytes(ServerList());
        }
        else if (path == "/logined")
        {
            lock (Lock)
            {
                answer = Encoding.UTF8.GetBytes("{\"result\":0,\"list\":" + At(State, "logined", "[]").ToJson() + "}");
            }
        }
        else if (path == "/load_step")
        {
            note = ", start step " + context.Request.QueryString["step"];
            lock (Lock)
            {
                At(State, "loadSteps", "[]").Add(long.Parse(context.Request.QueryString["step"]));
            }
            answer = Encoding.UTF8.GetBytes("ok");
        }
        context.Response.StatusCode = answer == null ? 404 : 200;
        Log("http " + path + " " + context.Response.StatusCode + note);
        if (answer != null)
        {
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
        }
    }

    /// <summary>The state's version, then "path md5 length" for each file under resourceDir.</summary>
    private string FileList()
    {
        List<string> lines = new List<string>();
        lock (Lock)
        {
            lines.Add(Text(State, "version"));
        }
        List<string> files = new List<string>(Directory.GetFiles(ResourceDir, "*", SearchOption.AllDirectories));
        files.Sort(StringComparer.Ordinal);
        foreach (string file in files)
        {
            if (Path.GetFileName(file) == "filelist.txt")
            {
                continue;
            }
            byte[] bytes = File.ReadAllBytes(file);
            string relative = Path.GetRelativePath(ResourceDir, file).Replace(Path.DirectorySeparatorChar, '/');
            lines.Add(relative + " " + Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant() + " " + bytes.Length);
        }
        return string.Join("\n", lines);
    }

    /// <summary>One server element per server of the state, in its order, all at host:gamePort.</summary>
    private string ServerList()
    {
        StringBuilder xml = new StringBuilder("<servers>\n");
        lock (Lock)
        {
            JsonData servers = At(State, "servers", "[]");
            for (int i = 0; i < servers.Count; i++)
            {
                JsonData server = servers[i];
                xml.AppendFormat("<server id=\"{0}\" name=\"{1}\" ip=\"{2}\" port=\"{3}\" state=\"{4}\" state_desc=\"{5}\" open_time=\"{6}\"/>\n",
                    Num(server, "id"), SecurityElement.Escape(Text(server, "name")), settings["host"], settings["gamePort"],
                    Num(server, "state"), SecurityElement.Escape(Text(server, "state_desc")), Num(server, "open_time"));
            }
        }
        return xml.Append("</servers>\n").ToString();
    }
}
