/*
 * Sets the value of the given object's Slider, and leaves objects without a Slider unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHelper
{
    public static void SetProgressValue(GameObject kObj, float fValue)
    {
        Slider kSlider = kObj.GetComponent<Slider>();
        if (null != kSlider)
        {
            kSlider.value = fValue;
        }
    }
}
