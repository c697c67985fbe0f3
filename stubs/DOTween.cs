// Stand-in for DOTween (DG.Tweening), a small working replacement: the tweens the game starts run
// over the host's frames. Own code, written from the game's calls; not DOTween's.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public enum Ease { Linear, InExpo, OutQuad, InOutSine }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8 }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed, lastEased;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased, relative, started, playing = true, complete, killed, autoKill = true, yoyo;
        internal int loops = 1;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float, float> apply;
        internal Func<float> distance;

        public bool IsPlaying() => playing && !complete && !killed;

        internal void Restart()
        {
            elapsed = 0; complete = false; playing = true;
            if (started) { apply(0, lastEased); lastEased = 0; }
        }

        static float Eased(Ease e, float t) => e switch
        {
            Ease.Linear => t,
            Ease.InExpo => t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1)),
            Ease.InOutSine => (float)(-(Math.Cos(Math.PI * t) - 1) / 2),
            _ => t * (2 - t),
        };

        internal void Step(float dt)
        {
            if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
            if (!started)
            {
                started = true;
                begin?.Invoke();
                if (speedBased) duration = duration <= 0 ? 0 : distance() / duration;
            }
            elapsed += dt;
            var loop = duration <= 0 ? int.MaxValue : (int)(elapsed / duration);
            float t;
            if (loops >= 0 && loop >= loops)
            {
                complete = true;
                t = yoyo && loops % 2 == 0 ? 0 : 1;
            }
            else
            {
                t = (elapsed - loop * duration) / duration;
                if (yoyo && loop % 2 == 1) t = 1 - t;
            }
            var e = Eased(ease, t);
            apply(e, lastEased);
            lastEased = e;
            if (complete)
            {
                if (autoKill) killed = true;
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.killed && t.playing && !t.complete) t.Step(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform tr, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            var tw = new Tweener { target = tr, duration = duration };
            Vector3 from = Vector3.zero, to = Vector3.zero;
            tw.begin = () => { from = get(); to = end(from); };
            tw.distance = () => Vector3.Distance(from, to);
            tw.apply = (e, _) => set(Vector3.Lerp(from, to, e));
            return DOTween.Add(tw);
        }

        public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration) =>
            Move(tr, duration, () => tr.position, v => tr.position = v, from => endValue);

        public static Tweener DOLocalMoveY(this Transform tr, float endValue, float duration)
        {
            Tweener tw = null;
            tw = Move(tr, duration, () => tr.localPosition, v => tr.localPosition = v,
                from => new Vector3(from.x, tw.relative ? from.y + endValue : endValue, from.z));
            return tw;
        }

        /// <summary>Adds its share of the move each frame, so other moves of the same object still count.</summary>
        public static Tweener DOBlendableMoveBy(this Transform tr, Vector3 byValue, float duration) =>
            DOTween.Add(new Tweener { target = tr, duration = duration, apply = (e, last) => tr.position += byValue * (e - last) });

        public static Tweener DOBlendableLocalRotateBy(this Transform tr, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Add(new Tweener { target = tr, duration = duration, apply = (e, last) => tr.localRotation = tr.localRotation * Quaternion.Euler(byValue * (e - last)) });

        /// <summary>Turns to face the target; the constrained axis is the only one it turns about.</summary>
        public static Tweener DOLookAt(this Transform tr, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
        {
            var tw = new Tweener { target = tr, duration = duration };
            Quaternion from = Quaternion.identity, to = Quaternion.identity;
            tw.begin = () =>
            {
                from = tr.rotation;
                var dir = towards - tr.position;
                if (axisConstraint == AxisConstraint.Y) dir.y = 0;
                if (axisConstraint == AxisConstraint.X) dir.x = 0;
                to = Quaternion.LookRotation(dir);
            };
            tw.apply = (e, _) => tr.rotation = Quaternion.Lerp(from, to, e);
            return DOTween.Add(tw);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            var n = 0;
            foreach (var t in DOTween.tweens)
            {
                if (!t.killed && t.target == (object)target) { t.killed = true; n++; }
            }
            return n;
        }
    }

    /// <summary>
    /// A tween set up in the inspector: it moves its own object by moveBy over duration, loops times
    /// (-1 for ever, back and forth when yoyo), and raises onComplete at the end. It is kept after
    /// completing so that it can be restarted.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 moveBy;
        public float duration = 1f;
        public int loops = 1;
        public bool yoyo;
        public bool autoPlay;
        public Ease easeType = Ease.Linear;
        public UnityEvent onComplete = new UnityEvent();
        Tween made;

        public Tween tween => made ??= Make();

        Tween Make()
        {
            var from = transform.localPosition;
            return DOTween.Add(new Tweener
            {
                target = this, duration = duration, loops = loops, yoyo = yoyo, ease = easeType, autoKill = false, playing = autoPlay,
                apply = (e, _) => transform.localPosition = from + moveBy * e,
                onComplete = () => onComplete.Invoke(),
            });
        }

        void Awake() => _ = tween;

        public void DOPlay() => tween.playing = true;
        public void DOPause() => tween.playing = false;
        public void DORestart() => tween.Restart();
    }
}
