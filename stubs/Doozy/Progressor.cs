// Stand-in for Doozy UI Manager's Progressor (Doozy.Engine.Progress): a progress in [0, 1].
using System;
using UnityEngine;

namespace Doozy.Engine.Progress
{
    public class Progressor : MonoBehaviour
    {
        public float Progress { get; private set; }

        public void SetProgress(float progress)
        {
            Progress = Math.Clamp(progress, 0f, 1f);
        }
    }
}
