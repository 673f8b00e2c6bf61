// Stand-in for Unity's UnityEngine.Coroutine (engine not available here): a running IEnumerator owned by a MonoBehaviour,
// stepped by the frame loop after Update. Nested IEnumerators run inside it; other yields are waited on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        double resumeAt;
        internal int lastStepFrame = -1;
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        protected internal override bool KeepWaiting { get { return !done; } }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            Engine.coroutines.Remove(this);
        }

        internal bool CanResume()
        {
            object w = waitFor;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.now >= resumeAt - 1e-6;
            if (w is CustomYieldInstruction cy) return !SafeKeepWaiting(cy);
            if (w is YieldInstruction y) return !y.KeepWaiting;
            return true;
        }

        bool SafeKeepWaiting(CustomYieldInstruction cy)
        {
            try { return cy.keepWaiting; }
            catch (Exception e) { Host.LogException(e); return false; }
        }

        /// <summary>Runs the coroutine up to its next yield.</summary>
        internal void Step()
        {
            if (done) return;
            lastStepFrame = Time.frameCount;
            waitFor = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Host.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = cur;
                if (cur is WaitForSeconds ws) resumeAt = Time.now + ws.seconds;
                return;
            }
        }
    }
}
