// A small working replacement for DOTween (not the real package): the DO* shortcuts, DOTween.To,
// eases, delays, loops, unscaled updates, OnComplete and DOKill that the game's scripts call. Tweens
// run on the engine stand-in's clock, one update a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only a subset of DOTween's Ease values exists here. Any value without its own case in Eval
    /// falls to the Bounce default, and OutBounce is the only such value.
    /// </summary>
    public enum Ease { Linear, InCubic, OutCubic, OutQuad, OutQuart, OutQuint, OutExpo, OutBack, InBack, OutBounce, OutCirc }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }

    public delegate void TweenCallback();
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T value);

    public class Tweener
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled, started, killed;
        internal Action begin;
        internal Action<float> apply;
        TweenCallback onComplete;

        public Tweener SetEase(Ease e) { ease = e; return this; }
        public Tweener SetDelay(float d) { delay = d; return this; }
        public Tweener SetLoops(int count, LoopType type = LoopType.Restart) { loops = count; loopType = type; return this; }
        public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        /// <summary>
        /// Kill(true) jumps the tween to its end value and fires OnComplete, as DOTween does. A
        /// plain Kill only flags the tween, and the flagged tween is dropped on the next
        /// DOTween.Update.
        /// </summary>
        public void Kill(bool complete = false) { if (killed) return; if (complete) Complete(); else killed = true; }

        internal void Update(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
            if (!started) { started = true; begin?.Invoke(); }
            elapsed += dt;
            int loop = duration <= 0f ? loops : (int)(elapsed / duration);
            if (loops >= 0 && loop >= loops) { Complete(); return; }
            float t = (elapsed - loop * duration) / duration;
            apply(Eval(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t));
        }

        internal void Complete()
        {
            if (!started) { started = true; begin?.Invoke(); }
            apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
            killed = true;
            onComplete?.Invoke();
        }

        float Eval(float t)
        {
            const float s = 1.70158f;
            float u = 1f - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - u * u * u;
                case Ease.OutQuad: return 1f - u * u;
                case Ease.OutQuart: return 1f - u * u * u * u;
                case Ease.OutQuint: return 1f - u * u * u * u * u;
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack: return 1f + (s + 1f) * (t - 1f) * (t - 1f) * (t - 1f) + s * (t - 1f) * (t - 1f);
                case Ease.InBack: return (s + 1f) * t * t * t - s * t * t;
                case Ease.OutCirc: return (float)Math.Sqrt(1f - u * u);
                default: return Bounce(t);
            }
        }

        static float Bounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }

    public static class DOTween
    {
        static List<Tweener> tweens = new List<Tweener>();

        internal static void Clear() { tweens = new List<Tweener>(); }

        internal static void Update(float scaledDt, float unscaledDt)
        {
            foreach (var t in tweens.ToList()) if (!t.killed) t.Update(t.unscaled ? unscaledDt : scaledDt);
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Kill(object target, bool complete)
        {
            foreach (var t in tweens.Where(t => t.target == target && !t.killed).ToList())
                if (complete) t.Complete(); else t.killed = true;
        }

        /// <summary>A tween from the value at its start (after any delay) to the end value.</summary>
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T from = default(T);
            var tw = new Tweener { target = target, duration = duration };
            tw.begin = () => from = get();
            tw.apply = p => set(lerp(from, end, p));
            tweens.Add(tw);
            return tw;
        }

        internal static Tweener Make(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return Make(target, get, set, end, duration, (a, b, p) => p >= 1f ? b : a + (b - a) * p);
        }

        internal static Tweener Make(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return Make(target, get, set, end, duration, (a, b, p) => p >= 1f ? b : new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p));
        }

        internal static Tweener Make(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return Make(target, get, set, end, duration, (a, b, p) => p >= 1f ? b : a + (b - a) * p);
        }

        /// <summary>A tween that adds by to the value over its time, so other tweens on the same value still count.</summary>
        internal static Tweener Add(object target, Func<Vector3> get, Action<Vector3> set, Vector3 by, float duration)
        {
            float done = 0f;
            var tw = new Tweener { target = target, duration = duration };
            tw.apply = p => { set(get() + by * (p - done)); done = p; };
            tweens.Add(tw);
            return tw;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, () => getter(), v => setter(v), endValue, duration);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(null, () => getter(), v => setter(v), endValue, duration);
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 With(Vector3 v, int axis, float value) { if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value; return v; }
        static Color Alpha(Color c, float a) { c.a = a; return c; }

        public static Tweener DOMove(this Transform t, Vector3 to, float d) { return DOTween.Make(t, () => t.position, v => t.position = v, to, d); }
        public static Tweener DOMoveX(this Transform t, float to, float d) { return DOTween.Make(t, () => t.position.x, v => t.position = With(t.position, 0, v), to, d); }
        public static Tweener DOMoveY(this Transform t, float to, float d) { return DOTween.Make(t, () => t.position.y, v => t.position = With(t.position, 1, v), to, d); }
        public static Tweener DOLocalMove(this Transform t, Vector3 to, float d) { return DOTween.Make(t, () => t.localPosition, v => t.localPosition = v, to, d); }
        /// <summary>
        /// The snapping argument is ignored here, and DOLocalMoveY ignores it too. DOTween instead
        /// rounds the tweened value to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform t, float to, float d, bool snapping = false) { return DOTween.Make(t, () => t.localPosition.x, v => t.localPosition = With(t.localPosition, 0, v), to, d); }
        public static Tweener DOLocalMoveY(this Transform t, float to, float d, bool snapping = false) { return DOTween.Make(t, () => t.localPosition.y, v => t.localPosition = With(t.localPosition, 1, v), to, d); }
        public static Tweener DOScale(this Transform t, float to, float d) { return DOTween.Make(t, () => t.localScale, v => t.localScale = v, Vector3.one * to, d); }
        public static Tweener DOScaleZ(this Transform t, float to, float d) { return DOTween.Make(t, () => t.localScale.z, v => t.localScale = With(t.localScale, 2, v), to, d); }
        public static Tweener DOLocalRotate(this Transform t, Vector3 to, float d, RotateMode mode = RotateMode.Fast)
        {
            // With Fast, the Euler angles read at the start are lerped one component at a time. A
            // turn from 350 to 10 degrees therefore sweeps 340 degrees back through 180, where
            // DOTween's Fast mode takes the shortest rotation.
            return mode == RotateMode.LocalAxisAdd
                ? DOTween.Add(t, () => t.localEulerAngles, v => t.localEulerAngles = v, to, d)
                : DOTween.Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, to, d);
        }
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float d) { return DOTween.Add(t, () => t.position, v => t.position = v, by, d); }

        /// <summary>Random offsets within strength that die down over the time; the position is back where it was at the end.</summary>
        public static Tweener DOShakePosition(this Transform t, float d, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            // The vibrato, randomness and snapping arguments are ignored. Each frame picks a fresh
            // random offset on every axis within strength, scaled by 1 - p. DOTween uses those
            // arguments to set how often and how erratically the shake moves.
            Vector3 offset = Vector3.zero;
            var tw = DOTween.Make(t, () => 0f, (float p) =>
            {
                Vector3 next = p >= 1f ? Vector3.zero : new Vector3(strength.x * (UnityEngine.Random.value * 2 - 1), strength.y * (UnityEngine.Random.value * 2 - 1), strength.z * (UnityEngine.Random.value * 2 - 1)) * (1f - p);
                t.localPosition = t.localPosition - offset + next;
                offset = next;
            }, 1f, d);
            return tw.SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float to, float d) { return DOTween.Make(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), to, d); }
        public static Tweener DOAnchorPosY(this RectTransform t, float to, float d) { return DOTween.Make(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), to, d); }

        public static Tweener DOFade(this CanvasGroup g, float to, float d) { return DOTween.Make(g, () => g.alpha, v => g.alpha = v, to, d); }
        public static Tweener DOFade(this Graphic g, float to, float d) { return DOTween.Make(g, () => g.color.a, v => g.color = Alpha(g.color, v), to, d); }
        public static Tweener DOColor(this Graphic g, Color to, float d) { return DOTween.Make(g, () => g.color, v => g.color = v, to, d); }
        public static Tweener DOFillAmount(this Image i, float to, float d) { return DOTween.Make(i, () => i.fillAmount, v => i.fillAmount = v, to, d); }
        public static Tweener DOFade(this SpriteRenderer s, float to, float d) { return DOTween.Make(s, () => s.color.a, v => s.color = Alpha(s.color, v), to, d); }
        public static Tweener DOFade(this AudioSource s, float to, float d) { return DOTween.Make(s, () => s.volume, v => s.volume = v, to, d); }
        public static Tweener DOIntensity(this Light l, float to, float d) { return DOTween.Make(l, () => l.intensity, v => l.intensity = v, to, d); }
        public static Tweener DOColor(this Material m, Color to, string property, float d) { return DOTween.Make(m, () => m.GetColor(property), v => m.SetColor(property, v), to, d); }
        public static Tweener DOFade(this Material m, float to, string property, float d) { return DOTween.Make(m, () => m.GetColor(property).a, v => m.SetColor(property, Alpha(m.GetColor(property), v)), to, d); }

        public static void DOKill(this Component target, bool complete = false) { DOTween.Kill(target, complete); }
        public static void DOKill(this Material target, bool complete = false) { DOTween.Kill(target, complete); }
    }
}
