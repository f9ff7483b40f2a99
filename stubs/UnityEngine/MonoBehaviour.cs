// Stand-in for UnityEngine.MonoBehaviour, Coroutine and WaitForSeconds: scripts and their
// coroutines, stepped by the frame loop.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Base of the game's scripts; the engine calls their Awake, OnEnable, Start, Update... by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs p_routine up to its first yield now, then once a frame after Update while what it
        /// waits for is not over. Returns null (with an error) on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator p_routine)
        {
            return Run(p_routine, null);
        }

        /// <summary>
        /// Starts the method p_methodName (public or private, no parameter) as a coroutine that
        /// StopCoroutine(p_methodName) can stop.
        /// </summary>
        public Coroutine StartCoroutine(string p_methodName)
        {
            System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), p_methodName, 0);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + p_methodName + "' couldn't be started!");
                return null;
            }
            return Run((IEnumerator)m.Invoke(this, new object[0]), p_methodName);
        }

        public void StopCoroutine(string p_methodName)
        {
            Engine.StopCoroutines(this, p_methodName);
        }

        private Coroutine Run(IEnumerator p_routine, string p_methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, p_routine, p_methodName);
            Engine.AddCoroutine(co);
            co.Step();
            return co;
        }
    }

    /// <summary>
    /// A running coroutine: what it yielded last tells when it goes on.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal bool isDone;
        private readonly IEnumerator routine;
        private object waitingFor;
        private int yieldFrame;
        private float resumeTime;

        internal Coroutine(MonoBehaviour p_owner, IEnumerator p_routine, string p_methodName)
        {
            owner = p_owner;
            routine = p_routine;
            methodName = p_methodName;
        }

        /// <summary>
        /// null or anything else: the next frame; WaitForSeconds: once that game time has passed;
        /// WWW: once it is done; a Coroutine: once it has ended.
        /// </summary>
        internal bool IsReady()
        {
            if (waitingFor is WaitForSeconds)
            {
                return Time.time >= resumeTime;
            }
            if (waitingFor is WWW)
            {
                return ((WWW)waitingFor).isDone;
            }
            if (waitingFor is Coroutine)
            {
                return ((Coroutine)waitingFor).isDone;
            }
            return Engine.frameCount > yieldFrame;
        }

        internal void Step()
        {
            bool more = false;
            try
            {
                more = routine.MoveNext();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
            }
            if (!more)
            {
                isDone = true;
                return;
            }
            waitingFor = routine.Current;
            yieldFrame = Engine.frameCount;
            if (waitingFor is WaitForSeconds)
            {
                resumeTime = Time.time + ((WaitForSeconds)waitingFor).seconds;
            }
        }
    }

    /// <summary>
    /// Yielded by a coroutine to wait p_seconds of game time.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float p_seconds)
        {
            seconds = p_seconds;
        }
    }
}
