// Stand-in for the game engine (UnityEngine): MonoBehaviour, coroutines and the yields they wait
// on. A coroutine runs at once up to its first yield; the frame loop (Scene) resumes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null, false);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Pick(GetType(), methodName, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return Coroutine.Start(this, (IEnumerator)m.Invoke(m.IsStatic ? null : this, args), methodName, false);
        }

        /// <summary>Stops the coroutine started with this very iterator; a fresh one stops nothing.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in routines.Where(c => ReferenceEquals(c.root, routine)).ToList()) c.Stop();
        }

        /// <summary>Stops only the coroutines that were started by this name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in routines.Where(c => c.methodName == methodName && !c.isInvoke).ToList()) c.Stop();
        }

        /// <summary>Like the engine, a null routine throws.</summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in routines.Where(c => !c.isInvoke).ToList()) c.Stop();
        }

        public void Invoke(string methodName, float time) =>
            Coroutine.Start(this, InvokeLater(methodName, time), methodName, true);

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            MethodInfo m = Messages.Pick(GetType(), methodName, false);
            if (m != null) Messages.Call(this, m, null);
            else Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
        }

        internal void StopRoutines()
        {
            foreach (Coroutine c in routines.ToList()) c.Stop();
        }

        internal override Component CloneComponent()
        {
            MonoBehaviour mb = (MonoBehaviour)base.CloneComponent();
            mb.awoken = mb.enabledCalled = mb.started = false;
            mb.routines = new List<Coroutine>();
            return mb;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal bool isInvoke, done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        int yieldFrame, endFrame;
        double resumeAt;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name, bool invoke)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = name, isInvoke = invoke };
            c.stack.Push(routine);
            owner.routines.Add(c);
            Scene.coroutines.Add(c);
            c.Run();
            return c;
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
            Scene.coroutines.Remove(this);
        }

        /// <summary>Whether its wait is over at this point of the frame.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (waitingOn is WaitForEndOfFrame) return endOfFrame && Scene.frame >= endFrame;
            if (endOfFrame) return false;
            switch (waitingOn)
            {
                case WaitForSeconds _: return Scene.frame > yieldFrame && Time.now >= resumeAt - 1e-6;
                case Coroutine other: return other.done;
                case WWW www: return Scene.frame > yieldFrame && www.isDone;
                case AsyncOperation op: return op.isDone;
                default: return Scene.frame > yieldFrame;
            }
        }

        internal void Run()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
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
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = y;
                yieldFrame = Scene.frame;
                endFrame = Scene.inEndOfFrame ? Scene.frame + 1 : Scene.frame;
                if (y is WaitForSeconds w) resumeAt = Time.now + w.seconds;
                return;
            }
        }
    }
}
