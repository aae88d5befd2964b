// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine and WaitForSeconds (scaled
// time). A coroutine is a stack of enumerators: yielding an IEnumerator runs it nested at once,
// yielding a Coroutine waits for it to end, a WaitForSeconds its seconds, anything else one frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The base of the instructions a coroutine yields.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        /// <summary>Waits seconds of scaled time (at least one frame).</summary>
        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>A running coroutine; yield it to wait for its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;

        internal bool done;

        private readonly List<IEnumerator> stack = new List<IEnumerator>();

        private object waitFor;

        /// <summary>The coroutine waiting for this one to end; it resumes at once when this ends.</summary>
        private Coroutine waiting;

        private int waitFrame;

        private double waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Add(routine);
        }

        /// <summary>True when what the coroutine waits for has come.</summary>
        internal bool Ready()
        {
            if (waitFor is Coroutine other)
            {
                return other.done;
            }
            if (Time.frameCount <= waitFrame)
            {
                return false;
            }
            return !(waitFor is WaitForSeconds) || Time.timeAsDouble >= waitUntil - 1e-6;
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Resume()
        {
            while (!done)
            {
                IEnumerator top = stack[stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.RemoveAt(stack.Count - 1);
                    done = stack.Count == 0;
                    if (done && waiting != null && !waiting.done)
                    {
                        waiting.Resume();
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Add(nested);
                    continue;
                }
                waitFor = current;
                if (current is Coroutine other)
                {
                    other.waiting = this;
                }
                waitFrame = Time.frameCount;
                waitUntil = Time.timeAsDouble + (current is WaitForSeconds w ? w.seconds : 0);
                return;
            }
        }
    }
}
