using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour that answers messages; the names it registers with the Controller are kept in
/// m_kMsgList.
/// </summary>
public class View : MonoBehaviour, ICommand
{
    protected List<string> m_kMsgList;

    protected void RegisterMessages(View kView, List<string> kMsgList)
    {
        AppFacade.Instance.Controller.RegisterCommands(kView, kMsgList.ToArray());
    }

    protected void RemoveMessages(View kView, List<string> kMsgList)
    {
        AppFacade.Instance.Controller.RemoveCommands(kView, kMsgList.ToArray());
    }

    public virtual void OnMessage(IMessage kMsg)
    {
    }
}
