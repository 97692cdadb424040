/*
 * Relays Unity EventSystem pointer callbacks to C# events, one event per callback, each passing
 * this listener's own GameObject rather than the pointer data. A callback with no subscribers does
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIClickListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler
{
    public delegate void UIEventProxy(GameObject gb);
    public event UIEventProxy OnClickDown;
    public event UIEventProxy OnClickExit;
    public event UIEventProxy OnClickUp;
    public event UIEventProxy OnClick;
    public void OnPointerUp(PointerEventData eventData)
    {
        if (null != OnClickUp)
        {
            OnClickUp(this.gameObject);
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (null != OnClickExit)
        {
            OnClickExit(this.gameObject);
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (null != OnClickDown)
        {
            OnClickDown(this.gameObject);
        }
    }
    /// <summary>
    /// The EventSystem sends this after the down and up on the same object, so OnClickUp
    /// subscribers are notified first.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (null != OnClick)
        {
            OnClick(this.gameObject);
        }
    }
}
