// Stand-in for DOTween's Ease enum (DG.Tweening) and the easing curves applied to a tween's ratio.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
    }

    internal static class Easing
    {
        public static float Evaluate(Ease ease, float t) => ease == Ease.Linear ? t : 1f - (1f - t) * (1f - t);
    }
}
