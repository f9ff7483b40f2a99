// Stand-in for UnityEngine.Matrix4x4: a 4x4 float matrix, mRC = row R, column C.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = m.m11 = m.m22 = m.m33 = 1f;
                return m;
            }
        }

        /// <summary>
        /// Here any index outside 0 to 15 reads or writes m33, while Unity's public indexer throws
        /// IndexOutOfRangeException for such an index.
        /// </summary>
        private float this[int p_row, int p_col]
        {
            get
            {
                switch (p_row * 4 + p_col)
                {
                    case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
                    case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
                    case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
                    case 12: return m30; case 13: return m31; case 14: return m32; default: return m33;
                }
            }
            set
            {
                switch (p_row * 4 + p_col)
                {
                    case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
                    case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
                    case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
                    case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; default: m33 = value; break;
                }
            }
        }

        public static Matrix4x4 operator *(Matrix4x4 p_a, Matrix4x4 p_b)
        {
            Matrix4x4 m = new Matrix4x4();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    m[r, c] = p_a[r, 0] * p_b[0, c] + p_a[r, 1] * p_b[1, c] + p_a[r, 2] * p_b[2, c] + p_a[r, 3] * p_b[3, c];
                }
            }
            return m;
        }

        /// <summary>
        /// Transforms the point (w = 1) and divides by the resulting w.
        /// </summary>
        public Vector3 MultiplyPoint(Vector3 p_v)
        {
            float x = m00 * p_v.x + m01 * p_v.y + m02 * p_v.z + m03;
            float y = m10 * p_v.x + m11 * p_v.y + m12 * p_v.z + m13;
            float z = m20 * p_v.x + m21 * p_v.y + m22 * p_v.z + m23;
            float w = 1f / (m30 * p_v.x + m31 * p_v.y + m32 * p_v.z + m33);
            return new Vector3(x * w, y * w, z * w);
        }
    }
}
