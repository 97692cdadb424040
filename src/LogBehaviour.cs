/*
 * A debug helper that pushes its m_Enable flag to the LogManager every frame. When m_ScreenEnable
 * is set, it draws one message in red over an area starting near the top-left corner. ScreenLog
 * replaces that message instead of appending to it, and ClearScreenLog empties it.
 */
using UnityEngine;

//日志 调试显示
public class LogBehaviour : Manager
{
    [SerializeField]
    private bool m_ScreenEnable = true;

    [SerializeField]
    private bool m_Enable = true;

    private string m_strScreenMsg = string.Empty;
    private GUIStyle m_kGUIStyle = new GUIStyle();

    void Awake()
    {
        m_kGUIStyle.fontSize = 20;
    }

    void OnGUI()
    {
        if (!m_ScreenEnable)
            return;
        GUILayout.BeginArea(new Rect(10f, 10f, Screen.width, Screen.height - 10));
        GUILayout.BeginVertical();
        GUILayout.Label(string.Format("<color=red>{0}</color>", m_strScreenMsg),m_kGUIStyle);
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    void Update()
    {
        // If no LogManager is registered yet, the flag is applied on a later frame.
        if (null == AppFacade.Instance.GetManager<LogManager>())
        {
            return;
        }
        AppFacade.Instance.GetManager<LogManager>().LogEnable = m_Enable;
    }

    public bool ScreenEnable
    {
        get { return m_ScreenEnable; }
        set { m_ScreenEnable = value; }
    }

    public void ClearScreenLog()
    {
        m_strScreenMsg = string.Empty;
    }

    public void ScreenLog(string strMsg)
    {
        m_strScreenMsg = strMsg;

    }
}
