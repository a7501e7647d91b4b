// Stands in for DOTween (DG.Tweening): tweens that a hidden component advances every frame, the
// shortcuts the app calls (DOScale, DOFade, DOPause), callbacks, and the plugin types that
// src/DG/Tweening/DOTweenProShortcuts.cs builds its spiral tween on.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum SpiralMode
    {
        Expand,
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal bool started, paused, killed;
        internal TweenCallback onUpdate, onComplete;

        /// <summary>Moves the tween on by dt; true once it has finished.</summary>
        internal bool Advance(float dt)
        {
            if (!started) { started = true; Begin(); }
            elapsed = Math.Min(elapsed + dt, duration);
            float t = duration > 0 ? elapsed / duration : 1f;
            Apply(1f - (1f - t) * (1f - t)); // the default ease: quadratic out
            onUpdate?.Invoke();
            if (elapsed < duration) return false;
            onComplete?.Invoke();
            return true;
        }

        internal abstract void Begin();
        internal abstract void Apply(float easedPosition);
    }

    public abstract class Tweener : Tween
    {
    }

    public static class DOTween
    {
        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
            where TPlugOptions : struct
        {
            TweenerCore<T1, T2, TPlugOptions> t = new TweenerCore<T1, T2, TPlugOptions>(plugin, getter, setter, endValue, duration);
            TweenRunner.Add(t);
            return t;
        }

        public static TweenerCore<Vector2, Vector2, NoOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return To(Vector2Plugin.Instance, getter, setter, endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.To(Vector3Plugin.Instance, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration).SetTarget(target);
        }

        public static TweenerCore<float, float, NoOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.To(FloatPlugin.Instance, () => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration).SetTarget(target);
        }

        /// <summary>Pauses the tweens that have this component as target; returns how many.</summary>
        public static int DOPause(this Component target)
        {
            return TweenRunner.Pause(target);
        }
    }

    /// <summary>Advances every live tween once a frame, from a hidden object that survives scene loads.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner instance;

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
        }

        internal static int Pause(object target)
        {
            int n = 0;
            foreach (Tween t in tweens)
                if (!t.paused && Equals(t.target, target)) { t.paused = true; n++; }
            return n;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.paused) continue;
                UnityEngine.Object o = t.target as UnityEngine.Object;
                bool done = !ReferenceEquals(o, null) && o == null;
                try
                {
                    if (!done) done = t.Advance(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween callback threw, the tween is killed: " + e);
                    done = true;
                }
                if (done) { t.killed = true; tweens.Remove(t); }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public TPlugOptions plugOptions;
        readonly ABSTweenPlugin<T1, T2, TPlugOptions> plugin;
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly T2 endValue;
        T1 startValue;

        internal TweenerCore(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.plugin = plugin;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override void Begin()
        {
            startValue = getter();
        }

        internal override void Apply(float easedPosition)
        {
            setter(plugin.Evaluate(plugOptions, startValue, endValue, elapsed, duration, easedPosition));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions
    {
    }

    public struct SpiralOptions
    {
        public SpiralMode mode;
        public float speed, frequency, depth;
        public bool snapping;
    }
}

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        /// <summary>The value at this point of the tween; easedPosition runs 0..1.</summary>
        public abstract T1 Evaluate(TPlugOptions options, T1 startValue, T2 endValue, float elapsed, float duration, float easedPosition);
    }
}

namespace DG.Tweening.Plugins
{
    public class FloatPlugin : ABSTweenPlugin<float, float, NoOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();

        public override float Evaluate(NoOptions options, float startValue, float endValue, float elapsed, float duration, float p)
        {
            return startValue + (endValue - startValue) * p;
        }
    }

    public class Vector2Plugin : ABSTweenPlugin<Vector2, Vector2, NoOptions>
    {
        internal static readonly Vector2Plugin Instance = new Vector2Plugin();

        public override Vector2 Evaluate(NoOptions options, Vector2 startValue, Vector2 endValue, float elapsed, float duration, float p)
        {
            return startValue + (endValue - startValue) * p;
        }
    }

    public class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, NoOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();

        public override Vector3 Evaluate(NoOptions options, Vector3 startValue, Vector3 endValue, float elapsed, float duration, float p)
        {
            return startValue + (endValue - startValue) * p;
        }
    }

    /// <summary>Circles around the axis (the tween's end value) from the start position: the radius
    /// grows with speed, frequency is turns per second, depth is the drift along the axis.</summary>
    public class SpiralPlugin : ABSTweenPlugin<Vector3, Vector3, SpiralOptions>
    {
        static SpiralPlugin instance;

        public static SpiralPlugin Get()
        {
            return instance ?? (instance = new SpiralPlugin());
        }

        public override Vector3 Evaluate(SpiralOptions o, Vector3 startValue, Vector3 axis, float elapsed, float duration, float p)
        {
            Vector3 n = axis.normalized;
            Vector3 u = Vector3.Cross(n, Math.Abs(n.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
            Vector3 v = Vector3.Cross(n, u);
            float radius = o.speed * elapsed;
            double angle = 2 * Math.PI * o.frequency * elapsed;
            Vector3 pos = startValue + (u * (float)Math.Cos(angle) + v * (float)Math.Sin(angle)) * radius + n * (o.depth * elapsed);
            if (o.snapping) pos = new Vector3((float)Math.Round(pos.x), (float)Math.Round(pos.y), (float)Math.Round(pos.z));
            return pos;
        }
    }
}
