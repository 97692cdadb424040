using System;
using System.IO;
using System.Linq;
using LuaInterface;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LuaTests
{
    /// <summary>Starts the game on a copy of Assets holding the test role script as Lua/Test/LuaRole.lua.</summary>
    static LuaManager StartWithRole()
    {
        string data = Path.Combine(Path.GetTempPath(), "lua-tests", Guid.NewGuid().ToString("N"));
        foreach (string f in Directory.GetFiles(Game.Assets, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(data, Path.GetRelativePath(Game.Assets, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        Directory.CreateDirectory(Path.Combine(data, "Lua", "Test"));
        File.Copy(Path.Combine(Game.Assets, "..", "tests", "LuaRole.lua"), Path.Combine(data, "Lua", "Test", "LuaRole.lua"));
        Game.Start(data);
        return AppFacade.Instance.LuaMgr;
    }

    static string[] Log(LuaManager lua)
    {
        return ((LuaTable)lua.GetFunction("LuaLog").Call()[0]).ToArray().Cast<string>().ToArray();
    }

    [Fact]
    public void LuaManagerRunsFilesAndPassesValuesBothWays()
    {
        LuaManager lua = StartWithRole();
        Assert.Null(lua.GetFunction("LuaObjMgr.Start"));
        lua.DoFile("Logic/Common/LuaObjMgr");
        Assert.NotNull(lua.GetFunction("LuaObjMgr.Start"));
        Assert.Null(lua.GetFunction("LuaObjMgr.Nothing"));

        lua.DoFile("Test/LuaRole");
        GameObject go = new GameObject("piece");
        object[] r = lua.GetFunction("LuaEcho").Call(7, 2.5, "text", true, go, new Vector2(1, 2));
        Assert.Equal(new object[] { 7L, 2.5, "text", true, go, new Vector2(1, 2) }, ((LuaTable)r[0]).ToArray());
        Assert.IsType<LuaFunction>(r[1]);
        Assert.Equal(new object[] { 7L, 2.5, "text", true, go, new Vector2(1, 2) }, r.Skip(2));
    }

    [Fact]
    public void LuaErrorsReachCSharp()
    {
        LuaManager lua = StartWithRole();
        lua.DoFile("Logic/Common/LuaObjMgr");
        Assert.Contains("Test/Missing", Assert.Throws<LuaException>(() => lua.DoFile("Test/Missing")).Message);
        LuaFunction awake = lua.GetFunction("LuaObjMgr.Awake");
        Assert.Contains("Test/Missing", Assert.Throws<LuaException>(() => awake.Call(1, "Test/Missing", null)).Message);
    }

    /// <summary>A board as the scene has it: a camera, and DragExtension over controller/roleTop and
    /// controller/roleBottom (y 3 and -3), woken once its Lua file is set.</summary>
    static GameObject Board()
    {
        GameObject cam = new GameObject("Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        GameObject board = new GameObject("Board");
        board.SetActive(false);
        Game.SetField(board.AddComponent<DragExtension>(), "m_LuaFile", "Test/LuaRole");
        GameObject controller = new GameObject("controller");
        controller.transform.SetParent(board.transform);
        foreach (string role in new[] { "roleTop", "roleBottom" })
        {
            GameObject piece = new GameObject(role) { tag = role == "roleTop" ? "role1" : "role2" };
            piece.transform.SetParent(controller.transform);
            piece.transform.localPosition = new Vector3(0, role == "roleTop" ? 3 : -3, 0);
        }
        board.SetActive(true);
        Engine.Step();
        return board;
    }

    static void Drag(GameObject board, ContinuousGesturePhase phase, int finger, float x, float y)
    {
        board.SendMessage("OnDrag", new DragGesture { Phase = phase, DeltaMove = new Vector2(x, y), Fingers = { new FingerGestures.Finger { Index = finger } } });
    }

    [Fact]
    public void DragExtensionMovesThePieceAndTellsTheRoleScript()
    {
        LuaManager lua = StartWithRole();
        GameObject board = Board();
        Transform piece = board.transform.Find("controller/roleBottom");
        int id = board.GetComponent<DragExtension>().GetInstanceID();

        // Screen y 480 of 1920 is world y -2.5; a drag of (108, 96) px is (0.1, 0.05) of the screen.
        board.SendMessage("OnFingerDown", new FingerDownEvent { Position = new Vector2(540, 480) });
        Drag(board, ContinuousGesturePhase.Started, 0, 0, 0);
        Drag(board, ContinuousGesturePhase.Updated, 0, 108, 96);
        Assert.Equal(new Vector3(0.95f, -2.525f, 0), piece.localPosition);
        board.SendMessage("OnSwipe", new SwipeGesture { Move = new Vector2(10, 20), Velocity = 3 });
        board.SendMessage("OnFingerUp", new FingerUpEvent { Finger = new FingerGestures.Finger { PreviousPosition = new Vector2(1, 2) }, Position = new Vector2(3, 4) });
        UnityEngine.Object.Destroy(board);
        Engine.Step();

        Assert.Equal(new[] { "Start " + id + " Board", "Down 540.00,480.00 role2", "Drag 0.10,0.05 role2",
            "Swipe 10.00,20.00 3.0 role2", "Up 1.00,2.00 3.00,4.00 role2", "Destroy " + id }, Log(lua));
        lua.GetFunction("LuaObjMgr.Start").Call(id);
        Assert.Equal(6, Log(lua).Length);
    }

    [Fact]
    public void DragClampsThePieceToItsTagsArea()
    {
        LuaManager lua = StartWithRole();
        GameObject board = Board();
        Transform piece = board.transform.Find("controller/roleBottom");
        board.SendMessage("OnFingerDown", new FingerDownEvent { Position = new Vector2(540, 1500) });
        Drag(board, ContinuousGesturePhase.Started, 0, 0, 0);

        Drag(board, ContinuousGesturePhase.Updated, 0, 1080, 1920);
        Assert.Equal(new Vector3(2.2f, -1.8f, 0), piece.localPosition);
        Drag(board, ContinuousGesturePhase.Updated, 0, -2160, -3840);
        Assert.Equal(new Vector3(-2.2f, -4.5f, 0), piece.localPosition);

        piece.gameObject.tag = "role1";
        Drag(board, ContinuousGesturePhase.Updated, 0, 2160, 0);
        Assert.Equal(new Vector3(2.2f, 1.6f, 0), piece.localPosition);
        Drag(board, ContinuousGesturePhase.Updated, 0, -4320, 3840);
        Assert.Equal(new Vector3(-2.2f, 4.5f, 0), piece.localPosition);
        // Lua gets the viewport delta before clamping.
        Assert.Equal("Drag -4.00,2.00 role1", Log(lua).Last());
    }

    [Fact]
    public void OnlyTheFingerThatStartedTheDragMovesASelectedPiece()
    {
        LuaManager lua = StartWithRole();
        GameObject board = Board();
        Transform piece = board.transform.Find("controller/roleBottom");

        // World y -5 (screen bottom) selects nothing.
        board.SendMessage("OnFingerDown", new FingerDownEvent { Position = new Vector2(540, 0) });
        Drag(board, ContinuousGesturePhase.Started, 0, 0, 0);
        Drag(board, ContinuousGesturePhase.Updated, 0, 108, 0);

        board.SendMessage("OnFingerDown", new FingerDownEvent { Position = new Vector2(540, 480) });
        Drag(board, ContinuousGesturePhase.Started, 0, 0, 0);
        Drag(board, ContinuousGesturePhase.Updated, 1, 108, 0);
        Drag(board, ContinuousGesturePhase.Ended, 0, 0, 0);
        Drag(board, ContinuousGesturePhase.Updated, 0, 108, 0);

        Assert.Equal(new Vector3(0, -3, 0), piece.localPosition);
        Assert.DoesNotContain(Log(lua), l => l.StartsWith("Drag"));
    }

    class Removed : ICommand
    {
        public int Count;
        public void OnMessage(IMessage kMsg) { Count++; }
    }

    [Theory]
    [InlineData(typeof(SceneFadeTransition), "Background/ProgressBar", "LuaTables")]
    [InlineData(typeof(SceneTransitionNoFade), "background/ProgressBar", "LuaTables")]
    [InlineData(typeof(SceneTransitionLoading), "ProgressBar", "LuaTables")]
    [InlineData(typeof(SceneTransitionLoading), "ProgressBar", "LuaTableList")]
    [InlineData(typeof(SceneTransitionImmediate), null, "LuaTables")]
    [InlineData(typeof(SceneTransitionImmediate), null, "LuaTables", false)]
    public void TransitionLoadsItsSceneCallsLuaAndGoes(Type type, string barPath, string tables, bool loadAsync = true)
    {
        LuaManager lua = StartWithRole();
        lua.DoFile("Test/LuaRole");
        Removed removed = new Removed();
        AppFacade.Instance.Controller.RegisterCommands(removed, new[] { "RemoveUIAttach" });

        GameObject go = new GameObject("Transition");
        Slider bar = null;
        if (barPath != null)
        {
            Transform parent = go.transform;
            foreach (string part in barPath.Split('/'))
            {
                GameObject child = new GameObject(part);
                child.transform.SetParent(parent);
                parent = child.transform;
            }
            bar = parent.gameObject.AddComponent<Slider>();
        }
        SceneTransition transition = (SceneTransition)go.AddComponent(type);
        transition.SceneName = type.Name;
        transition.m_onInPrepare = lua.GetFunction("LuaRecorder").Call("in")[0];
        transition.m_onFinish = lua.GetFunction("LuaRecorder").Call("finish")[0];
        transition.m_onLoadTables = lua.GetFunction(tables);
        transition.LoadAsync = loadAsync;
        if (type == typeof(SceneTransitionLoading) || type == typeof(SceneTransitionImmediate))
            transition.StartTransition();

        Assert.True(Engine.StepUntil(() => !go, 600));
        Assert.Equal(type.Name, SceneManager.GetActiveScene().name);
        Assert.Equal(1, removed.Count);
        string[] log = Log(lua);
        Assert.Equal(new[] { "in nil nil", "finish nil nil" }, log.Where(l => !l.StartsWith("table")));
        Assert.Equal("finish nil nil", log.Last());
        if (type == typeof(SceneTransitionLoading))
        {
            Assert.Equal(1f, bar.value);
            string dir = Path.Combine(Application.dataPath, "Resources");
            Assert.Equal(new[] { "cn", "en" }.Where(l => tables == "LuaTables").Select(l => "table Localization" + l + " " + File.ReadAllText(Path.Combine(dir, "Localization" + l + ".csv"))),
                log.Where(l => l.StartsWith("table")));
        }
    }
}
