/*
 * xUnit tests that drive the game through AppFacade commands and Engine.Step frames: the UC and
 * AdMob rewarded-ad views, the shake vibration and the asset-bundle manager. Each test begins with
 * Game.Start, directly or through StartWithBundles, and then sets Application.platform or
 * PlayerPrefs as its case needs. Calls swaps an ad view's callbacks for recorders, and
 * ShowRunsCallbacksNextFrameAndLoadsAgain checks the show-then-reload sequence that both ad views
 * share. The bundle tests write zip files under a fresh temporary folder with StartWithBundles and
 * Zip. RunAsync then steps frames until a load coroutine calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AndroidTests
{
    /// <summary>
    /// Commands here carry no body; the tests expect IsLoaded to leave its answer as 0 or 1 in the
    /// adsLoaded PlayerPrefs key, which they read back.
    /// </summary>
    static void Send(string name) { AppFacade.Instance.SendCommand(name, null); }

    // The activity and RewardBasedVideoAd.Instance live across tests, so each test reads only its
    // own view's callbacks.
    static List<string> Calls(AdsTest v)
    {
        List<string> calls = new List<string>();
        // The list keeps the order of the calls, which ShowRunsCallbacksNextFrameAndLoadsAgain
        // checks as rewarded before closed.
        v.OnRewarded = () => calls.Add("rewarded");
        v.OnClosed = () => calls.Add("closed");
        return calls;
    }

    static List<string> Calls(GoogleMobileAdsDemoScript v)
    {
        List<string> calls = new List<string>();
        v.OnRewarded = () => calls.Add("rewarded");
        v.OnClosed = () => calls.Add("closed");
        return calls;
    }

    static void ShowRunsCallbacksNextFrameAndLoadsAgain(List<string> calls)
    {
        Send("ShowAds");
        // Right after ShowAds nothing has run yet; the callbacks are expected only during the next
        // Engine.Step.
        Assert.Empty(calls);
        Engine.Step();
        Assert.Equal(new[] { "rewarded", "closed" }, calls);
        // Closing loaded the next ad.
        PlayerPrefs.SetInt("adsLoaded", 0);
        Send("IsLoaded");
        Assert.Equal(1, PlayerPrefs.GetInt("adsLoaded"));
    }

    [Fact]
    public void UcAdsLoadShowAndRunCallbacksOnNextUpdate()
    {
        Game.Start();
        // Off Android nothing registers.
        UnityEngine.Object.DestroyImmediate(new GameObject("off").AddComponent<AdsTest>().gameObject);
        Send("IsLoaded");
        // HasKey rather than GetInt, since GetInt gives 0 for a missing key as well as for a
        // not-loaded answer.
        Assert.False(PlayerPrefs.HasKey("adsLoaded"));

        Application.platform = RuntimePlatform.Android;
        AdsTest ads = new GameObject("ads").AddComponent<AdsTest>();
        List<string> calls = Calls(ads);
        // Before its Start has run.
        Send("RequestAds");
        Send("IsLoaded");
        Assert.Equal(1, PlayerPrefs.GetInt("adsLoaded"));
        ShowRunsCallbacksNextFrameAndLoadsAgain(calls);
    }

    [Fact]
    public void UcCallbacksFromTheNativeThreadEachRunOnceOnTheMainThread()
    {
        Game.Start();
        Application.platform = RuntimePlatform.Android;
        AdsTest ads = new GameObject("ads").AddComponent<AdsTest>();
        int rewards = 0;
        ads.OnRewarded = () => rewards++;
        // Two background threads call the reward handler 10000 times each while the main thread
        // keeps stepping frames; 2 × 10000 = 20000 rewards is expected once every queued call has
        // run exactly once.
        Thread[] native = Enumerable.Range(0, 2).Select(t => new Thread(() =>
        {
            for (int i = 0; i < 10000; i++) ads.UC_HandleRewardBasedVideoRewarded();
        })).ToArray();
        foreach (Thread t in native) t.Start();
        while (native.Any(t => t.IsAlive)) Engine.Step();
        // One more step after both threads have finished runs the calls they queued during the
        // last loop iteration.
        Engine.Step();
        Assert.Equal(20000, rewards);
    }

    [Fact]
    public void AdMobShowRunsRewardedThenClosedAndRequestsAgain()
    {
        Game.Start();
        GoogleMobileAdsDemoScript ads = new GameObject("admob").AddComponent<GoogleMobileAdsDemoScript>();
        // One step lets the new view's Start run before any command is sent.
        Engine.Step();
        List<string> calls = Calls(ads);
        List<string> log = new List<string>();
        Application.LogCallback onLog = (m, s, t) => log.Add(m);
        Application.logMessageReceived += onLog;
        Send("RequestAds");
        Send("RequestAds");
        Send("IsLoaded");
        Application.logMessageReceived -= onLog;
        // At most one request: a loaded ad (this one, or one an earlier test left) ignores the rest.
        Assert.True(log.Count(m => m.StartsWith("收到了广告请求")) <= 1);
        Assert.Equal(1, PlayerPrefs.GetInt("adsLoaded"));

        ShowRunsCallbacksNextFrameAndLoadsAgain(calls);
    }

    [Fact]
    public void AdMobFailedLoadLogsMessageAndRequestsAgain()
    {
        Game.Start();
        // No ad loaded, whatever an earlier test left.
        Game.SetField(RewardBasedVideoAd.Instance, "m_Loaded", false);
        new GameObject("admob").AddComponent<GoogleMobileAdsDemoScript>();
        Engine.Step();
        List<string> log = new List<string>();
        Application.LogCallback onLog = (m, s, t) => log.Add(m);
        Application.logMessageReceived += onLog;
        // The load fails with this message; the test then expects the view to have requested again
        // and loaded, so IsLoaded answers 1.
        RewardBasedVideoAd.Instance.failNextLoad = "No fill";
        Send("RequestAds");
        Application.logMessageReceived -= onLog;
        Assert.Contains("HandleRewardBasedVideoFailedToLoad event received with message: No fill", log);
        Send("IsLoaded");
        Assert.Equal(1, PlayerPrefs.GetInt("adsLoaded"));
    }

    [Fact]
    public void ShowAdsWithNothingLoadedRunsNoCallback()
    {
        Game.Start();
        Application.platform = RuntimePlatform.Android;
        // Clears what an earlier test left: a cached UC ad shown to no view, the AdMob ad unloaded.
        UnityPlayer.currentActivity.showAd();
        Game.SetField(RewardBasedVideoAd.Instance, "m_Loaded", false);
        AdsTest uc = new GameObject("uc").AddComponent<AdsTest>();
        GoogleMobileAdsDemoScript admob = new GameObject("admob").AddComponent<GoogleMobileAdsDemoScript>();
        Engine.Step();
        List<string> ucCalls = Calls(uc), admobCalls = Calls(admob);
        // The flag is preset to 1, so reading 0 proves IsLoaded wrote its answer rather than
        // leaving the key alone.
        PlayerPrefs.SetInt("adsLoaded", 1);
        Send("IsLoaded");
        Assert.Equal(0, PlayerPrefs.GetInt("adsLoaded"));
        Send("ShowAds");
        // A frame is stepped so that any queued callback would have run before the lists are
        // checked.
        Engine.Step();
        Assert.Empty(ucCalls);
        Assert.Empty(admobCalls);
    }

    [Fact]
    public void ShakeVibratesOnAndroidOnly()
    {
        Game.Start();
        ShakeDemo shake = new GameObject("shake").AddComponent<ShakeDemo>();
        // The vibration list lives on the shared activity across tests, so only entries past the
        // current count are checked.
        List<int> vibrations = UnityPlayer.currentActivity.vibrations;
        int count = vibrations.Count;
        // Off Android the shake must add nothing; after the platform switch the same call records
        // one vibration carrying the value 40.
        shake.Onshake(1);
        Assert.Equal(count, vibrations.Count);
        Application.platform = RuntimePlatform.Android;
        shake.Onshake(40);
        Assert.Equal(count + 1, vibrations.Count);
        Assert.Equal(40, vibrations[count]);
    }

    [Fact]
    public void ShakeTwoSendsNothing()
    {
        Game.Start();
        Application.platform = RuntimePlatform.Android;
        // A saved shake setting of 2 must stop the vibration, even on Android.
        PlayerPrefs.SetInt("shake", 2);
        int count = UnityPlayer.currentActivity.vibrations.Count;
        new GameObject("shake").AddComponent<ShakeDemo>().Onshake(40);
        Assert.Equal(count, UnityPlayer.currentActivity.vibrations.Count);
    }

    // Bundles under a fresh streamingAssetsPath: common.unity3d, and ui/main.unity3d depending on it.
    static AssetBundleManager StartWithBundles()
    {
        Game.Start();
        // A new GUID folder on each call keeps bundles written by earlier tests or runs out of
        // reach.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "ui"));
        Application.streamingAssetsPath = dir;
        Zip(Path.Combine(dir, "common.unity3d"), "font.txt", "common font");
        Zip(Path.Combine(dir, "ui", "main.unity3d"), "title.txt", "main title");
        // The manifest is itself a zip named StreamingAssets holding one JSON entry, which maps
        // ui/main.unity3d to its dependency common.unity3d.
        Zip(Path.Combine(dir, "StreamingAssets"), "AssetBundleManifest", "{\"ui/main.unity3d\": [\"common.unity3d\"]}");
        return AppFacade.Instance.GetManager<AssetBundleManager>();
    }

    static void Zip(string file, string entry, string text)
    {
        using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
        using (StreamWriter w = new StreamWriter(zip.CreateEntry(entry).Open()))
            w.Write(text);
    }

    /// <summary>
    /// Starts the load coroutine with a callback that stores its arguments, steps up to 30 frames
    /// until it fires, then returns the first argument; a null first argument is a valid answer,
    /// because the non-null array, not its content, is what ends the wait.
    /// </summary>
    static object RunAsync(AssetBundleManager abm, Func<AssetBundleManager.OnAsyncCallback, IEnumerator> load)
    {
        object[] got = null;
        abm.StartCoroutine(load(kArgs => got = kArgs));
        Assert.True(Engine.StepUntil(() => got != null, 30));
        return got[0];
    }

    static string Text(AssetBundle ab, string name) { return ab.LoadAsset<TextAsset>(name).text; }

    static string[] Loaded(AssetBundleManager abm)
    {
        // Reads the manager's private table of weak references and cuts off streamingAssetsPath
        // plus one separator, so keys come back as paths such as ui/main.unity3d.
        return Game.Field<Dictionary<string, WeakReference>>(abm, "m_kWeakRefList").Keys
            .Select(k => k.Substring(Application.streamingAssetsPath.Length + 1)).ToArray();
    }

    [Fact]
    public void BundlesLoadSyncAndAsyncAndAreHandedBackWhileTheyLive()
    {
        AssetBundleManager abm = StartWithBundles();
        AssetBundle common = abm.LoadSync("Common");
        Assert.Equal("common font", Text(common, "font"));
        // The name Common and the file name common.unity3d must resolve to the same bundle object,
        // which is handed back while it lives.
        Assert.Same(common, abm.LoadSync("common.unity3d"));

        // A second StartWithBundles gives a fresh folder, so the async path is tested from its own
        // start.
        abm = StartWithBundles();
        common = (AssetBundle)RunAsync(abm, cb => abm.LoadAsync("Common", cb));
        Assert.Equal("common font", Text(common, "font"));
        Assert.Same(common, RunAsync(abm, cb => abm.LoadAsync("Common", cb)));
        AssetBundleRequest all = (AssetBundleRequest)RunAsync(abm, cb => abm.LoadAllAsync("Common", cb));
        Assert.Equal("common font", Assert.IsType<TextAsset>(Assert.Single(all.allAssets)).text);
        Assert.Equal(new[] { "common.unity3d" }, Loaded(abm));
        // The manager holds bundles only through weak references, so common is kept reachable
        // until all the checks above are done.
        GC.KeepAlive(common);
    }

    [Fact]
    public void BundleWithDependencyLoadsTheDependencyFirst()
    {
        AssetBundleManager abm = StartWithBundles();
        Assert.Equal("main title", Text(abm.LoadSync("UI/Main"), "title"));
        // The table's order shows that the dependency common.unity3d was loaded before
        // ui/main.unity3d.
        Assert.Equal(new[] { "common.unity3d", "ui/main.unity3d" }, Loaded(abm));

        abm = StartWithBundles();
        AssetBundleRequest all = (AssetBundleRequest)RunAsync(abm, cb => abm.LoadAllAsync("UI/Main", cb));
        Assert.Equal("main title", ((TextAsset)all.asset).text);
        Assert.Equal(new[] { "common.unity3d", "ui/main.unity3d" }, Loaded(abm));
    }

    [Fact]
    public void MissingBundleGivesNull()
    {
        AssetBundleManager abm = StartWithBundles();
        Assert.Null(abm.LoadSync("Missing"));
        // The async paths must still call back, with null, or RunAsync would fail after its 30
        // frames.
        Assert.Null(RunAsync(abm, cb => abm.LoadAsync("Missing", cb)));
        Assert.Null(RunAsync(abm, cb => abm.LoadAllAsync("Missing", cb)));
    }
}
