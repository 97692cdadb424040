/*
 * A single instance is created on first use and owns the Controller and a map from each manager's
 * exact type to the component StartUp attached to a new GameManager object. The typed properties
 * read that map, so they return null until StartUp has run, and SendCommand wraps a name and body
 * in a Message for whichever Controller is current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Entry point of the framework: starts the managers on one GameManager object and routes
/// messages through the Controller.
/// </summary>
public class AppFacade
{
    private static AppFacade s_kInstance;
    private Controller m_kController = new Controller();
    private Dictionary<Type, Manager> m_kManagers = new Dictionary<Type, Manager>();

    public static AppFacade Instance
    {
        get
        {
            if (s_kInstance == null)
            {
                s_kInstance = new AppFacade();
            }
            return s_kInstance;
        }
    }

    /// <summary>
    /// Each manager is added after those its Awake needs; a new start replaces the commands and
    /// managers of an earlier one.
    /// </summary>
    public void StartUp()
    {
        m_kController = new Controller();
        m_kManagers.Clear();

        GameObject kGameManager = new GameObject("GameManager");
        AddManager<LogManager>(kGameManager);
        AddManager<LogBehaviour>(kGameManager);
        AddManager<ResourceManager>(kGameManager);
        AddManager<AssetBundleManager>(kGameManager);
        AddManager<LuaManager>(kGameManager);
        AddManager<DataManager>(kGameManager);
        AddManager<Localization>(kGameManager);
        AddManager<AudioManager>(kGameManager);
        AddManager<SceneMgr>(kGameManager);
    }

    private void AddManager<T>(GameObject kGameManager) where T : Manager
    {
        // The component is stored before the log call, so for LogManager itself LogMgr already
        // finds it and its own start line is logged through it.
        m_kManagers[typeof(T)] = kGameManager.AddComponent<T>();
        LogMgr.Log("Manager started: " + typeof(T).Name);
    }

    public T GetManager<T>() where T : Manager
    {
        Manager kManager = null;
        // Keys are exact types, so asking for a base class such as Manager gives null, and a
        // missing key leaves kManager null.
        m_kManagers.TryGetValue(typeof(T), out kManager);
        return kManager as T;
    }

    public void SendCommand(string strName, object kBody)
    {
        // This uses the Controller that is current at the time of the call, so after another
        // StartUp messages reach only commands registered since then.
        m_kController.SendCommand(new Message(strName, kBody));
    }

    public Controller Controller
    {
        get { return m_kController; }
    }

    public LogManager LogMgr
    {
        get { return GetManager<LogManager>(); }
    }

    public ResourceManager ResMgr
    {
        get { return GetManager<ResourceManager>(); }
    }

    public LuaManager LuaMgr
    {
        get { return GetManager<LuaManager>(); }
    }

    public Localization Localization
    {
        get { return GetManager<Localization>(); }
    }
}
