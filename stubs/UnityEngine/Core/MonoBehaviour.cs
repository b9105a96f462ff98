// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the yield instructions (no Unity here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public MonoBehaviour()
        {
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine gives null in this stub, unlike Unity, which throws a
            // NullReferenceException.
            if (routine == null)
            {
                return null;
            }
            if (ReferenceEquals(gameObject, null) || isDestroyed || !gameObject.IsLive || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Coroutines.WaitKind wait;
        internal int yieldFrame;
        internal float resumeTime;
        internal Func<bool> predicate;
        internal Coroutine waitCoroutine;
        internal AsyncOperation waitOperation;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool isDoneField;
        internal float progressField;
        private bool allowActivation = true;

        public bool isDone
        {
            get { return isDoneField; }
        }

        public float progress
        {
            get { return progressField; }
        }

        /// <summary>
        /// In this stub the flag is only stored and never read, unlike Unity, where setting it to
        /// false holds a scene load at 0.9 progress.
        /// </summary>
        public bool allowSceneActivation
        {
            get { return allowActivation; }
            set { allowActivation = value; }
        }
    }
}
