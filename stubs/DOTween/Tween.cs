// Stand-in for DOTween's Tween / Tweener (DG.Tweening): a value driven from a start to an end value over a duration,
// stepped by the frame loop (see TweenManager), with easing, completion callback and auto-kill.
using System;
using System.Globalization;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        /// <summary>Called once when the tween reaches its end.</summary>
        public TweenCallback onComplete;

        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease easeType = Ease.OutQuad;
        internal bool autoKill = true;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;

        /// <summary>Captures the start value (first step after creation or restart).</summary>
        internal abstract void Begin();

        /// <summary>Writes the value at the eased ratio t.</summary>
        internal abstract void Apply(float t);

        internal void Step(float deltaTime)
        {
            if (!active || !playing)
            {
                return;
            }

            // A tween on a destroyed Unity object dies with it.
            if (target is UnityEngine.Object unityObject && unityObject == null)
            {
                Kill();
                return;
            }

            if (!started)
            {
                started = true;
                Begin();
            }

            elapsed += deltaTime;
            float ratio = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
            Apply(Easing.Evaluate(easeType, ratio));
            if (ratio >= 1f)
            {
                playing = false;
                try
                {
                    onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a failing callback is logged and the tween still ends.
                    UnityEngine.Debug.LogException(e);
                }

                if (autoKill)
                {
                    Kill();
                }
            }
        }

        internal void Kill()
        {
            active = false;
            playing = false;
        }

        /// <summary>Rewinds to the start value and plays again (also after completion when auto-kill is off).</summary>
        public void Restart()
        {
            if (!active)
            {
                return;
            }

            elapsed = 0f;
            if (started)
            {
                Apply(Easing.Evaluate(easeType, 0f));
            }

            playing = true;
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>Moves the end value; the elapsed time is kept, so the tween continues from its progress.</summary>
        public abstract Tweener ChangeEndValue(object newEndValue, bool snapStartValue = false);

        /// <summary>Sets start and end values and rewinds; a negative duration keeps the current one.</summary>
        public abstract Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f);
    }

    public sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private T _startValue;
        private T _endValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, object target)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = TweenLerp.For<T>();
            this.duration = duration;
            this.target = target;
            TweenManager.Add(this);
        }

        internal override void Begin()
        {
            _startValue = _getter();
        }

        internal override void Apply(float t)
        {
            _setter(_lerp(_startValue, _endValue, t));
        }

        public override Tweener ChangeEndValue(object newEndValue, bool snapStartValue = false)
        {
            _endValue = Convert(newEndValue);
            if (snapStartValue)
            {
                _startValue = _getter();
                started = true;
                elapsed = 0f;
            }

            return this;
        }

        public override Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f)
        {
            _startValue = Convert(newStartValue);
            _endValue = Convert(newEndValue);
            started = true;
            elapsed = 0f;
            if (newDuration >= 0f)
            {
                duration = newDuration;
            }

            return this;
        }

        private static T Convert(object value)
        {
            if (value is T typed)
            {
                return typed;
            }

            return (T) System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    internal static class TweenLerp
    {
        public static Func<T, T, float, T> For<T>()
        {
            object lerp = typeof(T) switch
            {
                var t when t == typeof(float) => new Func<float, float, float, float>((a, b, r) => a + (b - a) * r),
                var t when t == typeof(double) => new Func<double, double, float, double>((a, b, r) => a + (b - a) * r),
                var t when t == typeof(int) =>
                    new Func<int, int, float, int>((a, b, r) => (int) Math.Round(a + (b - a) * (double) r)),
                var t when t == typeof(long) =>
                    new Func<long, long, float, long>((a, b, r) => (long) Math.Round(a + (b - a) * (double) r)),
                var t when t == typeof(UnityEngine.Vector2) => new Func<UnityEngine.Vector2, UnityEngine.Vector2, float,
                    UnityEngine.Vector2>((a, b, r) => new UnityEngine.Vector2(a.x + (b.x - a.x) * r, a.y + (b.y - a.y) * r)),
                var t when t == typeof(UnityEngine.Vector3) => new Func<UnityEngine.Vector3, UnityEngine.Vector3, float,
                    UnityEngine.Vector3>((a, b, r) => new UnityEngine.Vector3(a.x + (b.x - a.x) * r,
                    a.y + (b.y - a.y) * r, a.z + (b.z - a.z) * r)),
                _ => null
            };
            if (lerp == null)
            {
                throw new NotSupportedException("DOTween stand-in cannot tween values of type " + typeof(T));
            }

            return (Func<T, T, float, T>) lerp;
        }
    }
}
