// Stand-in for DOTween (DG.Tweening): the DOTween class that runs the tweens on the engine's frame
// loop (Engine.Tick) on scaled time, or unscaled time for an independent-update tween, and kills
// them; TweenParams and the settings and shortcut extensions the game uses. A tween whose target
// object is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// TweenParams here holds only an ease, and SetAs copies just that; DOTween's TweenParams also
    /// carries settings such as id, loops, delay and callbacks, and SetAs applies them all.
    /// </summary>
    public class TweenParams
    {
        internal Ease ease = Ease.OutQuad;

        public TweenParams SetEase(Ease ease) { this.ease = ease; return this; }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            Engine.Tick -= Update;   // once, even after the engine is reset
            Engine.Tick += Update;
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetGone) t.killed = true;
                else if (t.playing && !t.complete)
                    Engine.Guard(() => { if (t.Step(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) && t.autoKill) t.killed = true; });
            }
            tweens.RemoveAll(t => t.killed);
        }

        public static Sequence Sequence() => Add(new Sequence());

        internal static void Nest(Sequence s, Tween t) { tweens.Remove(t); s.Add(t); }

        // Kills the tweens with this target or id (completing them first if asked); returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens)
            {
                if (t.killed || !(Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) continue;
                if (complete && !t.complete && t.loops >= 0) t.Step(float.PositiveInfinity);
                t.killed = true;
                n++;
            }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween { t.ease = tweenParams.ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) { DOTween.Nest(s, t); return s; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration) =>
            DOTween.Add(new Tweener(target, duration, () => { Vector3 from = get(); return e => set(Vector3.LerpUnclamped(from, endValue, e)); }));

        /// <summary>
        /// Takes no snapping argument, unlike DOTween's DOMove, DOLocalMove and DOLocalMoveX, which
        /// have an optional one that rounds the values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            DOTween.Add(new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return e => { Vector3 p = target.localPosition; p.x = from + (endValue - from) * e; target.localPosition = p; };
            }));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
