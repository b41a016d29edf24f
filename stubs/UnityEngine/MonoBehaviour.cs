// Stand-in for UnityEngine.MonoBehaviour: coroutines (run by Engine.Step) and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Waits in scaled time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string Name;           // set when started by method name
        internal bool Done;
        internal int ReadyFrame;        // resume no earlier than this frame
        internal double ResumeTime;     // ... nor before this scaled time
        internal Coroutine WaitFor;     // ... nor before this one ends
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        class InvokeCall { public MonoBehaviour Owner; public string Method; public double Due; public int Frame; }
        static readonly List<InvokeCall> Invokes = new List<InvokeCall>();
        const double Eps = 1e-5;

        // ---- coroutines ----
        /// <summary>Runs the body at once up to its first yield, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Engine.FindMethod(GetType(), methodName, value != null ? 0 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CanStart()) return null;
            var e = Engine.Call(this, m, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            return e == null ? null : Begin(e, methodName);
        }

        bool CanStart()
        {
            if (gameObject != null && gameObject.activeInHierarchy && gameObject.InScene && !_destroyed) return true;
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return false;
        }

        Coroutine Begin(IEnumerator routine, string name)
        {
            if (routine == null || !CanStart()) return null;
            var co = new Coroutine { Owner = this, Routine = routine, Name = name };
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.Routine.MoveNext()) { co.Done = true; return; }
            }
            catch (Exception e) { co.Done = true; Debug.LogException(e); return; }
            if (co.Done) return; // stopped from inside its own body
            var y = co.Routine.Current;
            co.ReadyFrame = Engine.Frame + 1;
            co.ResumeTime = 0;
            co.WaitFor = null;
            if (y is WaitForSeconds w) co.ResumeTime = Engine.TimeNow + w.Seconds;
            else if (y is Coroutine c) co.WaitFor = c;
            else if (y is IEnumerator nested) co.WaitFor = co.Owner.Begin(nested, null);
        }

        public void StopCoroutine(string methodName) { foreach (var c in Coroutines) if (c.Owner == (object)this && c.Name == methodName) c.Done = true; }
        public void StopAllCoroutines() { foreach (var c in Coroutines) if (c.Owner == (object)this) c.Done = true; }

        // ---- Invoke ----
        /// <summary>Calls the method (any visibility) after <paramref name="time"/> seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) =>
            Invokes.Add(new InvokeCall { Owner = this, Method = methodName, Due = Engine.TimeNow + time, Frame = Engine.Frame });
        public void CancelInvoke() => Invokes.RemoveAll(i => i.Owner == (object)this);
        public void CancelInvoke(string methodName) => Invokes.RemoveAll(i => i.Owner == (object)this && i.Method == methodName);

        /// <summary>Engine.Step: resumes coroutines whose wait is over, then fires due Invokes.</summary>
        internal static void RunCoroutinesAndInvokes()
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner._destroyed) { co.Done = true; continue; }
                if (Engine.Frame < co.ReadyFrame || Engine.TimeNow + Eps < co.ResumeTime || (co.WaitFor != null && !co.WaitFor.Done)) continue;
                Advance(co);
            }
            Coroutines.RemoveAll(c => c.Done);

            Invokes.RemoveAll(i => i.Owner._destroyed);
            foreach (var inv in Invokes.ToArray())
            {
                if (Engine.Frame <= inv.Frame || Engine.TimeNow + Eps < inv.Due || !Invokes.Remove(inv) || inv.Owner._destroyed) continue;
                var m = Engine.FindMethod(inv.Owner.GetType(), inv.Method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
                else Engine.Call(inv.Owner, m, null);
            }
        }
    }
}
