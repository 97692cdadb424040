/*
 * Wraps Unity's Debug logging behind a switch: while LogEnable is false, Log and LogError drop
 * their messages instead of writing them.
 */
using UnityEngine;

//日志
public class LogManager : Manager
{
    private bool m_bLogEnable = true;

    public bool LogEnable
    {
        get { return m_bLogEnable; }
        set { m_bLogEnable = value; }
    }

    public void Log(string strMsg)
    {
        if (m_bLogEnable)
        {
            Debug.Log(strMsg);
        }
    }

    public void LogError(string strMsg)
    {
        if (m_bLogEnable)
        {
            Debug.LogError(strMsg);
        }
    }
}
