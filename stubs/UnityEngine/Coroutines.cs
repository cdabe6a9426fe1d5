// Stand-in for Unity's yield instructions and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A wait that lasts while keepWaiting is true (web requests).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    /// <summary>A wait that lasts until isDone (asset bundle loads).</summary>
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get { return true; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal bool m_done;
        internal int m_frame;
        private object m_wait;
        private float m_resume_time;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        internal void wait_for(object wait)
        {
            m_wait = wait;
            if (wait is WaitForSeconds seconds) m_resume_time = Time.time + seconds.m_seconds;
        }

        /// <summary>Whether the coroutine may go on in this frame: every wait lasts at least to the next frame.</summary>
        internal bool is_ready(int frame)
        {
            if (frame == m_frame) return false;
            if (m_wait is WaitForSeconds) return Time.time >= m_resume_time;
            if (m_wait is Coroutine other) return other.m_done;
            if (m_wait is CustomYieldInstruction custom) return !custom.keepWaiting;
            if (m_wait is AsyncOperation operation) return operation.isDone;
            return true;
        }
    }
}
