using UnityEngine;
using UnityEngine.EventSystems;

namespace SKY
{
    /// <summary>
    /// Passes a pointer click on its object to onClick.
    /// </summary>
    public class UIEventTriggerListener : MonoBehaviour, IPointerClickHandler
    {
        public delegate void VoidDelegate(GameObject go);
        public VoidDelegate onClick;

        /// <summary>
        /// The object's listener, added the first time.
        /// </summary>
        public static UIEventTriggerListener Get(GameObject go)
        {
            UIEventTriggerListener listener = go.GetComponent<UIEventTriggerListener>();
            if (listener == null) {
                listener = go.AddComponent<UIEventTriggerListener>();
            }
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null) {
                onClick(gameObject);
            }
        }
    }
}
