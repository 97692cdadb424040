/*
 * Extends the standard Dropdown so a click still opens the list and then notifies an optional
 * onClick listener with the dropdown's GameObject and the pointer event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class CustomDropdown : Dropdown
    {
        public VoidDelegate onClick;

        public delegate void VoidDelegate(GameObject go, BaseEventData kEvtData);

        protected CustomDropdown()
        { }

        private static T GetOrAddComponent<T>(GameObject go) where T : Component
        {
            T comp = go.GetComponent<T>();
            if (!comp)
            {
                comp = go.AddComponent<T>();
            }

            return comp;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // Show runs before the callback, so a listener sees the list already opened.
            Show();

            if (onClick != null)
            {
                onClick(gameObject, eventData);
            }
        }
    }
}
