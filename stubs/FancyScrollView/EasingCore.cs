// Stand-in for EasingCore (FancyScrollView's easing library): the Ease enum and EasingFunction curves on [0, 1].
using System;

namespace EasingCore
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InSine,
        OutSine,
        InOutSine,
    }

    public delegate float EasingFunction(float t);

    public static class Easing
    {
        public static EasingFunction Get(Ease type)
        {
            switch (type)
            {
                case Ease.InQuad:
                    return t => t * t;
                case Ease.OutQuad:
                    return t => 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad:
                    return t => t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InCubic:
                    return t => t * t * t;
                case Ease.OutCubic:
                    return t => 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic:
                    return t => t < 0.5f ? 4f * t * t * t : 1f - (float) Math.Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InSine:
                    return t => 1f - (float) Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return t => (float) Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return t => (float) (-(Math.Cos(Math.PI * t) - 1) / 2);
                default:
                    return t => t;
            }
        }
    }
}
