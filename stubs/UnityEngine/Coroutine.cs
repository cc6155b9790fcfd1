// Stand-in of the Unity engine: coroutine handles and the things a coroutine may wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines keeps every started coroutine in one list. Start runs the routine at once to its
    /// first yield. Step records what the yielded value waits on: a time, the frame's end, another
    /// coroutine (a yielded IEnumerator is started as one), a WWW or an AsyncOperation, and
    /// anything else only the next frame. Run(false) is the frame's coroutine phase and Run(true)
    /// its end. Each resumes coroutines whose wait is over, ends those whose owner or object is
    /// gone or inactive, and drops finished ones. Invokes keeps timed method calls and fires due
    /// ones through Messages.Invoke.
    /// </summary>
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yield it to wait until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal bool m_done;

        // What the coroutine waits on before its next step.
        internal int m_resumeFrame;
        internal float m_resumeTime;
        internal bool m_endOfFrame;
        internal Coroutine m_waitCoroutine;
        internal WWW m_waitWww;
        internal AsyncOperation m_waitAsync;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Step has no case for this, so it only waits until the next frame here. Unity resumes it
    /// after the next fixed update.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>An operation that finishes some frames later; a coroutine yielding it waits until it is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;

        public bool isDone
        {
            get { return m_isDone; }
        }
    }

    /// <summary>The coroutine scheduler.</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner == null || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner != null ? owner.name : "null") + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_owner = owner;
            co.m_routine = routine;
            co.m_methodName = methodName;
            s_all.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in s_all)
            {
                if (ReferenceEquals(co.m_owner, owner) && !co.m_done && which(co))
                {
                    co.m_done = true;
                }
            }
        }

        internal static void StopAllOf(GameObject go)
        {
            foreach (Coroutine co in s_all)
            {
                if (!co.m_done && co.m_owner != null && ReferenceEquals(co.m_owner.m_gameObject, go))
                {
                    co.m_done = true;
                }
            }
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits on.</summary>
        private static void Step(Coroutine co)
        {
            co.m_waitCoroutine = null;
            co.m_waitWww = null;
            co.m_waitAsync = null;
            co.m_endOfFrame = false;
            co.m_resumeTime = 0f;
            co.m_resumeFrame = 0;
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                co.m_done = true;
                Debug.LogException(e);
                return;
            }
            if (!more || co.m_done)
            {
                co.m_done = true;
                ResumeWaiters(co);
                return;
            }
            object current = co.m_routine.Current;
            co.m_resumeFrame = Time.frameCount + 1;
            switch (current)
            {
                case WaitForSeconds w:
                    co.m_resumeTime = Time.time + w.m_seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.m_resumeFrame = 0;
                    co.m_endOfFrame = true;
                    break;
                case Coroutine c:
                    co.m_waitCoroutine = c;
                    break;
                case WWW www:
                    co.m_waitWww = www;
                    break;
                case AsyncOperation op:
                    co.m_waitAsync = op;
                    break;
                case IEnumerator nested:
                    co.m_waitCoroutine = Start(co.m_owner, nested, null);
                    break;
            }
        }

        /// <summary>A coroutine waiting on one that just ended goes on at once, in the same frame.</summary>
        private static void ResumeWaiters(Coroutine ended)
        {
            foreach (Coroutine co in s_all.ToArray())
            {
                if (!co.m_done && ReferenceEquals(co.m_waitCoroutine, ended) && co.m_owner != null && co.m_owner.gameObject.activeInHierarchy
                    && co.m_resumeFrame <= Time.frameCount && Time.time >= co.m_resumeTime)
                {
                    Step(co);
                }
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.m_endOfFrame != endOfFrame)
            {
                return false;
            }
            if (endOfFrame)
            {
                return true;
            }
            if (Time.frameCount < co.m_resumeFrame || Time.time < co.m_resumeTime)
            {
                return false;
            }
            if (co.m_waitCoroutine != null && !co.m_waitCoroutine.m_done)
            {
                return false;
            }
            if (co.m_waitWww != null && !co.m_waitWww.isDone)
            {
                return false;
            }
            if (co.m_waitAsync != null && !co.m_waitAsync.isDone)
            {
                return false;
            }
            return true;
        }

        /// <summary>Resumes every coroutine whose wait is over (the frame's coroutine phase or its end).</summary>
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine co in s_all.ToArray())
            {
                if (co.m_done)
                {
                    continue;
                }
                if (co.m_owner == null || !co.m_owner.m_gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Step(co);
                }
            }
            s_all.RemoveAll(c => c.m_done);
        }

        internal static void Clear()
        {
            foreach (Coroutine co in s_all)
            {
                co.m_done = true;
            }
            s_all.Clear();
        }
    }

    /// <summary>Invoke / InvokeRepeating on game time.</summary>
    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Rate;
            public bool Cancelled;
        }

        private static readonly List<Entry> s_all = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
        {
            s_all.Add(new Entry { Owner = owner, Method = method, Time = UnityEngine.Time.time + Math.Max(0f, delay), Rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_all)
            {
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
                {
                    e.Cancelled = true;
                }
            }
            s_all.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_all)
            {
                if (!e.Cancelled && ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Run()
        {
            float now = UnityEngine.Time.time;
            foreach (Entry e in s_all.ToArray())
            {
                if (e.Cancelled || e.Time > now)
                {
                    continue;
                }
                if (e.Owner == null)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (e.Rate > 0f)
                {
                    while (e.Time <= now)
                    {
                        e.Time += e.Rate;
                    }
                }
                else if (e.Rate == 0f)
                {
                    e.Time = now + 0.000001f;
                }
                else
                {
                    e.Cancelled = true;
                }
                Messages.Invoke(e.Owner, e.Method, null, false);
            }
            s_all.RemoveAll(e => e.Cancelled);
        }

        internal static void Clear()
        {
            s_all.Clear();
        }
    }
}
