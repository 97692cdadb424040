using UnityEngine.UI;

//Text 国际化转换
public class LocalizedText : Text
{

    /// <summary>
    /// The setter stores the localized string, and the getter localizes it again.
    /// </summary>
    public override string text
    {
        get
        {
            return AppFacade.Instance.Localization.GetString(m_Text);
        }
        set
        {
            m_Text = AppFacade.Instance.Localization.GetString(value);
        }
    }
}
