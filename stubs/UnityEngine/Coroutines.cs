// Stand-in for the Unity engine's coroutines (UnityEngine): Coroutine, yield instructions, AsyncOperation and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// Only isDone is modelled here; Unity's AsyncOperation also has progress, priority,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitingOn;
        internal int frame;
        internal long fixedStep;
        internal double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in all)
                if (co.owner == owner) co.done = true;
        }

        // Runs the coroutine until its next yield and notes what it waits on.
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.waitingOn = y;
                co.frame = Engine.inFrame && y is WaitForEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                co.fixedStep = Engine.fixedSteps + 1;
                if (y is WaitForSeconds w) co.until = Time.timeValue + w.seconds - 1e-6;
                return;
            }
        }

        // kind: 0 = after Update, 1 = after a fixed step, 2 = end of frame.
        internal static void Resume(int kind)
        {
            foreach (Coroutine co in all.ToArray())
            {
                if (co.done) continue;
                if (co.owner.engineDestroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                object w = co.waitingOn;
                bool ready;
                if (kind == 1) ready = w is WaitForFixedUpdate && Engine.fixedSteps >= co.fixedStep;
                else if (kind == 2) ready = w is WaitForEndOfFrame && Time.frameCount >= co.frame;
                else if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || Time.frameCount < co.frame) ready = false;
                else if (w is WaitForSeconds) ready = Time.timeValue >= co.until;
                else if (w is AsyncOperation op) ready = op.isDone;
                else if (w is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) Step(co);
            }
            all.RemoveAll(c => c.done);
        }
    }
}
