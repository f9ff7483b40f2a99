// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject.

namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject; the engine keeps its message state (Awake, OnEnable, Start done).
    /// </summary>
    public class Component : Object
    {
        internal bool isAwake;
        internal bool isEnabledCalled;
        internal bool isStarted;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool p_includeInactive = false) where T : class
        {
            return gameObject.GetComponentsInChildren<T>(p_includeInactive);
        }

        public void SendMessage(string p_methodName, object p_value = null, SendMessageOptions p_options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(p_methodName, p_value, p_options);
        }

        public void SendMessage(string p_methodName, SendMessageOptions p_options)
        {
            gameObject.SendMessage(p_methodName, null, p_options);
        }
    }

    /// <summary>
    /// A component that can be enabled and disabled; enabling runs OnEnable, disabling OnDisable.
    /// </summary>
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled)
                {
                    return;
                }
                _enabled = value;
                if (value)
                {
                    Engine.Enable(this);
                }
                else
                {
                    Engine.Disable(this);
                }
            }
        }
    }
}
