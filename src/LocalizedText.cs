/*
 * A Text that keeps the assigned string as a key and returns its localized lookup when read.
 */
using UnityEngine.UI;

//Text 国际化转换
public class LocalizedText : Text
{

    public override string text
    {
        get
        {
            return AppFacade.Instance.Localization.GetString(m_Text);
        }
        set
        {
            base.text = value;
        }
    }
}
