// Stand-in for Unity's coroutines: Coroutine, the yield instructions and the scheduler that resumes them each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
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

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal bool endOfFrame;
        internal float resumeAt = -1f;
        internal Coroutine waitingFor;
        internal int lastStepFrame;
        internal int endStepFrame;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var coroutine = new Coroutine { owner = owner, methodName = methodName };
            coroutine.stack.Push(routine);
            running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(Func<Coroutine, bool> which)
        {
            foreach (var coroutine in running.Where(which).ToArray())
            {
                coroutine.done = true;
                running.Remove(coroutine);
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }

        internal static void Resume(bool atEndOfFrame)
        {
            foreach (var coroutine in running.ToArray())
            {
                if (coroutine.done || coroutine.endOfFrame != atEndOfFrame || (atEndOfFrame ? coroutine.endStepFrame : coroutine.lastStepFrame) == Time.frameCount)
                {
                    continue;
                }
                if (coroutine.owner == null)
                {
                    coroutine.done = true;
                    continue;
                }
                bool ready = coroutine.waitingFor != null ? coroutine.waitingFor.done : Time.time >= coroutine.resumeAt;
                if (ready)
                {
                    coroutine.endStepFrame = atEndOfFrame ? Time.frameCount : 0;
                    Step(coroutine);
                }
            }
            running.RemoveAll(c => c.done);
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.lastStepFrame = Time.frameCount;
            coroutine.resumeAt = -1f;
            coroutine.endOfFrame = false;
            coroutine.waitingFor = null;
            while (!coroutine.done)
            {
                if (coroutine.stack.Count == 0)
                {
                    coroutine.done = true;
                    break;
                }
                var top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.done = true;
                    break;
                }
                if (!more)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds wait)
                {
                    coroutine.resumeAt = Time.time + wait.seconds;
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    coroutine.endOfFrame = true;
                }
                else if (yielded is Coroutine other && !other.done)
                {
                    coroutine.waitingFor = other;
                }
                // Any other yielded value resumes the routine on the next frame here. This
                // includes an object Unity would wait on, such as an AsyncOperation, which Unity
                // resumes only once it is done.
                return;
            }
            running.Remove(coroutine);
            // Those that wait for it go on in the same frame, as Unity resumes them.
            foreach (var waiting in running.Where(c => c.waitingFor == coroutine && !c.done && c.owner != null).ToArray())
            {
                Step(waiting);
            }
        }
    }
}
