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
        LocalServer.Start(m_Port, m_Served, "1.0.1");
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

    static string Version(int version)
    {
        return "{\"version\":" + version + ",\"productVersion\":\"1.0.0\",\"engineVersion\":\"2018.4\"";
    }

    /// <summary>A project.manifest listing the files, each with its md5 and size.</summary>
    static string List(int version, params string[] files)
    {
        return Version(version) + ",\"assets\":{"
            + string.Join(",", files.Select(f => "\"" + f + "\":{\"md5\":\"0\",\"size\":2}")) + "}}";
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
        Serve("project.manifest", List(1, "a.txt", "sub/b.txt"));
        Serve("a.txt", "A1");
        Serve("sub/b.txt", "B1");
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
        Directory.CreateDirectory(Local("0.0.0.0"));
        File.WriteAllText(Local("0.0.0.0/a.txt"), "old");
        File.WriteAllText(Local("project.manifest"), List(localList, "a.txt"), Encoding.BigEndianUnicode);
        Serve("version.manifest", Version(2) + "}");
        Serve("project.manifest", List(2, "a.txt", "b.txt"));
        Serve("a.txt", "new");
        Serve("b.txt", "B2");
        Patch(Url);

        Assert.False(Directory.Exists(Local("0.0.0.0")));
        Assert.Equal(expected, File.ReadAllText(Local("1.0.0.2/a.txt")));
        Assert.Equal("B2", File.ReadAllText(Local("1.0.0.2/b.txt")));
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
    }

    [Fact]
    public void PatchingRefusesAFileOutsideTheSaveFolder()
    {
        Game.Start();
        Serve("version.manifest", Version(1) + "}");
        Serve("project.manifest", List(1, "../evil.txt", "a.txt"));
        Serve("evil.txt", "EV");
        Serve("a.txt", "A1");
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
    [InlineData("1.0.0", "listed", 1)]
    [InlineData("1.0.1", "listed", 0)]
    [InlineData("1.0.0", "refused", 0)]
    [InlineData("1.0.0", "silent", 0)]
    public void StoreCheckFlagsAnUpdateOnlyForALaterListedVersion(string running, string page, int expected)
    {
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        Game.Start();
        Application.version = running;
        GameObject go = new GameObject("UpdateVersion");
        go.SetActive(false);
        UpdateVersion check = go.AddComponent<UpdateVersion>();
        check.storeURL = (page == "listed" ? Url : page == "refused" ? Unreachable
            : "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/") + "store/apps/details?id=com.PelneTia.tball";
        go.SetActive(true);

        Thread download = Game.Field<Thread>(check, "athread");
        if (page == "silent") Assert.True(Engine.StepUntil(() => Game.Field<bool>(check, "hasCompare")));
        else download.Join();
        Game.Frames(1);
        silent.Stop();
        Assert.Equal(expected, PlayerPrefs.GetInt("update", -1));
        Assert.Equal(page == "listed" ? "1.0.1" : string.Empty, Game.Field<string>(check, "currentVersion"));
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
