// Stand-in for UnityEngine.Vector2, Vector3 and Vector4: plain float vectors.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float p_x, float p_y)
        {
            x = p_x;
            y = p_y;
        }

        public void Set(float p_x, float p_y)
        {
            x = p_x;
            y = p_y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float p_x, float p_y, float p_z)
        {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        public void Set(float p_x, float p_y, float p_z)
        {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        public static Vector3 operator +(Vector3 p_a, Vector3 p_b)
        {
            return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z);
        }

        public static Vector3 operator -(Vector3 p_a, Vector3 p_b)
        {
            return new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z);
        }

        public static Vector3 operator *(Vector3 p_a, float p_d)
        {
            return new Vector3(p_a.x * p_d, p_a.y * p_d, p_a.z * p_d);
        }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float p_x, float p_y, float p_z, float p_w)
        {
            x = p_x;
            y = p_y;
            z = p_z;
            w = p_w;
        }

        public void Set(float p_x, float p_y, float p_z, float p_w)
        {
            x = p_x;
            y = p_y;
            z = p_z;
            w = p_w;
        }
    }
}
