// Stand-in for the Unity engine: scripts, their messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>A copy made by Instantiate gets its own Awake and Start.</summary>
        internal override void CopyState() => awoken = started = false;

        /// <summary>
        /// In Unity, starting a coroutine on an inactive game object logs an error and starts
        /// nothing; here it is created and added to the host's list, and its first Advance marks it
        /// done without running any of the routine.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public static void print(object message) => Debug.Log(message);

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the script's own method of that name, whatever its access, with or without the argument.</summary>
        internal bool Send(string message, object arg = null)
        {
            Type type = GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo candidate in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                        if (candidate.Name == message && candidate.GetParameters().Length <= 1) m = candidate;
                methods[(type, message)] = m;
            }
            if (m == null) return false;
            try
            {
                object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine) StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Host.LogException(e.InnerException);
            }
            return true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        float resumeAt;
        int frame;
        object waitingFor;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready => Host.frameCount > frame && Time.time >= resumeAt &&
            !(waitingFor is Coroutine c && !c.done) && !(waitingFor is AsyncOperation op && !op.isDone);

        /// <summary>Runs the routine to its next yield; a routine of a destroyed object ends.</summary>
        internal void Advance()
        {
            if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e)
            {
                done = true;
                Host.LogException(e);
                return;
            }
            frame = Host.frameCount;
            waitingFor = routine.Current;
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }
}
