using LuaInterface;
using UnityEngine;

//Lua 虚拟机
public class LuaManager : Manager
{
    private LuaState m_kLuaState;

    void Awake()
    {
        m_kLuaState = new LuaState();
        m_kLuaState.AddSearchPath(Application.dataPath + "/Lua");
    }

    /// <summary>
    /// Runs a file under Assets/Lua by its name without ".lua", e.g. "Logic/Common/LuaObjMgr".
    /// </summary>
    public object[] DoFile(string strFileName)
    {
        return m_kLuaState.DoFile(strFileName);
    }

    /// <summary>
    /// Null when there is no function of that name.
    /// </summary>
    public LuaFunction GetFunction(string strFuncName)
    {
        return m_kLuaState.GetFunction(strFuncName);
    }

    void OnDestroy()
    {
        m_kLuaState.Dispose();
    }
}
