using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;
using LuaInterface;
using UnityEngine;
using Xunit;

/// <summary>The network jobs against the local server stand-in, started in-process on a free port.</summary>
public class NetworkTests : IDisposable
{
    readonly string m_Served = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    readonly int m_Port = FreePort();
    readonly ConcurrentQueue<string> m_Errors = new ConcurrentQueue<string>();

    public NetworkTests()
    {
        Directory.CreateDirectory(m_Served);
        LocalServer.Start(m_Port, m_Served, "1.0.10");
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Application.version = "1.0.0";
        LocalServer.Stop();
    }

    void OnLog(string message, string stackTrace, LogType type)
    {
        if (type != LogType.Log) m_Errors.Enqueue(message);
    }

    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    string Url { get { return "http://127.0.0.1:" + m_Port + "/"; } }

    static string Unreachable { get { return "http://127.0.0.1:" + FreePort() + "/"; } }

    void Serve(string name, string text)
    {
        string file = Path.Combine(m_Served, name);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    static string Version(int version, string product = "1.0.0")
    {
        return "{\"version\":" + version + ",\"productVersion\":\"" + product + "\",\"engineVersion\":\"2018.4\"";
    }

    /// <summary>A project.manifest listing the files, each with the md5 of its served copy and size.</summary>
    string List(int version, params string[] files)
    {
        return Version(version) + ",\"assets\":{"
            + string.Join(",", files.Select(f => "\"" + f + "\":{\"md5\":\"" + MD5(Path.Combine(m_Served, f)) + "\",\"size\":2}")) + "}}";
    }

    static string MD5(string file)
    {
        return File.Exists(file) ? Convert.ToHexString(System.Security.Cryptography.MD5.HashData(File.ReadAllBytes(file))) : "0";
    }

    static string Local(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    /// <summary>A Patching object as a scene holds it, patching from the ResURL setting until its callback.</summary>
    static void Patch(string resUrl)
    {
        PlayerPrefs.SetString("ResURL", resUrl);
        bool done = false;
        new GameObject("Patching").AddComponent<Patching>().StartPatching(() => done = true);
        Assert.True(Engine.StepUntil(() => done, 5000));
    }

    [Fact]
    public void PatchingDownloadsANewerVersionAndNothingForTheSameOne()
    {
        Game.Start();
        Serve("version.manifest", Version(1) + "}");
        Serve("a.txt", "A1");
        Serve("sub/b.txt", "B1");
        Serve("project.manifest", List(1, "a.txt", "sub/b.txt"));
        Patch(Url);

        Assert.Equal("A1", File.ReadAllText(Local("1.0.0.1/a.txt")));
        Assert.Equal("B1", File.ReadAllText(Local("1.0.0.1/sub/b.txt")));
        JsonData version = JsonMapper.ToObject(File.ReadAllText(Local("version.manifest")));
        Assert.Equal(1, (int)version["version"]);
        Assert.Equal("1.0.0", (string)version["productVersion"]);
        JsonData list = JsonMapper.ToObject(File.ReadAllText(Local("project.manifest")));
        Assert.Equal(1, (int)list["version"]);
        JsonData assets = list["assets"];
        Assert.Equal(new[] { "a.txt", "sub/b.txt" }, assets.Keys.OrderBy(k => k));
        Assert.Equal(2, (int)assets["a.txt"]["size"]);

        Serve("a.txt", "A2");
        Patch(Url);
        Assert.Equal("A1", File.ReadAllText(Local("1.0.0.1/a.txt")));
        Assert.Empty(m_Errors);
    }

    [Theory]
    [InlineData(1, "new")]
    [InlineData(2, "old")]
    public void PatchingFetchesAKnownFileOnlyWhenTheServersCopyIsNewer(int localList, string expected)
    {
        Game.Start();
        Directory.CreateDirectory(Local("1.9.0.0"));
        File.WriteAllText(Local("1.9.0.0/a.txt"), "old");
        // Saved files longer than what replaces them, so leftover bytes would break the JSON.
        string note = "{\"note\":\"" + new string('x', 300) + "\",";
        File.WriteAllText(Local("version.manifest"), note + Version(0, "1.9.0").Substring(1) + "}", Encoding.BigEndianUnicode);
        File.WriteAllText(Local("project.manifest"), note + List(localList, "a.txt").Substring(1), Encoding.BigEndianUnicode);
        Serve("version.manifest", Version(2, "1.10.0") + "}");
        Serve("a.txt", "new");
        Serve("b.txt", "B2");
        Serve("project.manifest", List(2, "a.txt", "b.txt"));
        Patch(Url);

        Assert.False(Directory.Exists(Local("1.9.0.0")));
        Assert.Equal(expected, File.ReadAllText(Local("1.10.0.2/a.txt")));
        Assert.Equal("B2", File.ReadAllText(Local("1.10.0.2/b.txt")));
        Assert.Equal(2, (int)JsonMapper.ToObject(File.ReadAllText(Local("version.manifest")))["version"]);
        Assert.Equal(2, (int)JsonMapper.ToObject(File.ReadAllText(Local("project.manifest")))["version"]);
    }

    [Fact]
    public void PatchingLogsAnUnreachableServerOrAMissingManifestAndCallsBack()
    {
        Game.Start();
        Patch(Unreachable);
        Assert.Contains(m_Errors, e => e.Contains("refused"));

        Patch(Url);
        Assert.Contains(m_Errors, e => e.Contains("404"));
        Assert.False(File.Exists(Local("version.manifest")));

        // A failed patch keeps the old version, so the next start tries again.
        Serve("version.manifest", Version(1) + "}");
        Patch(Url);
        Assert.False(File.Exists(Local("version.manifest")));

        Serve("a.txt", "A1");
        Serve("project.manifest", List(1, "a.txt", "b.txt"));
        Serve("a.txt", "A2");
        Patch(Url);
        Assert.Contains(m_Errors, e => e.Contains("corrupt: a.txt"));
        Assert.Contains(m_Errors, e => e.Contains("b.txt: ") && e.Contains("404"));
        Assert.False(File.Exists(Local("1.0.0.1/a.txt")));
        Assert.False(File.Exists(Local("version.manifest")));

        Serve("a.txt", "A1");
        Patch(Url);
        Assert.Equal("A1", File.ReadAllText(Local("1.0.0.1/a.txt")));
        Assert.False(File.Exists(Local("version.manifest")));

        Serve("b.txt", "B1");
        Serve("project.manifest", List(1, "a.txt", "b.txt"));
        Patch(Url);
        Assert.Equal("B1", File.ReadAllText(Local("1.0.0.1/b.txt")));
        Assert.True(File.Exists(Local("version.manifest")));
    }

    [Fact]
    public void PatchingFailsAFileWhoseConnectionDropsEarly()
    {
        Game.Start();
        Serve("version.manifest", Version(1) + "}");
        Serve("a.txt", "A1");
        Serve("project.manifest", List(1, "a.txt"));
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        new Thread(() =>
        {
            for (int i = 0; i < 3; i++) // version.manifest, project.manifest, a.txt
                using (TcpClient client = server.AcceptTcpClient())
                {
                    string path = new StreamReader(client.GetStream()).ReadLine().Split(' ')[1];
                    string body = File.ReadAllText(m_Served + path);
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length
                        + "\r\nConnection: close\r\n\r\n" + (path == "/a.txt" ? "A" : body));
                    client.GetStream().Write(answer, 0, answer.Length);
                }
        }) { IsBackground = true }.Start();

        Patch("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/");
        server.Stop();
        Assert.Contains(m_Errors, e => e.Contains("incomplete or corrupt: a.txt"));
        Assert.False(File.Exists(Local("version.manifest")));
    }

    [Fact]
    public void PatchingRefusesAFileOutsideTheSaveFolder()
    {
        Game.Start();
        Serve("version.manifest", Version(1) + "}");
        Serve("evil.txt", "EV");
        Serve("a.txt", "A1");
        Serve("project.manifest", List(1, "../evil.txt", "a.txt"));
        Patch(Url);

        Assert.Contains(m_Errors, e => e.Contains("outside of save path: ../evil.txt"));
        Assert.False(File.Exists(Local("evil.txt")));
        Assert.Equal("A1", File.ReadAllText(Local("1.0.0.1/a.txt")));
        JsonData list = JsonMapper.ToObject(File.ReadAllText(Local("project.manifest")));
        Assert.Equal(1, (int)list["version"]);
        JsonData assets = list["assets"];
        Assert.Equal(new[] { "a.txt" }, assets.Keys);
    }

    [Fact]
    public void ServerDateSavesTheNewDay()
    {
        Game.Start();
        GetChineseDateTime date = new GameObject("Date").AddComponent<GetChineseDateTime>();
        date.timeURL = Url + "cgi-bin/cgi_svrtime";
        Assert.True(Engine.StepUntil(() => PlayerPrefs.GetInt("day") != 0, 5000));

        DateTime beijing = DateTime.UtcNow.AddHours(8);
        Assert.Equal(beijing.Day, PlayerPrefs.GetInt("day"));
        Assert.Equal(beijing.Year, Game.Field<int>(date, "year"));
    }

    [Theory]
    [InlineData("1.0.9", "listed", 1)]
    [InlineData("1.0.10", "listed", 0)]
    [InlineData("1.0.9", "refused", 0)]
    [InlineData("1.0.9", "silent", 0)]
    [InlineData("1.0.9", "unlabelled", 0)]
    [InlineData("1.0.9", "unversioned", 0)]
    public void StoreCheckFlagsAnUpdateOnlyForALaterListedVersion(string running, string page, int expected)
    {
        Serve("unlabelled", "<html>Offered By</html>");
        Serve("unversioned", "<html>Current Version</html>");
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        Game.Start();
        Application.version = running;
        GameObject go = new GameObject("UpdateVersion");
        go.SetActive(false);
        UpdateVersion check = go.AddComponent<UpdateVersion>();
        check.storeURL = page == "listed" ? Url + "store/apps/details?id=com.PelneTia.tball" : page == "refused" ? Unreachable
            : page == "silent" ? "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/" : Url + page;
        go.SetActive(true);

        Thread download = Game.Field<Thread>(check, "athread");
        if (page == "silent") Assert.True(Engine.StepUntil(() => Game.Field<bool>(check, "hasCompare")));
        else download.Join();
        Game.Frames(1);
        silent.Stop();
        Assert.Equal(expected, PlayerPrefs.GetInt("update", -1));
        Assert.Equal(page == "listed" ? "1.0.10" : string.Empty, Game.Field<string>(check, "currentVersion"));
        Assert.Empty(m_Errors);
    }

    [Fact]
    public void HttpPostHandsTheAnswerOrNilAndTheErrorToLua()
    {
        Game.Start();
        LuaState lua = Game.Field<LuaState>(AppFacade.Instance.LuaMgr, "m_kLuaState");
        lua.DoString("function OnPost(text, err) answer, failure = text, err end");
        LuaFunction callback = AppFacade.Instance.LuaMgr.GetFunction("OnPost");
        NetworkManager network = new GameObject("Network").AddComponent<NetworkManager>();

        network.DoPost(Url + "login", "name=a&score=3", callback);
        Assert.True(Engine.StepUntil(() => lua["answer"] != null, 5000));
        Assert.Equal("name=a&score=3", lua["answer"]);
        Assert.Null(lua["failure"]);

        network.DoPost(Unreachable + "login", "name=a", callback);
        Assert.True(Engine.StepUntil(() => lua["failure"] != null, 5000));
        Assert.Null(lua["answer"]);
        Assert.Contains("refused", (string)lua["failure"]);
    }
}
