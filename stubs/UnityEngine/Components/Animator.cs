// Stand-in for UnityEngine.Animator (no Unity here): one layer of named states, each playing a clip of a set length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal sealed class StateSetup
        {
            public AnimationClip clip;
            public string next;
            public bool loop;
        }

        internal readonly Dictionary<string, StateSetup> states = new Dictionary<string, StateSetup>();

        public RuntimeAnimatorController()
        {
        }

        // The state's setup; a state nobody described plays a 1 s clip named after it, once, then holds.
        internal StateSetup Get(string state)
        {
            StateSetup s;
            if (!states.TryGetValue(state, out s))
            {
                s = new StateSetup { clip = new AnimationClip { name = ShortName(state), length = 1f } };
                states[state] = s;
            }
            return s;
        }

        internal static string ShortName(string state)
        {
            int dot = state.LastIndexOf('.');
            return dot < 0 ? state : state.Substring(dot + 1);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        // "Reload" matches state "Reload"; "GetUpFromBack" or "GetUp.GetUpFromBack" match "GetUp.GetUpFromBack".
        public bool IsName(string name)
        {
            if (state == null || name == null)
            {
                return false;
            }
            return name == state || state.EndsWith("." + name) || name.EndsWith("." + state);
        }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip clipField;

        public AnimationClip clip
        {
            get { return clipField; }
        }
    }

    public class Animator : Behaviour, ITicked
    {
        private RuntimeAnimatorController fallback;
        private string currentState;
        private float stateTime;

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        private RuntimeAnimatorController Controller
        {
            get
            {
                if (runtimeAnimatorController != null)
                {
                    return runtimeAnimatorController;
                }
                if (fallback == null)
                {
                    fallback = new RuntimeAnimatorController();
                }
                return fallback;
            }
        }

        // Host: state `state` plays a clip of `length` seconds (named clipName, default the state's short
        // name); at its end it loops, goes on to state `next`, or holds. Stored on the controller (one is
        // made if none is set), so every animator sharing it sees it. Returns the clip (AddEvent on it).
        public AnimationClip SetClip(string state, float length, string next = null, bool loop = false, string clipName = null)
        {
            if (runtimeAnimatorController == null)
            {
                runtimeAnimatorController = new RuntimeAnimatorController();
            }
            RuntimeAnimatorController.StateSetup s = runtimeAnimatorController.Get(state);
            s.clip.length = length;
            if (clipName != null)
            {
                s.clip.name = clipName;
            }
            s.next = next;
            s.loop = loop;
            return s.clip;
        }

        // Host/tests: the state that plays now (null before the first Play).
        public string CurrentState
        {
            get { return currentState; }
        }

        // Like Unity's default normalizedTime: a state that already plays goes on from where it is.
        public void Play(string stateName)
        {
            Play(stateName, -1);
        }

        public void Play(string stateName, int layer)
        {
            if (stateName == currentState)
            {
                return;
            }
            currentState = stateName;
            stateTime = 0f;
            Controller.Get(stateName);
        }

        // No blending: the new state starts at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName, -1);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = currentState };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (currentState == null)
            {
                return new AnimatorClipInfo[0];
            }
            return new AnimatorClipInfo[] { new AnimatorClipInfo { clipField = Controller.Get(currentState).clip } };
        }

        // Advances the current state by dt * speed, firing clip events as their time is passed; at the
        // clip's end: loop, go to the next state, or hold at the end.
        void ITicked.Tick(float dt)
        {
            float step = dt * speed;
            int guard = 0;
            while (currentState != null && step > 0f && guard++ < 100)
            {
                string state = currentState;
                RuntimeAnimatorController.StateSetup s = Controller.Get(state);
                float length = s.clip.length;
                float from = stateTime;
                if (from >= length && !s.loop && s.next == null)
                {
                    return;
                }
                float to = from + step;
                if (to < length)
                {
                    stateTime = to;
                    EngineTicker.FireEvents(this, s.clip, from, to, false, () => currentState == state);
                    return;
                }
                stateTime = length;
                EngineTicker.FireEvents(this, s.clip, from, length, true, () => currentState == state);
                if (currentState != state || stateTime != length)
                {
                    return;
                }
                step = to - length;
                if (s.loop)
                {
                    stateTime = 0f;
                }
                else if (s.next != null)
                {
                    currentState = s.next;
                    stateTime = 0f;
                    Controller.Get(s.next);
                }
                else
                {
                    return;
                }
                if (length <= 0f && step <= 0f)
                {
                    return;
                }
            }
        }
    }
}
