// Stand-in for Doozy UI Manager's Progressor (Doozy.Engine.Progress): a progress in [0, 1] mapped onto
// [MinValue, MaxValue], raising OnProgressChanged / OnValueChanged when set.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Doozy.Engine.Progress
{
    [Serializable]
    public class ProgressEvent : UnityEvent<float>
    {
    }

    public class Progressor : MonoBehaviour
    {
        public float MinValue;
        public float MaxValue = 1f;
        public ProgressEvent OnProgressChanged = new ProgressEvent();
        public ProgressEvent OnValueChanged = new ProgressEvent();

        public float Progress { get; private set; }
        public float Value { get; private set; }

        public void SetProgress(float progress)
        {
            Progress = Math.Clamp(progress, 0f, 1f);
            Value = MinValue + (MaxValue - MinValue) * Progress;
            OnProgressChanged?.Invoke(Progress);
            OnValueChanged?.Invoke(Value);
        }
    }
}
