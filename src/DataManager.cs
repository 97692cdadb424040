/// <summary>
/// Loads a named text resource through ResourceManager and parses it as a CSVTable, logging and
/// returning null when the text is missing, or returning null when parsing fails.
/// </summary>
public class DataManager : Manager
{
    public DataManager()
    {
    }

    public Table ReadCSVTable(string strName)
    {
        string strContent = AppFacade.Instance.GetManager<ResourceManager>().LoadText(strName);
        if (strContent == null)
        {
            AppFacade.Instance.LogMgr.LogError("Read Table Error ,No This Table: " + strName);
            return null;
        }

        CSVTable table = new CSVTable();
        if (!table.BuildTable(strContent))
        {
            return null;
        }

        return table;
    }
}
