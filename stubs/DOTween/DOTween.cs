// Stand-in for DOTween: tweens, sequences and the shortcuts the scripts call, played by Host.Ticked.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InBack, OutBack }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public abstract class Tween
    {
        internal TweenCallback onComplete, onKill;
        internal bool nested, done;

        internal Tween() => TweenManager.Add(this);

        // True when the target has been destroyed: the tween is then killed without callbacks.
        internal virtual bool Broken => false;

        // Plays dt more seconds; returns the time left over once it has ended, else -1.
        internal abstract float Advance(float dt);

        internal void Finish()
        {
            TweenManager.Call(onComplete);
            TweenManager.Call(onKill);
        }
    }

    public class Tweener : Tween
    {
        readonly Object target;
        readonly float duration;
        readonly Func<Action<float>> setup; // reads the start value, gives the setter by progress 0..1
        Action<float> apply;
        bool started;
        float elapsed;

        internal Tweener(Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override bool Broken => target is not null && target == null;

        internal override float Advance(float dt)
        {
            if (!started) { started = true; apply = setup?.Invoke(); }
            elapsed += dt;
            bool end = elapsed >= duration - 1e-4f;
            apply?.Invoke(end ? 1 : elapsed / duration);
            return end ? Math.Max(0, elapsed - duration) : -1;
        }
    }

    // Plays its items one after another; an appended tween is driven by the sequence only.
    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int next;

        public Sequence Append(Tween t)
        {
            t.nested = true;
            items.Add(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback cb) => Append(new Tweener(null, 0, null) { onComplete = cb });

        public Sequence AppendInterval(float interval) => Append(new Tweener(null, interval, null));

        internal override float Advance(float dt)
        {
            for (; next < items.Count; next++)
            {
                Tween t = items[next];
                if (t.Broken) continue;
                dt = t.Advance(dt);
                if (dt < 0) return -1;
                t.Finish();
            }
            return dt;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t; // the motion is linear
        public static T OnComplete<T>(this T t, TweenCallback cb) where T : Tween { t.onComplete = cb; return t; }
        public static T OnKill<T>(this T t, TweenCallback cb) where T : Tween { t.onKill = cb; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Object target, float d, Func<Action<float>> setup) => new Tweener(target, d, setup);

        // Linear step that lands exactly on b at the end.
        static float F(float a, float b, float p) => p >= 1 ? b : a + (b - a) * p;
        static Vector3 V(Vector3 a, Vector3 b, float p) => new Vector3(F(a.x, b.x, p), F(a.y, b.y, p), F(a.z, b.z, p));
        // Shortest turn from a to b, in (-180, 180].
        static float A(float a, float b) => 180 - ((a - b + 540) % 360 + 360) % 360;

        public static Tweener DOScale(this Transform t, Vector3 v, float d) =>
            To(t, d, () => { Vector3 s = t.localScale; return p => t.localScale = V(s, v, p); });

        public static Tweener DOScale(this Transform t, float v, float d) => t.DOScale(new Vector3(v, v, v), d);

        public static Tweener DOLocalMove(this Transform t, Vector3 v, float d) =>
            To(t, d, () => { Vector3 s = t.localPosition; return p => t.localPosition = V(s, v, p); });

        public static Tweener DOMove(this Transform t, Vector3 v, float d) =>
            To(t, d, () => { Vector3 s = t.position; return p => t.position = V(s, v, p); });

        public static Tweener DOLocalMoveX(this Transform t, float v, float d) =>
            To(t, d, () => { float s = t.localPosition.x; return p => { Vector3 c = t.localPosition; c.x = F(s, v, p); t.localPosition = c; }; });

        public static Tweener DOLocalMoveY(this Transform t, float v, float d) =>
            To(t, d, () => { float s = t.localPosition.y; return p => { Vector3 c = t.localPosition; c.y = F(s, v, p); t.localPosition = c; }; });

        // Turns the short way round (DOTween's RotateMode.Fast) and ends on v as given.
        public static Tweener DOLocalRotate(this Transform t, Vector3 v, float d) =>
            To(t, d, () =>
            {
                Vector3 s = t.localEulerAngles;
                Vector3 e = new Vector3(s.x + A(s.x, v.x), s.y + A(s.y, v.y), s.z + A(s.z, v.z));
                return p => t.localEulerAngles = p >= 1 ? v : V(s, e, p);
            });

        public static Tweener DOFade(this Image t, float v, float d) =>
            To(t, d, () => { float s = t.color.a; return p => { Color c = t.color; c.a = F(s, v, p); t.color = c; }; });

        public static Tweener DOColor(this Image t, Color v, float d) =>
            To(t, d, () =>
            {
                Color s = t.color;
                return p => t.color = new Color(F(s.r, v.r, p), F(s.g, v.g, p), F(s.b, v.b, p), F(s.a, v.a, p));
            });

        // Types v progressively: the prefix by progress, the whole string at the end.
        public static Tweener DOText(this Text t, string v, float d, bool richTextEnabled = true) =>
            To(t, d, () => p => t.text = p >= 1 ? v : v.Substring(0, (int)(v.Length * p)));
    }
}

namespace DG.Tweening.Core
{
    // Keeps the playing tweens; advanced once a frame by the host's frame loop.
    public static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Host.Ticked += Update;
            Host.Resetting += tweens.Clear;
        }

        internal static void Add(Tween t) => tweens.Add(t);

        static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray()) // callbacks may add tweens: they start next frame
            {
                if (t.nested || t.done) continue;
                if (t.Broken) { t.done = true; continue; }
                float left;
                try { left = t.Advance(dt); }
                catch (Exception e) { Debug.LogException(e); t.done = true; continue; }
                if (left >= 0) { t.done = true; t.Finish(); }
            }
            tweens.RemoveAll(t => t.nested || t.done);
        }

        internal static void Call(TweenCallback cb)
        {
            try { cb?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
