// Stand-in for the Unity player loop: the scene load (Awake, OnEnable) and the frame loop
// (Start, FixedUpdate, Update, coroutines, LateUpdate, OnPreRender), driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's part of a Unity player: the host builds the scene in LoadScene, then calls Frame
    /// once per frame until IsQuit.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> messageMethods = new Dictionary<string, MethodInfo>();
        private static bool isLoading;

        /// <summary>
        /// Every GameObject of the scene, in creation order.
        /// </summary>
        public static IEnumerable<GameObject> AllGameObjects
        {
            get { return gameObjects; }
        }

        /// <summary>
        /// Set by Application.Quit, once OnApplicationQuit has been sent.
        /// </summary>
        public static bool IsQuit { get; internal set; }

        internal static int frameCount;

        /// <summary>
        /// Runs p_build (GameObjects created, components added, fields set), then Awake for every
        /// component on an active GameObject in creation order, then OnEnable.
        /// </summary>
        public static void LoadScene(Action p_build)
        {
            isLoading = true;
            try
            {
                p_build();
            }
            finally
            {
                isLoading = false;
            }
            foreach (Component c in components.ToArray())
            {
                if (!c.isAwake && c.gameObject.activeInHierarchy)
                {
                    c.isAwake = true;
                    Call(c, "Awake");
                }
            }
            foreach (Component c in components.ToArray())
            {
                Enable(c);
            }
        }

        /// <summary>
        /// One frame: Time advances by Time.deltaTime, then Start for new components, FixedUpdate,
        /// Update, coroutines, LateUpdate and OnPreRender on the objects of enabled cameras. The
        /// input of the frame is cleared at its end.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.deltaTime;
            Input.BeginFrame();
            Component[] all = components.ToArray();
            foreach (Component c in all)
            {
                if (!c.isStarted && IsRunning(c))
                {
                    c.isStarted = true;
                    IEnumerator routine = Call(c, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        ((MonoBehaviour)c).StartCoroutine(routine);
                    }
                }
            }
            Phase(all, "FixedUpdate");
            Phase(all, "Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.isDone && co.IsReady())
                {
                    co.Step();
                }
            }
            coroutines.RemoveAll(co => co.isDone);
            Phase(all, "LateUpdate");
            foreach (Component c in all)
            {
                if (c is Camera && ((Camera)c).enabled && c.gameObject.activeInHierarchy)
                {
                    foreach (Component onCamera in c.gameObject.components.ToArray())
                    {
                        if (onCamera.isStarted && IsRunning(onCamera))
                        {
                            Call(onCamera, "OnPreRender");
                        }
                    }
                }
            }
            Input.EndFrame();
        }

        private static void Phase(Component[] p_all, string p_method)
        {
            foreach (Component c in p_all)
            {
                if (c.isStarted && IsRunning(c))
                {
                    Call(c, p_method);
                }
            }
        }

        private static bool IsRunning(Component p_c)
        {
            return p_c is MonoBehaviour && ((Behaviour)p_c).enabled && p_c.isAwake && p_c.gameObject.activeInHierarchy;
        }

        internal static void Register(GameObject p_go)
        {
            gameObjects.Add(p_go);
        }

        /// <summary>
        /// A component added to a scene object: outside the scene load it gets Awake and OnEnable
        /// at once when its object is active.
        /// </summary>
        internal static void Register(Component p_c)
        {
            components.Add(p_c);
            if (!isLoading && p_c.gameObject.activeInHierarchy)
            {
                p_c.isAwake = true;
                Call(p_c, "Awake");
                Enable(p_c);
            }
        }

        /// <summary>
        /// p_go has just become active in the hierarchy: Awake and OnEnable for its components and
        /// those of its active children.
        /// </summary>
        internal static void Activated(GameObject p_go)
        {
            if (isLoading || !p_go.isInScene)
            {
                return;
            }
            foreach (Component c in p_go.components.ToArray())
            {
                if (!c.isAwake && p_go.activeInHierarchy)
                {
                    c.isAwake = true;
                    Call(c, "Awake");
                }
                Enable(c);
            }
            foreach (Transform child in p_go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Activated(child.gameObject);
                }
            }
        }

        /// <summary>
        /// p_go has just left the active hierarchy: OnDisable for its enabled components and those
        /// of its children; their coroutines stop.
        /// </summary>
        internal static void Deactivated(GameObject p_go)
        {
            if (isLoading || !p_go.isInScene)
            {
                return;
            }
            foreach (Component c in p_go.components.ToArray())
            {
                Disable(c);
                coroutines.ForEach(co => { if (co.owner == c) co.isDone = true; });
            }
            foreach (Transform child in p_go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivated(child.gameObject);
                }
            }
        }

        internal static void Enable(Component p_c)
        {
            if (!isLoading && p_c.isAwake && !p_c.isEnabledCalled && p_c is Behaviour && ((Behaviour)p_c).enabled && p_c.gameObject.activeInHierarchy)
            {
                p_c.isEnabledCalled = true;
                Call(p_c, "OnEnable");
            }
        }

        internal static void Disable(Component p_c)
        {
            if (p_c.isEnabledCalled)
            {
                p_c.isEnabledCalled = false;
                Call(p_c, "OnDisable");
            }
        }

        internal static void AddCoroutine(Coroutine p_co)
        {
            coroutines.Add(p_co);
        }

        internal static void StopCoroutines(MonoBehaviour p_owner, string p_methodName)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == p_owner && co.methodName == p_methodName)
                {
                    co.isDone = true;
                }
            }
        }

        /// <summary>
        /// Sends OnApplicationQuit to the components of active objects.
        /// </summary>
        internal static void Quit()
        {
            foreach (Component c in components.ToArray())
            {
                if (c.gameObject.activeInHierarchy)
                {
                    Call(c, "OnApplicationQuit");
                }
            }
            IsQuit = true;
        }

        /// <summary>
        /// Calls the parameterless method p_name of p_c (public or private, declared in its class or
        /// a base class) as Unity calls its messages; an exception is logged and the loop goes on.
        /// </summary>
        private static object Call(Component p_c, string p_name)
        {
            MethodInfo m = FindMethod(p_c.GetType(), p_name, 0);
            return m == null ? null : Invoke(m, p_c, new object[0]);
        }

        internal static object Invoke(MethodInfo p_m, object p_target, object[] p_args)
        {
            try
            {
                return p_m.Invoke(p_target, p_args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Failed to call function " + p_m.Name + " of class " + p_m.DeclaringType.Name + ": " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// The instance method p_name of p_type or of a base class with p_paramCount parameters.
        /// </summary>
        internal static MethodInfo FindMethod(Type p_type, string p_name, int p_paramCount)
        {
            string key = p_type.FullName + ":" + p_name + ":" + p_paramCount;
            MethodInfo found;
            lock (messageMethods)
            {
                if (!messageMethods.TryGetValue(key, out found))
                {
                    for (Type t = p_type; t != null && found == null; t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.Name == p_name && m.GetParameters().Length == p_paramCount && !m.IsGenericMethod)
                            {
                                found = m;
                                break;
                            }
                        }
                    }
                    messageMethods[key] = found;
                }
            }
            return found;
        }
    }
}
