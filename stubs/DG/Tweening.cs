// Stand-in for DOTween: each tween moves its target's value over its duration in engine time and
// then calls its OnComplete; a sequence runs its parts by position (Append, Insert,
// AppendInterval, SetDelay, SetLoops; -1 loops forever and never completes).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal float delay, duration;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal float elapsed;
        internal bool begun, completed, inSequence;
        internal int loopDone;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + duration * loops;
        /// <summary>DOTween's safe mode: a tween whose target was destroyed is killed, without its OnComplete.</summary>
        internal virtual bool Dead => false;

        /// <summary>Takes the start values, when the tween first runs after its delay.</summary>
        internal virtual void Begin() { }
        /// <summary>Puts the target at a point of one loop, t in 0..1 (before easing).</summary>
        internal abstract void Apply(float t, int loop);

        /// <summary>Moves the tween to <paramref name="time"/> since it started; true once complete.</summary>
        internal bool Goto(float time)
        {
            if (completed) return true;
            if (Dead) return completed = true;
            if (time < delay) return false;
            float local = time - delay;
            if (!begun) { begun = true; Begin(); }
            if (loops >= 0 && local >= duration * loops - 1e-5f)
            {
                Apply(1, loops - 1);
                completed = true;
                Fire(onComplete);
                return true;
            }
            int loop = duration <= 0 ? 0 : (int)(local / duration);
            float t = duration <= 0 ? 1 : (local - loop * duration) / duration;
            Apply(t, loop);
            return false;
        }

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Host.Report(e); }
        }
    }

    public abstract class Tweener : Tween { }

    sealed class Tweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> by;
        readonly T end;
        T start, target;

        internal Tweener(Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> by = null)
        {
            this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp; this.by = by;
            owner = get.Target?.GetType().GetFields().Select(f => f.GetValue(get.Target)).OfType<UnityEngine.Object>().FirstOrDefault();
        }

        /// <summary>The engine object the tween reads and moves.</summary>
        readonly UnityEngine.Object owner;
        internal override bool Dead => !ReferenceEquals(owner, null) && owner == null;

        internal override void Begin()
        {
            start = get();
            target = by == null ? end : by(start, end);
        }
        internal override void Apply(float t, int loop) => set(lerp(start, target, Eased(t)));
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> parts = new List<(float, Tween)>();

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float at, Tween t)
        {
            if (t == null) return;
            DOTween.active.Remove(t);
            t.inSequence = true;
            parts.Add((at, t));
            duration = Math.Max(duration, at + t.FullDuration);
        }
        internal void Extend(float seconds) => duration += seconds;
        internal override bool Dead => parts.Any(p => p.tween.Dead);

        internal override void Apply(float t, int loop)
        {
            float time = t * duration;
            if (loop != loopDone)
            {
                // A new loop: the parts play again from their start.
                foreach (var p in parts) { p.tween.Goto(float.MaxValue); p.tween.completed = false; }
                loopDone = loop;
            }
            foreach (var p in parts.ToList())
                if (time >= p.at || t >= 1) p.tween.Goto(t >= 1 ? float.MaxValue : time - p.at);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Host.Tick += Update;
            Host.OnReset += () => active.Clear();
        }

        internal static T Play<T>(T t) where T : Tween { active.Add(t); return t; }

        public static Sequence Sequence() => Play(new Sequence());

        static void Update(float dt)
        {
            foreach (var t in active.ToList())
            {
                if (t.inSequence || !active.Contains(t)) continue;
                t.elapsed += dt;
                if (t.Goto(t.elapsed)) active.Remove(t);
            }
        }

        internal static Tweener To(Func<float> get, Action<float> set, float end, float d) =>
            Play(new Tweener<float>(get, set, end, d, (a, b, t) => a + (b - a) * t));
        internal static Tweener To(Func<Vector3> get, Action<Vector3> set, Vector3 end, float d, bool relative = false) =>
            Play(new Tweener<Vector3>(get, set, end, d, Vector3.LerpUnclamped, relative ? (a, b) => a + b : (Func<Vector3, Vector3, Vector3>)null));
        internal static Tweener To(Func<Vector2> get, Action<Vector2> set, Vector2 end, float d) =>
            Play(new Tweener<Vector2>(get, set, end, d, (a, b, t) => a + (b - a) * t));
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.Extend(interval); return s; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// In this stub the snapping argument is ignored, here and in the other shortcuts that take
        /// it, so values are never rounded to whole numbers; DOTween snaps them when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 to, float d, bool snapping = false) =>
            DOTween.To(() => t.position, v => t.position = v, to, d);
        public static Tweener DOLocalMove(this Transform t, Vector3 to, float d, bool snapping = false) =>
            DOTween.To(() => t.localPosition, v => t.localPosition = v, to, d);
        public static Tweener DOLocalMoveY(this Transform t, float to, float d, bool snapping = false) =>
            DOTween.To(() => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), to, d);
        public static Tweener DOScale(this Transform t, Vector3 to, float d) =>
            DOTween.To(() => t.localScale, v => t.localScale = v, to, d);
        public static Tweener DOScale(this Transform t, float to, float d) => t.DOScale(new Vector3(to, to, to), d);
        public static Tweener DOScaleX(this Transform t, float to, float d) =>
            DOTween.To(() => t.localScale.x, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z), to, d);
        public static Tweener DOScaleY(this Transform t, float to, float d) =>
            DOTween.To(() => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), to, d);
        /// <summary>
        /// This stub ignores the rotate mode and interpolates the Euler angles one component at a
        /// time. DOTween's RotateMode.Fast takes the shortest way round, and FastBeyond360 lets a
        /// rotation go past 360.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 to, float d, RotateMode mode = RotateMode.Fast) =>
            DOTween.To(() => t.eulerAngles, v => t.eulerAngles = v, to, d);
        public static Tweener DOLocalRotate(this Transform t, Vector3 to, float d) =>
            DOTween.To(() => t.localEulerAngles, v => t.localEulerAngles = v, to, d);
        /// <summary>
        /// Here this is a plain relative tween that writes the whole localEulerAngles every frame,
        /// and the mode is ignored. So it does not blend with other tweens on the same transform,
        /// as DOTween's blendable tweens do.
        /// </summary>
        public static Tween DOBlendableLocalRotateBy(this Transform t, Vector3 by, float d, RotateMode mode = RotateMode.Fast) =>
            DOTween.To(() => t.localEulerAngles, v => t.localEulerAngles = v, by, d, true);
        public static Tweener DOFieldOfView(this Camera c, float to, float d) =>
            DOTween.To(() => c.fieldOfView, v => c.fieldOfView = v, to, d);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup g, float to, float d) =>
            DOTween.To(() => g.alpha, v => g.alpha = v, to, d);
        public static Tweener DOFade(this Graphic g, float to, float d) =>
            DOTween.To(() => g.color.a, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v), to, d);
        public static Tweener DOAnchorPos(this RectTransform r, Vector2 to, float d, bool snapping = false) =>
            DOTween.To(() => r.anchoredPosition, v => r.anchoredPosition = v, to, d);
        public static Tweener DOAnchorPosX(this RectTransform r, float to, float d, bool snapping = false) =>
            DOTween.To(() => r.anchoredPosition.x, v => r.anchoredPosition = new Vector2(v, r.anchoredPosition.y), to, d);
        public static Tweener DOAnchorPosY(this RectTransform r, float to, float d, bool snapping = false) =>
            DOTween.To(() => r.anchoredPosition.y, v => r.anchoredPosition = new Vector2(r.anchoredPosition.x, v), to, d);
    }
}
