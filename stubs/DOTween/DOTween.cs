// Stands in for DOTween (DG.Tweening): sequences of scale/fade tweens run over the engine's frames (UnityEngine.Host.Tick).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static readonly List<Tween> starting = new List<Tween>();
        static bool hooked;

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        internal static void Add(Tween t)
        {
            if (!hooked) { hooked = true; Host.Tick += Tick; }
            if (t.queued) return;
            t.queued = true;
            starting.Add(t);
        }

        // A tween put into a sequence runs only as part of it.
        internal static void Remove(Tween t)
        {
            t.queued = true;
            starting.Remove(t);
            running.Remove(t);
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                if (t.TargetGone)
                {
                    // As DOTween's safe mode: a tween whose targets were destroyed is killed without its callback.
                    running.Remove(t);
                    continue;
                }
                t.elapsed += dt;
                t.Goto(t.elapsed);
                if (t.elapsed >= t.Duration)
                {
                    running.Remove(t);
                    t.Finish();
                }
            }
            // Tweens made during this frame start playing from the next one, as in DOTween.
            running.AddRange(starting);
            starting.Clear();
        }
    }

    public class Tween
    {
        internal float elapsed;
        internal bool queued;
        internal TweenCallback onComplete;
        bool completed;

        internal virtual float Duration { get { return 0f; } }
        internal virtual bool TargetGone { get { return false; } }
        internal virtual void Goto(float time) { }

        internal void Finish()
        {
            if (completed) return;
            completed = true;
            if (onComplete == null) return;
            try { onComplete(); }
            catch (Exception e) { Host.Report(null, e); }
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action capture;
        readonly Action<float> apply;
        bool started;

        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.capture = capture;
            this.apply = apply;
            DOTween.Add(this);
        }

        internal override float Duration { get { return duration; } }
        internal override bool TargetGone { get { return target == null; } }

        // Starts from the target's value the first time it is reached; a destroyed target is skipped.
        internal override void Goto(float time)
        {
            if (target == null) return;
            if (!started) { started = true; capture(); }
            // The progress k is applied as is, so every tween in this stub moves linearly. DOTween
            // applies an ease instead, Ease.OutQuad by default unless SetEase changes it.
            float k = duration <= 0f ? 1f : Math.Clamp(time / duration, 0f, 1f);
            apply(k);
        }
    }

    public class Sequence : Tween
    {
        class Entry { public float at; public Tween tween; public bool done; }
        readonly List<Entry> entries = new List<Entry>();
        float duration;

        internal override float Duration { get { return duration; } }
        internal override bool TargetGone { get { return entries.Count > 0 && entries.TrueForAll(e => e.tween.TargetGone); } }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            int i = 0;
            while (i < entries.Count && entries[i].at <= atPosition) i++;
            entries.Insert(i, new Entry { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.Duration);
            return this;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Sequence Play()
        {
            DOTween.Add(this);
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (Entry e in entries)
            {
                if (e.done || time < e.at) continue;
                float local = time - e.at;
                e.tween.Goto(local);
                if (local >= e.tween.Duration) { e.done = true; e.tween.Finish(); }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            Vector3 from = default(Vector3);
            return new Tweener(t, duration,
                () => from = t.localScale,
                k => t.localScale = new Vector3(
                    from.x + (endValue - from.x) * k,
                    from.y + (endValue - from.y) * k,
                    from.z + (endValue - from.z) * k));
        }

        public static Tweener DOFade(this Image img, float endAlpha, float duration)
        {
            float from = 0f;
            return new Tweener(img, duration,
                () => from = img.color.a,
                k => { Color c = img.color; c.a = from + (endAlpha - from) * k; img.color = c; });
        }
    }
}
