// Stand-in for EasingCore (FancyScrollView's easing library): the Ease enum and EasingFunction curves on [0, 1].
namespace EasingCore
{
    public enum Ease
    {
        Linear,
    }

    public delegate float EasingFunction(float t);

    public static class Easing
    {
        // Linear is the only curve the game asks for.
        public static EasingFunction Get(Ease type) => t => t;
    }
}
