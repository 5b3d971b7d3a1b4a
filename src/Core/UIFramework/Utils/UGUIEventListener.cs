/*
 * Adds a pointer-down handler to a GameObject. Get reuses the listener already on the object, so
 * there is at most one listener per object. Every press calls onPress with the object and true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Core.UIFramework.Utils
{
    /// <summary>
    /// UGUI按下的监听,挂在要监听的物体上
    /// </summary>
    public class UGUIEventListener : MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// 按下的回调(isPressed为true)
        /// </summary>
        public delegate void BoolDelegate(GameObject go, bool isPressed);

        /// <summary>
        /// Holds a delegate, so assigning to it replaces earlier callbacks and += combines them.
        /// </summary>
        public BoolDelegate onPress;

        /// <summary>
        /// 获取物体上的监听,没有就添加一个
        /// </summary>
        public static UGUIEventListener Get(GameObject go)
        {
            UGUIEventListener listener = go.GetComponent<UGUIEventListener>();
            // Reusing an existing listener keeps callbacks that were already set from being split
            // across several components.
            if (listener == null)
            {
                listener = go.AddComponent<UGUIEventListener>();
            }

            return listener;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // With no callback set, a press is ignored.
            if (onPress != null)
            {
                onPress(gameObject, true);
            }
        }
    }
}
