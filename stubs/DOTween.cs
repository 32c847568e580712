// Stand-in for DOTween (DG.Tweening): tweens that advance with the engine's frames through
// DOTween.ManualUpdate. Only the members the game's scripts, the engine and the tests call.
// Safe mode as in DOTween: a tween on a destroyed target is killed silently, and an exception from
// a callback or a target is printed as "DOTween: <message>" and kills only that tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Linear, InQuad, OutQuad, InOutQuad, InExpo
    }

    public enum LoopType
    {
        Restart, Yoyo
    }

    public enum RotateMode
    {
        Fast, LocalAxisAdd
    }

    /// <summary>
    /// A timed run: first the delay, then duration seconds per loop. A plain Tween only waits and
    /// calls back (DOVirtual.DelayedCall); a Tweener also moves a value.
    /// </summary>
    public class Tween
    {
        // Frame times do not add up exactly (30 x 1/30 may fall just short of 1).
        private const double Epsilon = 1e-4;

        internal object id;
        internal object target;
        internal float duration;
        internal float delay;
        internal double delayElapsed;
        internal double elapsed;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Linear;
        internal bool unscaled;
        internal bool started;
        internal bool active = true;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;

        internal Tween(float duration)
        {
            this.duration = duration;
            DOTween.tweens.Add(this);
        }

        internal void Step(float deltaTime)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed + Epsilon < delay)
                {
                    return;
                }
                deltaTime = (float)Math.Max(0, delayElapsed - delay);
                delayElapsed = delay;
            }
            elapsed += deltaTime;
            if (loops > 0 && elapsed + Epsilon >= (double)duration * loops)
            {
                Finish();
            }
            else
            {
                Place();
            }
        }

        /// <summary>Sets the end value, kills the tween, then runs OnComplete.</summary>
        internal void Finish()
        {
            if (loops > 0)
            {
                elapsed = (double)duration * loops;
            }
            Place();
            DOTween.Remove(this);
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>The loop being played; the last one once all loops are done.</summary>
        internal int LoopIndex()
        {
            int loop = duration <= 0 ? 0 : (int)Math.Floor(elapsed / duration);
            return loops > 0 && loop >= loops ? loops - 1 : loop;
        }

        internal float LoopElapsed()
        {
            return (float)Math.Min(duration, elapsed - LoopIndex() * (double)duration);
        }

        /// <summary>Starts the tween if it has not started, then sets the target for the time.</summary>
        private void Place()
        {
            if (!started)
            {
                started = true;
                if (begin != null)
                {
                    begin();
                }
            }
            if (apply != null)
            {
                float x = duration <= 0 ? 1 : LoopElapsed() / duration;
                apply(Eased(loopType == LoopType.Yoyo && LoopIndex() % 2 == 1 ? 1 - x : x));
            }
        }

        private float Eased(float x)
        {
            switch (ease)
            {
                case Ease.InQuad: return x * x;
                case Ease.OutQuad: return x * (2 - x);
                case Ease.InOutQuad: return x < 0.5f ? 2 * x * x : 1 - 2 * (1 - x) * (1 - x);
                case Ease.InExpo: return x <= 0 ? 0 : (float)Math.Pow(2, 10 * (x - 1));
                default: return x;
            }
        }
    }

    /// <summary>A tween that moves a value from a start value to an end value.</summary>
    public class Tweener : Tween
    {
        internal Action<object> setStart;

        internal Tweener(float duration) : base(duration)
        {
        }

        /// <summary>Sets a new start value and rewinds; the tween keeps playing.</summary>
        public Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
        {
            setStart(newStartValue);
            if (newDuration > 0)
            {
                duration = newDuration;
            }
            elapsed = 0;
            return this;
        }

        /// <summary>
        /// A tweener that reads its start value with getter when it starts (unless given one),
        /// and whose end value is endValue, or endFromStart(start value) when that is given.
        /// </summary>
        internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp,
            T endValue, float duration, Func<T, T> endFromStart = null)
        {
            Tweener t = new Tweener(duration);
            T start = default(T);
            bool hasStart = false;
            t.target = target;
            t.setStart = value =>
            {
                start = value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
                hasStart = true;
            };
            t.begin = () =>
            {
                start = hasStart ? start : getter();
                hasStart = true;
                endValue = endFromStart != null ? endFromStart(start) : endValue;
            };
            t.apply = p => setter(lerp(start, endValue, p));
            return t;
        }

        internal static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float p)
        {
            return new Vector2(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Advances every tween made before this call; tweens made by its callbacks start on the
        /// next call.
        /// </summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                UnityEngine.Object unityTarget = t.target as UnityEngine.Object;
                if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                {
                    Remove(t);
                }
                else if (t.active)
                {
                    Safely(t, () => t.Step(t.unscaled ? unscaledDeltaTime : deltaTime));
                }
            }
        }

        /// <summary>Kills the tweens whose id or target is targetOrId.</summary>
        public static int Kill(object targetOrId)
        {
            return KillWhere(t => targetOrId != null && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)));
        }

        public static int KillAll()
        {
            return KillWhere(t => true);
        }

        internal static int KillWhere(Predicate<Tween> match)
        {
            List<Tween> found = tweens.FindAll(match);
            found.ForEach(Remove);
            return found.Count;
        }

        internal static void Remove(Tween t)
        {
            t.active = false;
            tweens.Remove(t);
        }

        /// <summary>Runs a step of t; an exception is printed on one line and kills t.</summary>
        internal static void Safely(Tween t, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("DOTween: " + e.Message.Replace("\r", "").Replace('\n', ' '));
                Remove(t);
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Tween t = new Tween(delay);
            t.onComplete = callback;
            t.unscaled = ignoreTimeScale;
            return t;
        }

        /// <summary>Each frame, calls onVirtualUpdate with a value going from from to to.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            Tweener t = Tweener.Make<float>(null, null, v => onVirtualUpdate(v), Tweener.Lerp, to, duration);
            t.setStart(from);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>loops -1 repeats forever; Yoyo plays every other loop backwards.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Kills the tween; complete first sets its end value and runs OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null && t.active)
            {
                if (complete)
                {
                    DOTween.Safely(t, t.Finish);
                }
                DOTween.Remove(t);
            }
        }

        /// <summary>Sends the tween to a time (without the delay); at or past its end it completes.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t != null && t.active)
            {
                t.delayElapsed = t.delay;
                t.elapsed = 0;
                DOTween.Safely(t, () => t.Step(to));
            }
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active;
        }

        /// <summary>Seconds played, without the delay.</summary>
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            return t == null ? 0 : includeLoops ? (float)t.elapsed : t.LoopElapsed();
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null || t.duration <= 0)
            {
                return t == null ? 0 : 1;
            }
            return includeLoops && t.loops > 0 ? (float)(t.elapsed / t.duration / t.loops) : t.LoopElapsed() / t.duration;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.anchoredPosition,
                v => target.anchoredPosition = Snap(v, snapping), Tweener.Lerp, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.anchoredPosition.x,
                v => target.anchoredPosition = new Vector2(Snap(v, snapping), target.anchoredPosition.y),
                Tweener.Lerp, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.anchoredPosition.y,
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Snap(v, snapping)),
                Tweener.Lerp, endValue, duration);
        }

        /// <summary>
        /// Moves in a line to endValue while each of numJumps jumps adds an arc of height jumpPower.
        /// </summary>
        public static Tweener DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(1, numJumps);
            Func<Vector2, Vector2, float, Vector2> jump = (a, b, p) =>
            {
                float f = p * jumps - (float)Math.Floor(p * jumps);
                return Tweener.Lerp(a, b, p) + new Vector2(0, jumpPower * 4 * f * (1 - f));
            };
            return Tweener.Make(target, () => target.anchoredPosition,
                v => target.anchoredPosition = Snap(v, snapping), jump, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.sizeDelta,
                v => target.sizeDelta = Snap(v, snapping), Tweener.Lerp, endValue, duration);
        }

        /// <summary>Turns localEulerAngles to endValue, or by endValue with LocalAxisAdd.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Func<Vector3, Vector3> add = s => s + endValue;
            return Tweener.Make(target, () => target.localEulerAngles, v => target.localEulerAngles = v,
                Tweener.Lerp, endValue, duration, mode == RotateMode.LocalAxisAdd ? add : null);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.localPosition.y,
                v => target.localPosition = new Vector3(target.localPosition.x, Snap(v, snapping), target.localPosition.z),
                Tweener.Lerp, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.alpha, v => target.alpha = v, Tweener.Lerp, endValue, duration);
        }

        /// <summary>Kills the tweens whose target is this component.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> found = DOTween.tweens.FindAll(t => ReferenceEquals(t.target, target));
            found.ForEach(t => t.Kill(complete));
            return found.Count;
        }

        private static float Snap(float v, bool snapping)
        {
            return snapping ? (float)Math.Round(v) : v;
        }

        private static Vector2 Snap(Vector2 v, bool snapping)
        {
            return new Vector2(Snap(v.x, snapping), Snap(v.y, snapping));
        }
    }
}
