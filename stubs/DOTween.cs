// Stand-in for DG.Tweening (DOTween, the tweening plug-in): tweens and sequences that advance on
// UnityEngine.Host.Tick by Time.deltaTime, capture their start value when they begin and end on
// their exact end value. Tweens whose target was destroyed are killed; all are cleared on Host.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T value);

    /// <summary>
    /// Only these four eases exist here. Evaluate treats any value it does not list as OutQuad,
    /// which is also DOTween's default ease.
    /// </summary>
    public enum Ease { OutQuad, OutBack, InBack, InOutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum LogBehaviour { ErrorsOnly }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;
        internal bool killed, nested;
        internal float elapsed;

        // Length of the whole tween (all loops), which a sequence needs to place it on its timeline.
        internal abstract float FullDuration { get; }
        // Advances by dt; returns true when the tween has reached its end.
        internal abstract bool Step(float dt);

        internal bool TargetDestroyed { get { return !ReferenceEquals(target, null) && target == null; } }

        internal void Finish()
        {
            killed = true;
            if (onComplete != null) onComplete();
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete)
            {
                Step(float.PositiveInfinity);
                Finish();
            }
            killed = true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started;

        internal override float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        protected abstract void Begin();
        // t is the eased position in the pass: 0 = start value, 1 = end value (exactly).
        protected abstract void Apply(float t);

        internal override bool Step(float dt)
        {
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            int passes = loops < 0 ? int.MaxValue : loops;
            if (duration <= 0 || float.IsPositiveInfinity(elapsed) || (loops >= 0 && elapsed >= duration * passes))
            {
                bool back = loopType == LoopType.Yoyo && (passes - 1) % 2 == 1;
                Apply(back ? 0 : 1);
                return true;
            }
            int pass = (int)(elapsed / duration);
            float local = (elapsed - pass * duration) / duration;
            if (loopType == LoopType.Yoyo && pass % 2 == 1) local = 1 - local;
            Apply(local <= 0 ? 0 : local >= 1 ? 1 : Evaluate(ease, local));
            return false;
        }

        static float Evaluate(Ease e, float x)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.OutBack: x -= 1; return x * x * ((s + 1) * x + s) + 1;
                case Ease.InBack: return x * x * ((s + 1) * x - s);
                case Ease.InOutBounce: return x < 0.5f ? (1 - Bounce(1 - 2 * x)) / 2 : (1 + Bounce(2 * x - 1)) / 2;
                default: return x * (2 - x);
            }
        }

        static float Bounce(float x)
        {
            const float n = 7.5625f, d = 2.75f;
            if (x < 1 / d) return n * x * x;
            if (x < 2 / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
            if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
            x -= 2.625f / d;
            return n * x * x + 0.984375f;
        }
    }

    public class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        T from, to, endValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        protected override void Begin()
        {
            from = getter();
            to = relative ? add(from, endValue) : endValue;
        }

        protected override void Apply(float t)
        {
            setter(t == 0 ? from : t == 1 ? to : lerp(from, to, t));
        }
    }

    public class Sequence : Tween
    {
        class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }

        readonly List<Item> items = new List<Item>();
        float duration;

        internal override float FullDuration { get { return duration; } }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.nested = true;
            items.Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        internal override bool Step(float dt)
        {
            elapsed = Math.Min(elapsed + dt, duration);
            foreach (Item it in items.ToArray())
            {
                if (it.done || elapsed < it.at || killed) continue;
                if (it.callback != null) { it.done = true; it.callback(); continue; }
                Tween t = it.tween;
                if (t.killed || t.TargetDestroyed) { it.done = true; continue; }
                // A nested tween is moved to the sequence's position relative to its own start.
                float local = elapsed >= duration ? float.PositiveInfinity : elapsed - it.at;
                if (t.Step(local - t.elapsed)) { it.done = true; t.Finish(); }
            }
            return elapsed >= duration;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Host.Tick += Update;
            Host.Resetting += () => active.Clear();
        }

        /// <summary>
        /// Init ignores all three arguments in this stub: tweens are never recycled, and safe mode
        /// and log settings have no effect. Real DOTween applies them.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b), setter);
        }

        public static TweenerCore<Vector2> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new TweenerCore<Vector2>(getter, setter, endValue, duration,
                (a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t),
                (a, b) => new Vector2(a.x + b.x, a.y + b.y)), setter);
        }

        public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration,
                (a, b, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t),
                (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z)), setter);
        }

        public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new TweenerCore<Color>(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a)), setter);
        }

        // A setter that is a method of a Unity object (a lambda using only its fields) makes that object the target.
        static T Add<T>(T t, Delegate setter) where T : Tween
        {
            // Real DOTween gives a tween made with To no target unless SetTarget is called. Here a
            // Unity object behind the setter becomes the target, and Update kills the tween once
            // that object is destroyed.
            t.target = setter.Target as UnityEngine.Object;
            return Add(t);
        }

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || t.nested) continue;
                if (t.TargetDestroyed) { t.killed = true; continue; }
                if (t.Step(dt) && !t.killed) t.Finish();
            }
            active.RemoveAll(t => t.killed || t.nested);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t) where T : Tweener { t.relative = true; return t; }
        /// <summary>
        /// Only a Tweener can be looped in this stub, so a Sequence always plays once. In DOTween,
        /// SetLoops applies to sequences too.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tweener
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static T Target<T>(T t, UnityEngine.Object target) where T : Tween { t.target = target; return t; }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Target(DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration), target);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Target(DOTween.To(() => target.position, v => target.position = v, endValue, duration), target);
        }

        public static TweenerCore<float> DOMoveY(this Transform target, float endValue, float duration)
        {
            return Target(DOTween.To(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration), target);
        }

        public static TweenerCore<float> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Target(DOTween.To(() => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration), target);
        }

        public static TweenerCore<Color> DOColor(this Image target, Color endValue, float duration)
        {
            return Target(DOTween.To(() => target.color, c => target.color = c, endValue, duration), target);
        }

        public static TweenerCore<float> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Target(DOTween.To(() => target.orthographicSize, s => target.orthographicSize = s, endValue, duration), target);
        }
    }
}
