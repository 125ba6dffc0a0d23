// Stand-in for DOTween (DG.Tweening). Not DOTween: only the members the game calls. Tweens run on the
// engine stand-in's frames (scaled time unless SetUpdate(true)), reach their end value after their
// duration and delay, then fire OnComplete; infinite loops never complete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, WorldAxisAdd, LocalAxisAdd }
    /// <summary>
    /// Only ErrorsOnly exists in this stub; DOTween also defines Default and Verbose.
    /// </summary>
    public enum LogBehaviour { ErrorsOnly }
    public enum Ease
    {
        Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart,
        InCirc, OutCirc, OutElastic, InBack, OutBack
    }

    public interface IDOTweenInit { }

    public static class DOTween
    {
        private sealed class Init_ : IDOTweenInit { }
        /// <summary>
        /// This stub ignores every argument and returns a new empty handle, whereas DOTween applies
        /// the recycling, safe mode and log settings it is given.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { return new Init_(); }
        public static Sequence Sequence() { return TweenManager.Add(new Sequence()); }
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, unscaled, playing = true, killed, inSequence;
        internal TweenCallback onComplete;

        internal abstract float Duration { get; }
        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : Duration * Math.Max(1, loops); } }
        /// <summary>Places the tween at a time measured from its start, past its delay.</summary>
        internal abstract void Goto(float time);

        public void Pause() { playing = false; }
        public void Restart() { elapsed = 0; playing = true; Goto(0); }
        public void Complete()
        {
            if (killed || loops < 0) return;
            Goto(FullDuration);
            Finish();
        }
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) { Complete(); return; }
            killed = true;
        }
        public YieldInstruction WaitForKill() { return new WaitUntilKilled(this); }

        internal void Finish()
        {
            killed = true;
            try { onComplete?.Invoke(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        /// <summary>Loop position and direction for a time: the eased 0..1 progress and the loop index.</summary>
        internal (float t, int loop) LoopPosition(float time)
        {
            float d = Duration;
            if (d <= 0) return (1f, 0);
            int loop = (int)Math.Floor(time / d);
            float local = time - loop * d;
            if (loops >= 0 && loop >= Math.Max(1, loops)) { loop = Math.Max(1, loops) - 1; local = d; }
            float t = local / d;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            return (Easing.Evaluate(ease, t), loop);
        }

        /// <summary>Waits, in a coroutine, until the tween is killed.</summary>
        private sealed class WaitUntilKilled : YieldInstruction, System.Collections.IEnumerator
        {
            private readonly Tween _t;
            public WaitUntilKilled(Tween t) { _t = t; }
            public object Current { get { return null; } }
            public bool MoveNext() { return !_t.killed; }
            public void Reset() { }
        }
    }

    public class Tweener : Tween
    {
        internal float duration;
        internal Action begin;
        internal Action<float, int> apply;
        private bool _begun;
        internal override float Duration { get { return duration; } }
        internal override void Goto(float time)
        {
            if (!_begun) { _begun = true; begin?.Invoke(); }
            var (t, loop) = LoopPosition(time);
            apply(t, loop);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(Tween tween, float start)> _items = new List<(Tween, float)>();
        private float _length;
        internal override float Duration { get { return _length; } }
        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            TweenManager.Active.Remove(t);
            _items.Add((t, _length));
            _length += t.delay + t.FullDuration;
            return this;
        }
        internal override void Goto(float time)
        {
            float d = Duration;
            float local = d <= 0 ? 0 : time - (float)Math.Floor(time / d) * d;
            if (loops >= 0 && time >= FullDuration) local = d;
            foreach (var (tween, start) in _items)
                if (local >= start + tween.delay) tween.Goto(Math.Min(local - start - tween.delay, tween.FullDuration));
        }
    }

    internal static class TweenManager
    {
        internal static readonly List<Tween> Active = new List<Tween>();
        private static bool _hooked;

        internal static T Add<T>(T t) where T : Tween
        {
            if (!_hooked)
            {
                _hooked = true;
                Engine.PackageUpdate += Update;
                Engine.ResetHooks += () => Active.Clear();
            }
            Active.Add(t);
            return t;
        }

        internal static int Kill(object target, bool complete)
        {
            var list = Active.Where(t => ReferenceEquals(t.target, target) && !t.killed).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }

        internal static IEnumerable<Tween> Of(object target) { return Active.Where(t => ReferenceEquals(t.target, target) && !t.killed).ToList(); }

        private static void Update(bool late)
        {
            foreach (var t in Active.ToArray())
            {
                if (t.killed || t.target is UnityEngine.Object o && o == null) { t.killed = true; Active.Remove(t); continue; }
                if (!t.playing) continue;
                float dt = t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                t.elapsed += dt;
                if (t.elapsed < t.delay) continue;
                float time = t.elapsed - t.delay;
                try
                {
                    t.Goto(Math.Min(time, t.FullDuration));
                    if (time >= t.FullDuration) { Active.Remove(t); t.Finish(); }
                }
                catch (Exception ex)
                {
                    // As DOTween's safe mode: a tween whose target fails is killed with a warning.
                    t.killed = true;
                    Active.Remove(t);
                    Debug.LogWarning("DOTween: a tween was killed because its target failed: " + ex.GetType().Name + ": " + ex.Message);
                }
            }
        }
    }

    internal static class Easing
    {
        internal static float Evaluate(Ease e, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - Mathf.Pow(1 - t, 4);
                case Ease.InCirc: return 1 - Mathf.Sqrt(1 - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1 - Mathf.Pow(t - 1, 2));
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
                case Ease.OutElastic: return t == 0 || t == 1 ? t : Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * (2 * Mathf.PI / 3)) + 1;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    /// <summary>The DO* shortcuts the game calls.</summary>
    public static class ShortcutExtensions
    {
        private static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> sub)
        {
            var tw = new Tweener { target = target, duration = duration };
            T from = default(T), to = end;
            tw.begin = () =>
            {
                from = get();
                to = tw.relative ? add(from, end) : end;
            };
            tw.apply = (t, loop) =>
            {
                T a = from, b = to;
                if (tw.loopType == LoopType.Incremental)
                    for (int i = 0; i < loop; i++) { var step = sub(b, a); a = b; b = add(b, step); }
                set(lerp(a, b, t));
            };
            return TweenManager.Add(tw);
        }

        private static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
        { return To(target, get, set, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b); }
        private static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        { return To(target, get, set, end, duration, Vector3.LerpUnclamped, (a, b) => a + b, (a, b) => a - b); }
        private static Tweener Colour(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        { return To(target, get, set, end, duration, (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t), (a, b) => a + b, (a, b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a)); }
        private static Color Alpha(Color c, float a) { c.a = a; return c; }

        /// <summary>
        /// This stub ignores snapping here and in the other shortcuts; in DOTween, true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) { return Vector(t, () => t.position, v => t.position = v, end, duration); }
        public static Tweener DOMoveX(this Transform t, float end, float duration, bool snapping = false) { return Float(t, () => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), end, duration); }
        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false) { return Float(t, () => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), end, duration); }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) { return Vector(t, () => t.localPosition, v => t.localPosition = v, end, duration); }
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false) { return Float(t, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z), end, duration); }
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) { return Float(t, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), end, duration); }
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) { return Vector(t, () => t.localScale, v => t.localScale = v, end, duration); }
        public static Tweener DOScale(this Transform t, float end, float duration) { return DOScale(t, new Vector3(end, end, end), duration); }
        public static Tweener DOScaleX(this Transform t, float end, float duration) { return Float(t, () => t.localScale.x, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z), end, duration); }
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(t, () => t.rotation, q => t.rotation = q, end, duration, mode); }
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(t, () => t.localRotation, q => t.localRotation = q, end, duration, mode); }
        private static Tweener Rotate(Transform target, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float duration, RotateMode mode)
        {
            var tw = new Tweener { target = target, duration = duration };
            Quaternion from = Quaternion.identity;
            tw.begin = () => from = get();
            tw.apply = (t, loop) =>
            {
                // This stub treats WorldAxisAdd like LocalAxisAdd, multiplying the start rotation
                // on the right, whereas DOTween adds a WorldAxisAdd rotation around the world
                // axes.
                bool add = tw.relative || mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd;
                if (add) set(from * Quaternion.Euler(end * (t + (tw.loopType == LoopType.Incremental ? loop : 0))));
                else set(Quaternion.SlerpUnclamped(from, Quaternion.Euler(end), t));
            };
            return TweenManager.Add(tw);
        }
        /// <summary>
        /// This stub ignores vibrato, randomness and snapping. Each frame takes a fresh random x
        /// and y offset within a strength that shrinks linearly when fadeOut is set and is zero at
        /// the end, whereas DOTween uses vibrato and randomness to shape the shake.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            var tw = new Tweener { target = t, duration = duration, ease = Ease.Linear };
            Vector3 origin = Vector3.zero;
            tw.begin = () => origin = t.localPosition;
            tw.apply = (p, loop) =>
            {
                float s = p >= 1 ? 0 : strength * (fadeOut ? 1 - p : 1);
                t.localPosition = origin + new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), 0);
            };
            return TweenManager.Add(tw);
        }
        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            var tw = c.transform.DOShakePosition(duration, strength, vibrato, randomness, false, fadeOut);
            tw.target = c;
            return tw;
        }
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration, bool snapping = false) { return Float(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), end, duration); }
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration, bool snapping = false) { return Float(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), end, duration); }
        public static Tweener DOPivotX(this RectTransform t, float end, float duration) { return Float(t, () => t.pivot.x, v => t.pivot = new Vector2(v, t.pivot.y), end, duration); }

        public static Tweener DOFade(this Graphic g, float end, float duration) { return Float(g, () => g.color.a, v => g.color = Alpha(g.color, v), end, duration); }
        public static Tweener DOColor(this Graphic g, Color end, float duration) { return Colour(g, () => g.color, v => g.color = v, end, duration); }
        public static Tweener DOFillAmount(this Image i, float end, float duration) { return Float(i, () => i.fillAmount, v => i.fillAmount = v, end, duration); }
        public static Tweener DOFade(this CanvasGroup g, float end, float duration) { return Float(g, () => g.alpha, v => g.alpha = v, end, duration); }
        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) { return Float(r, () => r.color.a, v => r.color = Alpha(r.color, v), end, duration); }
        public static Tweener DOColor(this SpriteRenderer r, Color end, float duration) { return Colour(r, () => r.color, v => r.color = v, end, duration); }
        public static Tweener DOFade(this Material m, float end, float duration) { return Float(m, () => m.color.a, v => m.color = Alpha(m.color, v), end, duration); }
        public static Tweener DOFloat(this Material m, float end, string property, float duration) { return Float(m, () => m.GetFloat(property), v => m.SetFloat(property, v), end, duration); }
        public static Tweener DOTime(this TrailRenderer r, float end, float duration) { return Float(r, () => r.time, v => r.time = v, end, duration); }

        public static int DOKill(this Component c, bool complete = false) { return TweenManager.Kill(c, complete); }
        public static int DOKill(this Material m, bool complete = false) { return TweenManager.Kill(m, complete); }
        public static int DOComplete(this Component c) { var list = TweenManager.Of(c).ToList(); foreach (var t in list) t.Complete(); return list.Count; }
        /// <summary>
        /// This stub ignores includeDelay: Restart sets elapsed to zero, so the delay always plays
        /// again, whereas DOTween skips the delay when includeDelay is false.
        /// </summary>
        public static int DORestart(this Component c, bool includeDelay = true) { var list = TweenManager.Of(c).ToList(); foreach (var t in list) t.Restart(); return list.Count; }
        public static int DOPause(this Component c) { var list = TweenManager.Of(c).ToList(); foreach (var t in list) t.Pause(); return list.Count; }
    }
}
