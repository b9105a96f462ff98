// Stand-in for Unity's legacy Animation component and its clips/events (no Unity here): clips play over their length.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        public AnimationClip()
        {
        }

        // Read-only in Unity; settable here so the host can give a clip its length (default 1 s).
        public float length { get; set; } = 1f;

        // A copy, as in Unity; assigning replaces all events.
        public AnimationEvent[] events
        {
            get { return eventList.ToArray(); }
            set
            {
                eventList.Clear();
                if (value != null)
                {
                    eventList.AddRange(value);
                }
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            eventList.Add(evt);
        }
    }

    public class AnimationState
    {
        internal AnimationClip clip;
        internal bool playing;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        internal string name;
        internal float time;

        public float length
        {
            get { return clip.length; }
        }

        public float normalizedTime
        {
            get { return clip.length > 0f ? time / clip.length : 0f; }
            set { time = value * clip.length; }
        }

        public WrapMode wrapMode { get; set; }
    }

    public class Animation : Behaviour, ITicked
    {
        private List<AnimationState> states = new List<AnimationState>();

        // Host: the clip Play() plays (Unity's default clip); it is also a state under its own name.
        public AnimationClip clip { get; set; }

        // A name other than the clip's plays a 1 s placeholder clip of that name.
        public AnimationState this[string name]
        {
            get { return State(name); }
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            return Play(clip.name);
        }

        // Stops the other states; a state already playing goes on without rewinding.
        public bool Play(string animation)
        {
            AnimationState s = State(animation);
            foreach (AnimationState other in states)
            {
                if (other != s && other.playing)
                {
                    other.playing = false;
                    other.time = 0f;
                }
            }
            if (!s.playing)
            {
                s.playing = true;
                s.time = 0f;
            }
            return true;
        }

        // Stops and rewinds every state.
        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.playing = false;
                s.time = 0f;
            }
        }

        // Applies the pose at the current time: nothing to do without a scene to draw.
        public void Sample()
        {
        }

        private AnimationState Find(string name)
        {
            foreach (AnimationState s in states)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return null;
        }

        private AnimationState State(string name)
        {
            AnimationState s = Find(name);
            if (s == null)
            {
                AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
                s = new AnimationState(name, c);
                states.Add(s);
            }
            return s;
        }

        // The clone gets its own states (same clips, same play position).
        internal override void OnEngineCloned(Component source)
        {
            List<AnimationState> copy = new List<AnimationState>();
            foreach (AnimationState s in ((Animation)source).states)
            {
                copy.Add(new AnimationState(s.name, s.clip) { time = s.time, wrapMode = s.wrapMode, playing = s.playing });
            }
            states = copy;
        }

        // Advances each playing state by dt, firing clip events as their time is passed. At the end a Loop
        // state wraps; any other stops and rewinds.
        void ITicked.Tick(float dt)
        {
            if (dt <= 0f)
            {
                return;
            }
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.playing)
                {
                    continue;
                }
                AnimationState st = s;
                float length = s.clip.length;
                float from = s.time;
                float to = from + dt;
                if (to < length)
                {
                    s.time = to;
                    EngineTicker.FireEvents(this, s.clip, from, to, false, () => st.playing);
                    continue;
                }
                s.time = length;
                EngineTicker.FireEvents(this, s.clip, from, length, true, () => st.playing);
                if (!s.playing)
                {
                    continue;
                }
                if (s.wrapMode == WrapMode.Loop && length > 0f)
                {
                    s.time = (to - length) % length;
                    EngineTicker.FireEvents(this, s.clip, 0f, s.time, false, () => st.playing);
                }
                else
                {
                    s.playing = false;
                    s.time = 0f;
                }
            }
        }
    }
}
