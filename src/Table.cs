/*
 * Holds config data as a two-level dictionary, row key to column name to string value, filled by
 * BuildTable and then read through GetItem, GetValue, GetVector3 or ItemList. CSVTable reads
 * column names from the first line, skips the second, and keys later rows by their first field.
 * JsonTable turns each top-level property into a row and each nested property into a column.
 * Lookups return null, or a zero vector, when a row or column is missing.
 */
using System.Collections.Generic;

public abstract class Table
{
    public Table()
    {
    }
}
///////////////////////////////////////////////////////////////////////////////////////////////////
public class CSVTable : Table
{
    /// <summary>
    /// BuildTable only adds to this map, so building twice on one instance fails at the first
    /// repeated row key.
    /// </summary>
    Dictionary<string, Dictionary<string, string>> m_kDataList = new Dictionary<string, Dictionary<string, string>>();

    public bool BuildTable(string strContent)
    {
        // Carriage returns are stripped so CRLF text splits cleanly on '\n' alone.
        strContent = strContent.Replace("\r", string.Empty);

        string[] contentLines = strContent.Split('\n');
        if (contentLines.Length == 0)
        {
            AppFacade.Instance.LogMgr.Log("Read table error, key line is invalid");
            return false;
        }

        string[] itemKey = contentLines[0].Split(',');
        int itemKeyCount = itemKey.Length;

        if (itemKeyCount <= 0)
        {
            AppFacade.Instance.LogMgr.Log("Read table error, no head Keys");
            return false;
        }

        // Skip key line and comment line
        for (int i = 2; i < contentLines.Length; i++)
        {
            string[] valueKey = contentLines[i].Split(',');
            // Rows with fewer fields than the header, such as a trailing blank line, are skipped;
            // fields past the header count are ignored.
            if (valueKey.Length < itemKeyCount)
            {
                continue;
            }

            // For header "ID,CN,EN" and row "hi,Ni hao,Hello", the row is stored under "hi" as
            // {ID: hi, CN: Ni hao, EN: Hello}, so the key column stays in the map.
            string strItemKey = valueKey[0];
            Dictionary<string, string> items = new Dictionary<string, string>();
            for (int ii = 0; ii < itemKeyCount; ii++)
            {
                items.Add(itemKey[ii], valueKey[ii]);
            }
            // Dictionary.Add throws on a repeated row key here, or on a repeated header name
            // above, which aborts the build.
            m_kDataList.Add(strItemKey, items);
        }

        return true;
    }

    public Dictionary<string, string> GetItem(string strKey)
    {
        if (m_kDataList.ContainsKey(strKey))
        {
            return m_kDataList[strKey];
        }
        return null;
    }

    public string GetValue(string strItemKey, string strValKey)
    {
        if (m_kDataList.ContainsKey(strItemKey))
        {
            Dictionary<string, string> values = m_kDataList[strItemKey];
            if (values.ContainsKey(strValKey))
            {
                return values[strValKey];
            }
            return null;
        }

        return null;
    }

    /// <summary>
    /// Returns the zero vector when the row or column is absent; otherwise DataUtil parses the
    /// value with a space separator, the same one JsonTable uses when joining arrays.
    /// </summary>
    public UnityEngine.Vector3 GetVector3(string strItemKey, string strValKey)
    {
        UnityEngine.Vector3 vec3 = new UnityEngine.Vector3();
        if (m_kDataList.ContainsKey(strItemKey))
        {
            Dictionary<string, string> values = m_kDataList[strItemKey];
            if (values.ContainsKey(strValKey))
            {
                vec3 = DataUtil.GetVector3(values[strValKey], ' ');
            }
        }

        return vec3;
    }

    /// <summary>
    /// Exposes the live dictionary, so edits made by callers change later lookups.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> ItemList
    {
        get { return m_kDataList; }
    }

}
///////////////////////////////////////////////////////////////////////////////////////////////////

public class JsonTable : Table
{
    Dictionary<string, Dictionary<string, string>> m_kDataList = new Dictionary<string, Dictionary<string, string>>();

    public bool BuildTable(string strContent)
    {
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(strContent);

        foreach (string strItemKey in jsonData.Keys)
        {
            LitJson.JsonData valueKey = jsonData[strItemKey];

            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string strValueKey in valueKey.Keys)
            {
                LitJson.JsonData data = valueKey[strValueKey];

                // JSON nulls are left out of the row, so GetValue returns null for them just as
                // for absent columns.
                if (data == null) continue;

                if (data.IsArray)
                {
                    string arrayValue = string.Empty;
                    // An array [1, null, 3] becomes "1 null 3": null or empty elements are written
                    // as null and elements are joined by single spaces.
                    for (int i = 0; i < data.Count; i++)
                    {
                        string jsonValue = data[i] == null ? null : data[i].ToString();
                        if (string.IsNullOrEmpty(jsonValue))
                            arrayValue += "null";
                        else
                            arrayValue += jsonValue;

                        if (i < data.Count - 1)
                            arrayValue += " ";
                    }
                    values.Add(strValueKey, arrayValue);
                }
                else
                {
                    // Non-array values, nested objects included, are stored as their ToString
                    // text.
                    values.Add(strValueKey, data.ToString());
                }
            }

            m_kDataList.Add(strItemKey, values);
        }

        return true;
    }

    public Dictionary<string, string> GetItem(string strKey)
    {
        if (m_kDataList.ContainsKey(strKey))
        {
            return m_kDataList[strKey];
        }
        return null;
    }

    public string GetValue(string strItemKey, string strValKey)
    {
        if (m_kDataList.ContainsKey(strItemKey))
        {
            Dictionary<string, string> values = m_kDataList[strItemKey];
            if (values.ContainsKey(strValKey))
            {
                return values[strValKey];
            }
            return null;
        }

        return null;
    }

    public UnityEngine.Vector3 GetVector3(string strItemKey, string strValKey)
    {
        UnityEngine.Vector3 vec3 = new UnityEngine.Vector3();
        if (m_kDataList.ContainsKey(strItemKey))
        {
            Dictionary<string, string> values = m_kDataList[strItemKey];
            if (values.ContainsKey(strValKey))
            {
                vec3 = DataUtil.GetVector3(values[strValKey], ' ');
            }
        }

        return vec3;
    }

    public Dictionary<string, Dictionary<string, string>> ItemList
    {
        get { return m_kDataList; }
    }
}
