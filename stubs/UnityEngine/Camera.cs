// Stand-in for UnityEngine.Camera: its projection and view matrices, computed from its settings
// and transform as Unity does (OpenGL convention: the camera looks down its -z axis).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>
        /// Orthographic: the box of half height orthographicSize and half width orthographicSize *
        /// aspect, mapped to -1..1; else the perspective of fieldOfView.
        /// </summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = nearClipPlane;
                float f = farClipPlane;
                Matrix4x4 m = new Matrix4x4();
                if (orthographic)
                {
                    m.m00 = 1f / (orthographicSize * aspect);
                    m.m11 = 1f / orthographicSize;
                    m.m22 = -2f / (f - n);
                    m.m23 = -(f + n) / (f - n);
                    m.m33 = 1f;
                }
                else
                {
                    float cot = 1f / (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
                    m.m00 = cot / aspect;
                    m.m11 = cot;
                    m.m22 = -(f + n) / (f - n);
                    m.m23 = -2f * f * n / (f - n);
                    m.m32 = -1f;
                }
                return m;
            }
        }

        /// <summary>
        /// World to camera space: the inverse of the camera's transform, z flipped.
        /// </summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.identity;
                flip.m22 = -1f;
                return flip * transform.worldToLocalMatrix;
            }
        }
    }
}
