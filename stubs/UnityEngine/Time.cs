// Stand-in for Unity's UnityEngine.Time: the frame clock, advanced by Engine.Frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float realDelta)
        {
            unscaledDeltaTime = realDelta;
            deltaTime = realDelta;
            // Unity smooths over recent frames; a short exponential average does the same job.
            smoothDeltaTime = frameCount == 0 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
            time += deltaTime;
            unscaledTime += realDelta;
            frameCount++;
        }
    }
}
