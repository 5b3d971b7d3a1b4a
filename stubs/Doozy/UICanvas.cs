// Stand-in for Doozy UI Manager's UICanvas (Doozy.Engine.UI): canvases register by CanvasName while alive;
// GetMasterCanvas returns the one named "MasterCanvas", creating it when the scene has none.
using System.Collections.Generic;
using UnityEngine;

namespace Doozy.Engine.UI
{
    public class UICanvas : MonoBehaviour
    {
        public const string MasterCanvasName = "MasterCanvas";

        private static readonly Dictionary<string, UICanvas> Database = new Dictionary<string, UICanvas>();

        public string CanvasName = MasterCanvasName;

        public Canvas Canvas
        {
            get
            {
                var canvas = GetComponent<Canvas>();
                return canvas != null ? canvas : gameObject.AddComponent<Canvas>();
            }
        }

        public bool IsMasterCanvas => CanvasName == MasterCanvasName;

        private void Awake()
        {
            Database[CanvasName] = this;
        }

        private void OnDestroy()
        {
            if (Database.TryGetValue(CanvasName, out var canvas) && ReferenceEquals(canvas, this))
            {
                Database.Remove(CanvasName);
            }
        }

        public static UICanvas GetUICanvas(string canvasName)
        {
            return Database.TryGetValue(canvasName, out var canvas) && canvas != null ? canvas : null;
        }

        public static UICanvas GetMasterCanvas()
        {
            var master = GetUICanvas(MasterCanvasName);
            if (master != null)
            {
                return master;
            }

            var go = new GameObject(MasterCanvasName);
            go.AddComponent<Canvas>();
            master = go.AddComponent<UICanvas>();
            master.CanvasName = MasterCanvasName;
            Database[MasterCanvasName] = master;
            return master;
        }
    }
}
