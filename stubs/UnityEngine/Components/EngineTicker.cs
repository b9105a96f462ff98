// Stand-in for the engine's per-frame update of NavMeshAgent, Animator and Animation (no Unity here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // One FrameHook for the components that move or play by themselves; they join while enabled and
    // active in the hierarchy (OnEngineEnable) and leave when disabled or destroyed.
    internal static class EngineTicker
    {
        private static readonly List<Component> live = new List<Component>();

        static EngineTicker()
        {
            EngineHost.FrameHooks.Add(Tick);
            EngineHost.OnReset += delegate { live.Clear(); };
        }

        internal static void Add(Component c)
        {
            if (!live.Contains(c))
            {
                live.Add(c);
            }
        }

        internal static void Remove(Component c)
        {
            live.Remove(c);
        }

        private static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Component c in live.ToArray())
            {
                if (c.isDestroyed || !((Behaviour)c).isActiveAndEnabled)
                {
                    continue;
                }
                try
                {
                    if (c is UnityEngine.AI.NavMeshAgent)
                    {
                        ((UnityEngine.AI.NavMeshAgent)c).Tick(dt);
                    }
                    else if (c is Animator)
                    {
                        ((Animator)c).Tick(dt);
                    }
                    else if (c is Animation)
                    {
                        ((Animation)c).Tick(dt);
                    }
                }
                catch (Exception e)
                {
                    EngineHost.RecordException(e, c.GetType().Name + " on '" + c.name + "'");
                }
            }
        }

        // Fires the clip's events whose time lies in [from, to) (to inclusive when `end`), in time order,
        // as SendMessage to the component's GameObject. Stops early if `stillPlaying` turns false.
        internal static void FireEvents(Component c, AnimationClip clip, float from, float to, bool end, Func<bool> stillPlaying)
        {
            if (clip == null || clip.eventList.Count == 0)
            {
                return;
            }
            AnimationEvent[] events = clip.eventList.ToArray();
            Array.Sort(events, (a, b) => a.time.CompareTo(b.time));
            foreach (AnimationEvent e in events)
            {
                bool inside = e.time >= from && (e.time < to || (end && e.time <= to));
                if (!inside || string.IsNullOrEmpty(e.functionName))
                {
                    continue;
                }
                if (c.isDestroyed || !stillPlaying())
                {
                    return;
                }
                c.gameObject.SendMessage(e.functionName);
            }
        }
    }
}
