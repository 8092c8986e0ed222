// Stand-in for DOTween (DG.Tweening and its Core, Core.Easing, Plugins.Options namespaces): tweens and
// sequences advance on EngineLoop.onFrame with the eases, delays and loops the game uses.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    /// <summary>
    /// Only these eight eases exist in this stub, while DOTween defines many more, such as InQuad,
    /// OutCubic and the Elastic family.
    /// </summary>
    public enum Ease { Linear, InSine, InOutSine, OutQuad, InOutQuad, InOutCubic, OutBack, InOutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public delegate void TweenCallback();

    /// <summary>
    /// No counterpart of DOTween's TweenExtensions exists here, so calls such as Kill, Pause,
    /// Complete or IsActive on a tween are unavailable, and DOKill on the target is the way to stop
    /// one.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, at, m_Elapsed, m_Time;
        internal int loops = 1, m_Loop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool started, completed, killed;
        internal TweenCallback onUpdate, onComplete;
        internal float Full => loops < 0 ? float.MaxValue : duration * loops;

        internal virtual void Startup() { }
        internal abstract void Apply(float e, int loop);

        internal void Tick(float dt)
        {
            if (m_Elapsed < delay) { m_Elapsed += dt; if (m_Elapsed < delay) return; dt = m_Elapsed - delay; m_Elapsed = delay; }
            if (Goto(m_Time + dt)) DOTween.Remove(this);
        }

        internal bool Goto(float time)
        {
            if (started && time == m_Time) return completed;
            if (!started) { started = true; Startup(); }
            m_Time = time;
            bool end = loops > 0 && time >= Full;
            int loop = end ? loops - 1 : duration > 0 ? (int)(time / duration) : 0;
            float t = end ? duration : time - loop * duration;
            if (loop != m_Loop) { At(m_Loop, duration); if (loopType != LoopType.Yoyo) At(loop, 0); m_Loop = loop; }
            At(loop, t);
            onUpdate?.Invoke();
            if (end && !completed) { completed = true; onComplete?.Invoke(); }
            else if (!end) completed = false;
            return end;
        }

        void At(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = duration - t;
            Apply(duration > 0 ? EaseManager.Evaluate(ease, t / duration) : 1, loop);
        }
    }

    public class Sequence : Tween
    {
        internal readonly List<Tween> m_Items = new List<Tween>();
        float m_Last;

        internal override void Apply(float e, int loop)
        {
            float time = e * duration;
            bool back = time < m_Last;
            m_Last = time;
            for (int n = 0; n < m_Items.Count; n++)
            {
                var c = m_Items[back ? m_Items.Count - 1 - n : n];
                float ct = time - c.at;
                if (ct < 0 && !c.started) continue;
                c.Goto(Mathf.Clamp(ct, 0, c.Full));
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_Active = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence { ease = Ease.Linear });

        internal static T Add<T>(T t) where T : Tween
        {
            s_Active.Add(t);
            EngineLoop.onFrame -= Update;
            EngineLoop.onFrame += Update;
            return t;
        }
        internal static void Remove(Tween t) { t.killed = true; s_Active.Remove(t); }
        internal static void Kill(object target) { foreach (var t in s_Active.ToArray()) if (t.target == target) Remove(t); }

        /// <summary>
        /// Tweens advance by Time.deltaTime once per EngineLoop.onFrame, which runs between
        /// MonoBehaviour Update and LateUpdate, and there is no SetUpdate option for unscaled or
        /// late timing as DOTween offers.
        /// </summary>
        static void Update()
        {
            foreach (var t in s_Active.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && !o) { Remove(t); continue; }
                try { t.Tick(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static TweenerCore<T, T, O> To<T, O>(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, T> change) where O : struct
        {
            var t = new TweenerCore<T, T, O> { target = target, getter = getter, setter = setter, endValue = end, duration = duration, change = change };
            return Add(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.Remove(t);
            t.killed = false;
            if (t.loops < 0) t.loops = 1;
            t.at = s.duration + t.delay;
            t.delay = 0;
            s.duration = Math.Max(s.duration, t.at + t.Full);
            s.m_Items.Add(t);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Sub(Vector3 s, Vector3 e) => e - s;
        static float Sub(float s, float e) => e - s;
        static TweenerCore<Vector3, Vector3, VectorOptions> V(object target, Func<Vector3> g, Action<Vector3> s, Vector3 end, float d, Func<Vector3, Vector3, Vector3> change = null)
            => DOTween.To<Vector3, VectorOptions>(target, g, s, end, d, change ?? Sub);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform t, Vector3 end, float duration)
            => V(t, () => t.position, v => t.position = v, end, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform t, Vector3 end, float duration)
            => V(t, () => t.localPosition, v => t.localPosition = v, end, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform t, float end, float duration)
            => V(t, () => t.localPosition, v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(end, 0, 0), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform t, float end, float duration)
            => V(t, () => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), new Vector3(0, end, 0), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform t, Vector3 end, float duration)
            => V(t, () => t.localScale, v => t.localScale = v, end, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
            => V(t, () => t.eulerAngles, v => t.eulerAngles = v, end, duration, Turn(mode));
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
            => V(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, duration, Turn(mode));

        static Func<Vector3, Vector3, Vector3> Turn(RotateMode mode)
        {
            // LocalAxisAdd here adds the end vector to the starting Euler angles component by
            // component, while DOTween rotates about the transform's local axes.
            if (mode == RotateMode.LocalAxisAdd) return (s, e) => e;
            if (mode == RotateMode.FastBeyond360) return Sub;
            return (s, e) => new Vector3(Short(s.x, e.x), Short(s.y, e.y), Short(s.z, e.z));
        }
        static float Short(float s, float e) => ((e - s) % 360 + 540) % 360 - 180;

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera c, float end, float duration)
            => DOTween.To<float, FloatOptions>(c, () => c.orthographicSize, v => c.orthographicSize = v, end, duration, Sub);
        public static TweenerCore<float, float, FloatOptions> DOFade(this Graphic g, float end, float duration)
            => DOTween.To<float, FloatOptions>(g, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, end, duration, Sub);

        /// <summary>
        /// This stub takes no complete argument, whereas DOTween's DOKill(bool complete = false)
        /// can finish the tweens before killing them.
        /// </summary>
        public static void DOKill(this Component target) => DOTween.Kill(target);
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tween where TPlugOptions : struct
    {
        internal Func<T1> getter;
        internal Action<T1> setter;
        internal Func<T1, T1, T1> change;
        internal T1 endValue, startValue, changeValue;
        static readonly Func<T1, T1, float, T1> s_Calc = (Func<T1, T1, float, T1>)(typeof(T1) == typeof(float)
            ? (object)(Func<float, float, float, float>)((s, c, f) => s + c * f)
            : (Func<Vector3, Vector3, float, Vector3>)((s, c, f) => s + c * f));

        internal override void Startup() { startValue = getter(); changeValue = change(startValue, endValue); }
        internal override void Apply(float e, int loop) => setter(s_Calc(startValue, changeValue, loopType == LoopType.Incremental ? loop + e : e));
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(Math.PI * t)) / 2;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.OutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
                case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
                default: return t * (2 - t);
            }
        }

        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
    public struct FloatOptions { }
}
