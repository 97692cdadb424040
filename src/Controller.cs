/*
 * Routes named messages to command objects: a Message pairs a name with an untyped body, the
 * Controller keeps the commands registered under each name, and SendCommand calls their OnMessage
 * synchronously, one after another.
 */
using System.Collections.Generic;

public interface IMessage
{
    string Name { get; }
    object Body { get; }
}

public class Message : IMessage
{
    private string m_strName;
    private object m_kBody;

    public Message(string strName, object kBody)
    {
        m_strName = strName;
        m_kBody = kBody;
    }

    public string Name
    {
        get { return m_strName; }
    }

    public object Body
    {
        get { return m_kBody; }
    }
}

public interface ICommand
{
    void OnMessage(IMessage kMsg);
}

/// <summary>
/// Hands each message to every command registered under its name, in the order they registered.
/// </summary>
public class Controller
{
    /// <summary>
    /// A name keeps its entry after its last command is removed, so its list can be empty.
    /// </summary>
    private Dictionary<string, List<ICommand>> m_kCommands = new Dictionary<string, List<ICommand>>();

    public void RegisterCommands(ICommand kCommand, string[] arrNames)
    {
        foreach (string strName in arrNames)
        {
            List<ICommand> kList = null;
            if (!m_kCommands.TryGetValue(strName, out kList))
            {
                kList = new List<ICommand>();
                m_kCommands.Add(strName, kList);
            }
            // Registering the same command under a name twice leaves one entry, so it gets each
            // message once.
            if (!kList.Contains(kCommand))
            {
                kList.Add(kCommand);
            }
        }
    }

    public void RemoveCommands(ICommand kCommand, string[] arrNames)
    {
        foreach (string strName in arrNames)
        {
            List<ICommand> kList = null;
            if (m_kCommands.TryGetValue(strName, out kList))
            {
                // Unknown names and commands that were never registered are ignored.
                kList.Remove(kCommand);
            }
        }
    }

    public void SendCommand(IMessage kMsg)
    {
        List<ICommand> kList = null;
        // A message with a name nobody registered is dropped without an error.
        if (!m_kCommands.TryGetValue(kMsg.Name, out kList))
        {
            return;
        }
        // A copy, so a command may register or remove itself while handling the message.
        foreach (ICommand kCommand in kList.ToArray())
        {
            kCommand.OnMessage(kMsg);
        }
    }
}
