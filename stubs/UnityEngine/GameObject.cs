// Stand-in for UnityEngine.GameObject: name, active state, components, SendMessage by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A scene object: a Transform, other components, an active state.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isInScene;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string p_name, params Type[] p_components) : this(p_name, true)
        {
            foreach (Type t in p_components)
            {
                AddComponent(t);
            }
        }

        /// <summary>
        /// p_isInScene false makes an asset (a prefab loaded from a bundle): its components get no
        /// messages.
        /// </summary>
        internal GameObject(string p_name, bool p_isInScene)
        {
            name = p_name;
            isInScene = p_isInScene;
            transform = new Transform();
            Attach(transform);
            if (isInScene)
            {
                Engine.Register(this);
            }
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activating runs Awake (first time) and OnEnable on the objects that become active;
        /// deactivating runs OnDisable on them and stops their coroutines.
        /// </summary>
        public void SetActive(bool p_value)
        {
            if (p_value == _activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = p_value;
            if (!wasActive && activeInHierarchy)
            {
                Engine.Activated(this);
            }
            else if (wasActive && !activeInHierarchy)
            {
                Engine.Deactivated(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type p_type)
        {
            Component c = (Component)Activator.CreateInstance(p_type, true);
            Attach(c);
            if (isInScene)
            {
                Engine.Register(c);
            }
            return c;
        }

        private void Attach(Component p_c)
        {
            p_c.gameObject = this;
            components.Add(p_c);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return c as T;
                }
            }
            return null;
        }

        /// <summary>
        /// The first T on this object or its children, depth first, on active objects only.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool p_includeInactive = false) where T : class
        {
            List<T> found = new List<T>();
            Collect(found, p_includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> p_found, bool p_includeInactive) where T : class
        {
            if (!p_includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T)
                {
                    p_found.Add(c as T);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(p_found, p_includeInactive);
            }
        }

        /// <summary>
        /// Calls the method p_methodName (public or private, no parameter or one) on every
        /// MonoBehaviour of this object. Inactive objects get no messages.
        /// </summary>
        public void SendMessage(string p_methodName, object p_value = null, SendMessageOptions p_options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (!(c is MonoBehaviour))
                    {
                        continue;
                    }
                    // A value goes to a one-parameter method first; no value to a parameterless one.
                    int first = p_value != null ? 1 : 0;
                    MethodInfo m = Engine.FindMethod(c.GetType(), p_methodName, first) ?? Engine.FindMethod(c.GetType(), p_methodName, 1 - first);
                    if (m != null)
                    {
                        received = true;
                        Engine.Invoke(m, c, m.GetParameters().Length == 1 ? new object[] { p_value } : new object[0]);
                    }
                }
            }
            if (!received && p_options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + p_methodName + " has no receiver!");
            }
        }

        public void SendMessage(string p_methodName, SendMessageOptions p_options)
        {
            SendMessage(p_methodName, null, p_options);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
