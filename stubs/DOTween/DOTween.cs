// Stand-in for the DOTween tween library (namespace DG.Tweening): only the members the game calls.
// Tweens start by themselves, capture their start value on their first update, ease OutQuad
// (DOTween's default; sequences run linearly), and are killed when done. A hidden runner object
// ("[DOTween]", DontDestroyOnLoad, made on the first tween and again after it is destroyed)
// advances them each Update by Time.deltaTime, or by Time.unscaledDeltaTime for SetUpdate(true).
// A tween whose target object was destroyed stops. Exceptions from setters and callbacks are
// logged with Debug.LogException.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>A callback with no arguments (OnComplete).</summary>
    public delegate void TweenCallback();

    /// <summary>Receives each new value of a DOTween.To tween.</summary>
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>How a looping tween repeats.</summary>
    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Loops go forward and backward in turn.</summary>
        Yoyo
    }

    /// <summary>Base of tweens and sequences.</summary>
    public abstract class Tween
    {
        /// <summary>Speed factor of this tween; 0 pauses it.</summary>
        public float timeScale = 1f;
        internal object target;
        internal float duration;
        internal float offset;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool started;
        internal bool nested;
        internal bool finished;
        private float elapsed;

        internal Tween()
        {
            DOTween.Register(this);
        }

        internal abstract void Startup();

        internal abstract void Render(int loop, float position);

        internal abstract bool Dead { get; }

        internal void Advance(float deltaTime)
        {
            float step = deltaTime * timeScale;
            if (started && step <= 0f)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += step;
            if ((loops >= 0 && elapsed >= duration * loops) || duration <= 0f)
            {
                Render(Math.Max(loops, 1) - 1, 1f);
                active = false;
                DOTween.Fire(onComplete);
                return;
            }
            int loop = (int)(elapsed / duration);
            Render(loop, (elapsed - loop * duration) / duration);
        }
    }

    /// <summary>A tween of one value from its start to an end value.</summary>
    public sealed class Tweener : Tween
    {
        private readonly Action capture;
        private readonly Action<float> apply;

        internal Tweener(object target, float duration, Action capture, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.capture = capture;
            this.apply = apply;
        }

        internal override void Startup()
        {
            capture();
        }

        internal override void Render(int loop, float position)
        {
            float p = loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - position : position;
            apply(p * (2f - p));
        }

        internal override bool Dead => target is UnityEngine.Object o && o == null;
    }

    /// <summary>Tweens played one after another.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private int lastLoop;

        internal Sequence()
        {
        }

        /// <summary>Adds t to play after the tweens already appended.</summary>
        public Sequence Append(Tween t)
        {
            t.nested = true;
            t.offset = duration;
            duration += t.duration;
            items.Add(t);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Render(int loop, float position)
        {
            if (loop != lastLoop)
            {
                Run(duration);
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (items[i].started)
                    {
                        items[i].Render(0, 0f);
                    }
                    items[i].finished = false;
                }
                lastLoop = loop;
            }
            Run(position * duration);
        }

        private void Run(float time)
        {
            foreach (Tween t in items)
            {
                if (t.finished)
                {
                    continue;
                }
                if (time < t.offset)
                {
                    return;
                }
                if (!t.started)
                {
                    t.started = true;
                    t.Startup();
                }
                float local = time - t.offset;
                if (local < t.duration)
                {
                    t.Render(0, local / t.duration);
                    return;
                }
                t.Render(0, 1f);
                t.finished = true;
                DOTween.Fire(t.onComplete);
            }
        }

        internal override bool Dead => items.Exists(t => t.Dead);
    }

    /// <summary>Creates tweens that are not tied to an object, and runs all tweens.</summary>
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static Runner runner;

        /// <summary>Hidden behaviour whose Update advances every tween.</summary>
        private sealed class Runner : MonoBehaviour
        {
            private void Update()
            {
                Tick();
            }
        }

        /// <summary>Makes an empty sequence.</summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Tweens a float from startValue to endValue, passing each value to setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(null, duration, () => { }, p => setter(ShortcutExtensions.Lerp(startValue, endValue, p)));
        }

        internal static void Register(Tween t)
        {
            if (runner == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            tweens.Add(t);
        }

        internal static void Kill(object target)
        {
            foreach (Tween t in tweens)
            {
                if (ReferenceEquals(t.target, target))
                {
                    t.active = false;
                }
            }
        }

        internal static void Fire(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Tick()
        {
            float scaled = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.nested)
                {
                    continue;
                }
                if (t.Dead)
                {
                    t.active = false;
                    continue;
                }
                try
                {
                    t.Advance(t.unscaled ? unscaled : scaled);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active || t.nested);
        }
    }

    /// <summary>Settings and control of tweens.</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>Calls action when the tween completes.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Plays the tween loops times (-1: forever), restarting each loop.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, LoopType.Restart);
        }

        /// <summary>Plays the tween loops times (-1: forever) in the way loopType says.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>With true, the tween runs on unscaled time (it goes on when Time.timeScale is 0).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        /// <summary>Stops the tween where it is; does nothing on null.</summary>
        public static void Kill(this Tween t)
        {
            if (t != null)
            {
                t.active = false;
            }
        }
    }

    /// <summary>The DO* shortcuts on engine objects.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>Moves the transform to endValue in world space.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration, false);
        }

        /// <summary>Moves the transform's world y to endValue.</summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position.y, v => { Vector3 p = target.position; target.position = new Vector3(p.x, v, p.z); }, endValue, duration);
        }

        /// <summary>Moves the transform to endValue in local space.</summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, false);
        }

        /// <summary>Moves the transform's local x to endValue.</summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localPosition.x, v => { Vector3 p = target.localPosition; target.localPosition = new Vector3(v, p.y, p.z); }, endValue, duration);
        }

        /// <summary>Moves the transform's local y to endValue.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition.y, v => { Vector3 p = target.localPosition; target.localPosition = new Vector3(p.x, v, p.z); }, endValue, duration);
        }

        /// <summary>Turns the transform to the world Euler angles endValue, the short way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, true);
        }

        /// <summary>Turns the transform to the local Euler angles endValue, the short way round.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, true);
        }

        /// <summary>Scales the transform to endValue.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        /// <summary>Scales the transform uniformly to endValue.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Tints the material's color to endValue.</summary>
        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Tint(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Tints the graphic (Image, Text) to endValue.</summary>
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tint(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Kills every tween whose target is this component.</summary>
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }

        internal static float Lerp(float a, float b, float p)
        {
            return p <= 0f ? a : p >= 1f ? b : a + (b - a) * p;
        }

        private static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            return from + (d > 180f ? d - 360f : d < -180f ? d + 360f : d);
        }

        private static Tweener Axis(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float s = 0f;
            return new Tweener(target, duration, () => s = get(), p => set(Lerp(s, end, p)));
        }

        private static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool angles)
        {
            Vector3 s = default(Vector3), e = end;
            return new Tweener(target, duration, () =>
            {
                s = get();
                e = angles ? new Vector3(Turn(s.x, end.x), Turn(s.y, end.y), Turn(s.z, end.z)) : end;
            }, p => set(new Vector3(Lerp(s.x, e.x, p), Lerp(s.y, e.y, p), Lerp(s.z, e.z, p))));
        }

        private static Tweener Tint(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            Color s = default(Color);
            return new Tweener(target, duration, () => s = get(), p => set(new Color(Lerp(s.r, end.r, p), Lerp(s.g, end.g, p), Lerp(s.b, end.b, p), Lerp(s.a, end.a, p))));
        }
    }
}
