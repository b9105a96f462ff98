// Stand-in for DOTween (no DOTween here): DOTween.Sequence() and the one frame hook that ticks every tween on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static readonly Action tick = Tick;
        static bool resetHooked;

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Register(sequence);
            return sequence;
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            if (!EngineHost.FrameHooks.Contains(tick))
            {
                EngineHost.FrameHooks.Add(tick);
            }
            if (!resetHooked)
            {
                resetHooked = true;
                EngineHost.OnReset += active.Clear;
            }
            active.Add(tween);
            return tween;
        }

        /// <summary>
        /// Only a tween's target is matched here, whereas DOTween's public Kill also matches a
        /// tween's id. Tweens inside a sequence are skipped.
        /// </summary>
        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in active.ToArray())
            {
                if (!tween.finished && !tween.nested && ReferenceEquals(tween.target, target))
                {
                    tween.Stop(complete);
                    count++;
                }
            }
            return count;
        }

        static void Tick()
        {
            if (active.Count == 0)
            {
                return;
            }
            float dt = Time.deltaTime;
            foreach (Tween tween in active.ToArray())
            {
                if (tween.finished || tween.nested)
                {
                    continue;
                }
                tween.elapsed += dt;
                try
                {
                    tween.Goto(tween.elapsed);
                }
                catch (Exception e)
                {
                    tween.finished = true;
                    Report(e);
                }
            }
            active.RemoveAll(t => t.finished || t.nested);
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            EngineHost.RecordException(e, "DOTween");
        }
    }
}
