// Stand-in for the Unity engine: coroutine handles, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;

        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Custom, Async, Routine }

        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal object waitOn;
        internal int waitFrame;
        internal float waitTime;
        internal bool done;
        internal List<Coroutine> waiters;

        internal Coroutine()
        {
        }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> completedHandlers;

        public AsyncOperation()
        {
            Host.pendingOperations.Add(this);
        }

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                    value?.Invoke(this);
                else
                    completedHandlers += value;
            }
            remove => completedHandlers -= value;
        }

        internal virtual void Poll()
        {
        }

        internal void SetDone()
        {
            if (isDone)
                return;
            isDone = true;
            progress = 1f;
            var handlers = completedHandlers;
            completedHandlers = null;
            handlers?.Invoke(this);
        }
    }
}
