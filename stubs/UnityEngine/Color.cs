// Stand-in for UnityEngine.Color and UnityEngine.Color32: RGBA colours.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, these stub structs have no Color-Color32 conversion or arithmetic operators.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float p_r, float p_g, float p_b, float p_a)
        {
            r = p_r;
            g = p_g;
            b = p_b;
            a = p_a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte p_r, byte p_g, byte p_b, byte p_a)
        {
            r = p_r;
            g = p_g;
            b = p_b;
            a = p_a;
        }
    }
}
