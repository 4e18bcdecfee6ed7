// Plain stand-in for the engine (UnityEngine): coroutines, what they yield, and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Waits in scaled game time: it does not run out while Time.timeScale is 0.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator m_Routine;
        internal MonoBehaviour m_Owner;
        internal string m_Method;
        internal bool m_Done;
        internal object m_Wait;
        internal double m_ResumeAt;
        internal int m_YieldFrame;
        internal Coroutine m_Waiter;   // the coroutine that yielded this one

        internal Coroutine() { }
    }

    // Something a coroutine can yield and wait on until isDone (AsyncOperation, WWW, ...).
    internal interface IYieldUntilDone
    {
        bool isDone { get; }
    }

    public class AsyncOperation : YieldInstruction, IYieldUntilDone
    {
        internal bool m_Done;

        public bool isDone { get { return m_Done; } }
    }

    public static partial class Host
    {
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;   // < 0: once
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null)
                return null;
            if (!owner.gameObject.m_Active)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Routine = routine, m_Owner = owner, m_Method = method };
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine to its next yield and notes what it waits for.
        static void Advance(Coroutine co)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = co.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (co.m_Done)
                    return;   // stopped while it ran
                if (!more)
                {
                    co.m_Done = true;
                    s_Coroutines.Remove(co);
                    Coroutine waiter = co.m_Waiter;
                    co.m_Waiter = null;
                    if (waiter != null && !waiter.m_Done)
                    {
                        if (Object.IsAlive(waiter.m_Owner) && waiter.m_Owner.gameObject.m_Active)
                            Advance(waiter);
                        else
                            Stop(waiter);
                    }
                    return;
                }
                object y = co.m_Routine.Current;
                if (y is IEnumerator)
                    y = StartCoroutine(co.m_Owner, (IEnumerator)y, null);
                co.m_Wait = y;
                co.m_YieldFrame = Time.frameCount;
                if (y is Coroutine)
                {
                    var nested = (Coroutine)y;
                    if (nested.m_Done)
                        continue;
                    nested.m_Waiter = co;
                }
                else if (y is WaitForSeconds)
                {
                    co.m_ResumeAt = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_Wait;
            if (w is Coroutine || Time.frameCount <= co.m_YieldFrame)
                return false;
            if (w == null)
                return true;
            if (w is WaitForSeconds)
                return Time.s_Time + 1e-4 >= co.m_ResumeAt;
            if (w is IYieldUntilDone)
                return ((IYieldUntilDone)w).isDone;
            // A yielded object of any other type with a public bool isDone property holds the
            // coroutine here until that property turns true, while Unity treats a yielded object
            // it does not know like null and resumes on the next frame.
            PropertyInfo p = w.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.PropertyType == typeof(bool))
                return (bool)p.GetValue(w, null);
            return true;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                    continue;
                if (!Object.IsAlive(co.m_Owner) || !co.m_Owner.gameObject.m_Active)
                {
                    Stop(co);
                    continue;
                }
                if (Ready(co))
                    Advance(co);
            }
        }

        static void Stop(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (ReferenceEquals(co.m_Owner, owner) && (method == null || co.m_Method == method))
                    Stop(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, due = Time.s_Time + time, rate = rate });
        }

        // Each invoke fires at most once a frame.
        static void StepInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(inv))
                    continue;
                if (!Object.IsAlive(inv.owner))
                {
                    s_Invokes.Remove(inv);
                    continue;
                }
                if (Time.s_Time + 1e-4 < inv.due)
                    continue;
                if (inv.rate < 0)
                    s_Invokes.Remove(inv);
                else
                    inv.due += Math.Max(inv.rate, 0f);
                Messages.Send(inv.owner, inv.method);
            }
        }
    }
}
