// Stand-in for Doozy UI Manager's UICanvas (Doozy.Engine.UI): the scene's UICanvas is the master canvas;
// GetMasterCanvas creates one when the scene has none.
using UnityEngine;

namespace Doozy.Engine.UI
{
    public class UICanvas : MonoBehaviour
    {
        private static UICanvas s_Master;

        public Canvas Canvas => GetComponent<Canvas>();

        private void Awake()
        {
            s_Master = this;
        }

        public static UICanvas GetMasterCanvas()
        {
            if (s_Master == null)
            {
                var go = new GameObject("MasterCanvas");
                go.AddComponent<Canvas>();
                go.AddComponent<UICanvas>();
            }

            return s_Master;
        }
    }
}
