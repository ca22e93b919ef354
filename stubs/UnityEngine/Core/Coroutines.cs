// Stand-in for the engine's coroutine types (engine not rebuilt): what a coroutine may yield, run by Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal object waitingFor;
        internal double resumeAt;
        internal int lastFrame;
        internal bool done;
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

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < _until; }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action onDone;
        private bool _isDone;

        public bool isDone
        {
            get { return _isDone; }
        }

        /// <summary>
        /// Here progress is only ever 0 or 1. Unity reports loading progress in between, stopping
        /// at 0.9 while allowSceneActivation is false.
        /// </summary>
        public float progress
        {
            get { return _isDone ? 1f : 0f; }
        }

        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// A handler added after Finish is never called here, while Unity calls it at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            _isDone = true;
            onDone?.Invoke();
            completed?.Invoke(this);
        }
    }
}
