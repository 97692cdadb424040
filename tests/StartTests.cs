/*
 * Tests for start-up and message routing. One checks that Game.Start places each manager on a
 * single GameManager object and that the facade's shortcut properties return those same instances.
 * Another sends commands by name through AppFacade and checks that they reach a registered View
 * and ICommand, and stop after removal.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartUpPutsEveryManagerOnGameManager()
    {
        Game.Start();
        AppFacade app = AppFacade.Instance;
        GameObject gm = GameObject.Find("GameManager");
        Assert.NotNull(gm);
        // All nine managers must be present and on the same object.
        Manager[] all = { app.GetManager<LogManager>(), app.GetManager<LogBehaviour>(), app.GetManager<ResourceManager>(),
            app.GetManager<AssetBundleManager>(), app.GetManager<LuaManager>(), app.GetManager<DataManager>(),
            app.GetManager<Localization>(), app.GetManager<AudioManager>(), app.GetManager<SceneMgr>() };
        foreach (Manager m in all)
        {
            Assert.NotNull(m);
            Assert.Same(gm, m.gameObject);
        }
        // The shortcut properties must return the same instances as GetManager.
        Assert.Same(app.GetManager<LogManager>(), app.LogMgr);
        Assert.Same(app.GetManager<ResourceManager>(), app.ResMgr);
        Assert.Same(app.GetManager<LuaManager>(), app.LuaMgr);
    }

    class Recorder : View
    {
        public readonly List<IMessage> Got = new List<IMessage>();
        /// <summary>
        /// Listen replaces m_kMsgList before registering, and StopListening removes that same list,
        /// so Listen must come first.
        /// </summary>
        public void Listen(params string[] names) { m_kMsgList = new List<string>(names); RegisterMessages(this, m_kMsgList); }
        public void StopListening() { RemoveMessages(this, m_kMsgList); }
        public override void OnMessage(IMessage kMsg) { Got.Add(kMsg); }
    }

    class Command : ICommand
    {
        public readonly List<object> Bodies = new List<object>();
        public void OnMessage(IMessage kMsg) { Bodies.Add(kMsg.Body); }
    }

    [Fact]
    public void SendCommandReachesRegisteredViewsAndCommandsUntilRemoved()
    {
        Game.Start();
        Recorder view = new GameObject("view").AddComponent<Recorder>();
        view.Listen("Ping");
        Command command = new Command();
        AppFacade.Instance.Controller.RegisterCommands(command, new[] { "Ping" });

        object body = new object();
        AppFacade.Instance.SendCommand("Ping", body);
        // A name with no registrations reaches neither receiver.
        AppFacade.Instance.SendCommand("Other", body);
        Assert.Single(view.Got);
        Assert.Equal("Ping", view.Got[0].Name);
        Assert.Same(body, view.Got[0].Body);
        Assert.Equal(new[] { body }, command.Bodies);

        view.StopListening();
        AppFacade.Instance.Controller.RemoveCommands(command, new[] { "Ping" });
        AppFacade.Instance.SendCommand("Ping", body);
        Assert.Single(view.Got);
        // After removal the third send adds nothing, so each list still holds one entry.
        Assert.Single(command.Bodies);
    }
}
