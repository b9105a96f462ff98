// Stand-in for the engine's per-frame update of NavMeshAgent, Animator and Animation (no Unity here).
using System;

namespace UnityEngine
{
    // What moves or plays by itself each frame.
    internal interface ITicked
    {
        void Tick(float dt);
    }

    // Each frame, after LateUpdate, the ticked components that are enabled and active in the hierarchy.
    internal static class EngineTicker
    {
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                for (int i = 0; i < go.components.Count; i++)
                {
                    Component c = go.components[i];
                    if (!(c is ITicked) || c.isDestroyed || !((Behaviour)c).isActiveAndEnabled)
                    {
                        continue;
                    }
                    try
                    {
                        ((ITicked)c).Tick(dt);
                    }
                    catch (Exception e)
                    {
                        EngineHost.RecordException(e, c.GetType().Name + " on '" + c.name + "'");
                    }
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
