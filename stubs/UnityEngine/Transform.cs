// Stand-in for UnityEngine.Transform: position and the parent/children hierarchy (no rotation or
// scale: nothing in the game rotates or scales).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position of a GameObject relative to its parent, and its place in the hierarchy.
    /// </summary>
    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null)
                {
                    _parent.children.Remove(this);
                }
                _parent = value;
                if (_parent != null)
                {
                    _parent.children.Add(this);
                }
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// World to local space: the inverse of the translation to position.
        /// </summary>
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.identity;
                Vector3 p = position;
                m.m03 = -p.x;
                m.m13 = -p.y;
                m.m23 = -p.z;
                return m;
            }
        }

        public void Translate(float p_x, float p_y, float p_z)
        {
            localPosition = localPosition + new Vector3(p_x, p_y, p_z);
        }
    }
}
