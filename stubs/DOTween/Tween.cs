// Stand-in for DOTween's tweens (DG.Tweening): Tween, Tweener and Sequence moving over time as the
// frame loop steps them (see DOTween.cs), with loops, delays and the ease curves the game uses.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutQuad, OutQuart, InOutQuint, OutElastic }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        public object id;
        public object target;
        internal float duration, delay, elapsed;   // elapsed starts at -delay
        internal int loops = 1;                    // -1: endless
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;         // DOTween's default ease
        internal bool isIndependentUpdate, autoKill = true, playing = true, started, complete, killed;
        internal TweenCallback onComplete;

        internal abstract void Startup();          // takes the start values
        internal abstract void Apply(float t);     // t: 0..1 through one loop, before the ease
        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;

        // Moves the tween on by dt seconds; true once it has completed.
        internal bool Step(float dt)
        {
            elapsed += dt;
            if (elapsed < 0) return false;
            if (!started) { started = true; Startup(); }
            float full = loops < 0 ? float.PositiveInfinity : duration * loops;
            float time = Math.Min(elapsed, full);
            int loop = duration > 0 ? (int)(time / duration) : 0;
            float t = duration > 0 ? time / duration - loop : 1;
            if (loops >= 0 && loop >= loops) { loop = loops - 1; t = 1; }
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
            if (elapsed < full) return false;
            complete = true;
            onComplete?.Invoke();
            return true;
        }

        internal void Restart()
        {
            if (killed) return;
            if (started) Apply(0);
            elapsed = -delay; complete = false; playing = true;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> startup;
        Action<float> set;

        internal Tweener(object target, float duration, Func<Action<float>> startup) { this.target = target; this.duration = duration; this.startup = startup; }
        internal override void Startup() => set = startup();
        internal override void Apply(float t) => set(Eases.Evaluate(ease, t));
    }

    // Tweens appended one after another; each takes its start values when the sequence reaches it.
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal void Add(Tween t) { items.Add(new KeyValuePair<float, Tween>(duration, t)); duration += t.duration; }
        internal override bool TargetGone => items.Exists(i => i.Value.TargetGone);
        internal override void Startup() { }
        internal override void Apply(float t)
        {
            float pos = t * duration;
            foreach (KeyValuePair<float, Tween> i in items)
            {
                Tween tw = i.Value;
                if (pos < i.Key || tw.complete) continue;
                if (!tw.started) { tw.started = true; tw.Startup(); }
                float local = tw.duration > 0 ? Math.Min(1, (pos - i.Key) / tw.duration) : 1;
                tw.Apply(local);
                if (local >= 1) { tw.complete = true; tw.onComplete?.Invoke(); }
            }
        }
    }

    // Robert Penner's ease equations, as DOTween names them.
    static class Eases
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.InOutQuint: return t < 0.5f ? 16 * t * t * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 5) / 2;
                case Ease.OutElastic:   // amplitude 1, period 0.3
                    return t <= 0 || t >= 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
                default: return 1 - (1 - t) * (1 - t);   // OutQuad
            }
        }
    }
}
