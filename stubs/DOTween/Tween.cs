// Stand-in for DOTween (no DOTween here): the tween, tweener and sequence types; DOTween's frame hook ticks them.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        InCubic = 8
    }

    public enum PathType
    {
        CatmullRom = 1
    }

    public enum PathMode
    {
        Full3D = 1
    }

    public abstract class Tween
    {
        internal const float Epsilon = 1e-4f;

        public TweenCallback onComplete;

        internal UnityEngine.Object target;   // what DOKill finds it by; a destroyed target ends the tween silently
        internal float delay;
        internal float duration;
        internal Ease ease = Ease.Unset;
        internal float elapsed;               // top-level tweens only: time ticked so far
        internal bool started;
        internal bool finished;               // completed or killed
        internal bool nested;                 // owned by a sequence, no longer ticked on its own

        internal float FullDuration
        {
            get { return delay + duration; }
        }

        // Brings the tween to `time` seconds after it was started (delay included). True once it has finished.
        internal bool Goto(float time)
        {
            if (finished)
            {
                return true;
            }
            if (!ReferenceEquals(target, null) && target == null)
            {
                finished = true;
                return true;
            }
            if (time < delay)
            {
                return false;
            }
            float local = time - delay;
            bool end = local >= duration - Epsilon;
            if (!started)
            {
                started = true;
                OnStart();
            }
            Render(end ? 1f : Eased(local / duration), end);
            if (!end)
            {
                return false;
            }
            finished = true;
            DOTween.Invoke(onComplete);
            return true;
        }

        internal void Stop(bool complete)
        {
            if (finished)
            {
                return;
            }
            if (complete)
            {
                try
                {
                    Goto(float.MaxValue);
                }
                catch (Exception e)
                {
                    DOTween.Report(e);
                }
            }
            finished = true;
        }

        float Eased(float p)
        {
            if (ease == Ease.InCubic)
            {
                return p * p * p;
            }
            return p;
        }

        internal virtual void OnStart()
        {
        }

        // fraction: eased progress 0..1; end: the tween reaches its end now.
        internal abstract void Render(float fraction, bool end);
    }

    public class Tweener : Tween
    {
        internal Action start;         // captures the start value
        internal Action<float> apply;  // sets the target for an eased fraction (1 = exactly the end value)

        internal override void OnStart()
        {
            if (start != null)
            {
                start();
            }
        }

        internal override void Render(float fraction, bool end)
        {
            apply(fraction);
        }
    }

    public sealed class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.nested = true;
                duration = Math.Max(duration, at + tween.FullDuration);
            }
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at)
            {
                i--;
            }
            items.Insert(i, new Item { at = at, tween = tween, callback = callback });
        }

        internal override void Render(float fraction, bool end)
        {
            float position = fraction * duration;
            for (int i = 0; i < items.Count; i++)
            {
                Item item = items[i];
                if (item.done)
                {
                    continue;
                }
                if (!end && position < item.at - Epsilon)
                {
                    break;
                }
                if (item.tween == null)
                {
                    item.done = true;
                    DOTween.Invoke(item.callback);
                }
                else
                {
                    item.done = item.tween.Goto(end ? float.MaxValue : position - item.at);
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    // Only `using`-ed by src; a namespace needs a type to exist in another assembly.
    internal static class NamespaceAnchor
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class NamespaceAnchor
    {
    }
}
