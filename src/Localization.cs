/*
 * Looks up localized text in a CSV table named "Localization" plus the lowercase language code,
 * reading the column named by the uppercase code; until a table loads, GetString returns the key
 * itself.
 */
using UnityEngine;


// 尽量不修改脚本名称，方便以后拓展
public class Localization : Manager
{
    bool m_bValid = false;
    string m_strLanguage = "cn";
    CSVTable m_CSVTblData;
    DataManager m_kDataMgr;
    string m_strLocalization = "Localization";

    void Awake()
    {
        m_kDataMgr = AppFacade.Instance.GetManager<DataManager>();
    }
    public string GetString(string strKey)
    {
        if (!m_bValid || m_CSVTblData == null)
        {
            return strKey;
        }
        return m_CSVTblData.GetValue(strKey, m_strLanguage);
    }

    public void ChangeLanguage(string strLanguage)
    {
        strLanguage = strLanguage.ToUpper();
        if (string.Compare(strLanguage, m_strLanguage) == 0)
        {
            return;
        }
        // The code is stored before loading, so asking again for a language whose table failed to
        // load returns early without retrying.
        m_strLanguage = strLanguage;
        m_CSVTblData = m_kDataMgr.ReadCSVTable(m_strLocalization + m_strLanguage.ToLower()) as CSVTable;
        m_bValid = m_CSVTblData != null;
    }

}
