// Stand-in for DOTween's Tween / Tweener (DG.Tweening): a value driven from a start to an end value over a duration,
// stepped by the frame loop (see TweenManager), with easing, completion callback and auto-kill.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease easeType = Ease.OutQuad;
        internal bool autoKill = true;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;

        /// <summary>Captures the start value (first step after creation).</summary>
        internal abstract void Begin();

        internal abstract void Apply(float t);

        internal void Step(float deltaTime)
        {
            if (!playing)
            {
                return;
            }

            // A tween on a destroyed Unity object dies with it.
            if (target is UnityEngine.Object unityObject && unityObject == null)
            {
                active = false;
                return;
            }

            if (!started)
            {
                started = true;
                Begin();
            }

            elapsed += deltaTime;
            float ratio = Math.Min(1f, elapsed / duration);
            Apply(Easing.Evaluate(easeType, ratio));
            if (ratio >= 1f)
            {
                playing = false;
                onComplete?.Invoke();
                active = !autoKill;
            }
        }

        /// <summary>Plays again from the start value.</summary>
        public void Restart()
        {
            elapsed = 0f;
            playing = true;
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>Moves the end value and rewinds, still playing; with snapStartValue the start value becomes the target's current value.</summary>
        public abstract Tweener ChangeEndValue(object newEndValue, bool snapStartValue = false);

        /// <summary>Sets start and end values and rewinds.</summary>
        public abstract Tweener ChangeValues(object newStartValue, object newEndValue);
    }

    public sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private T _startValue;
        private T _endValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, object target,
            Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerp;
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
            if (snapStartValue)
            {
                _startValue = _getter();
            }
            _endValue = (T) newEndValue;
            elapsed = 0f;
            return this;
        }

        public override Tweener ChangeValues(object newStartValue, object newEndValue)
        {
            _startValue = (T) newStartValue;
            _endValue = (T) newEndValue;
            started = true;
            elapsed = 0f;
            return this;
        }
    }
}
