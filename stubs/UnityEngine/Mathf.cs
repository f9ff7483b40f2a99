// Stand-in for UnityEngine.Mathf: float maths.
namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)System.Math.PI;

        public static float Abs(float p_f)
        {
            return System.Math.Abs(p_f);
        }

        public static float Max(float p_a, float p_b)
        {
            return p_a > p_b ? p_a : p_b;
        }

        public static float Min(float p_a, float p_b)
        {
            return p_a < p_b ? p_a : p_b;
        }

        public static float Pow(float p_f, float p_p)
        {
            return (float)System.Math.Pow(p_f, p_p);
        }

        public static float Sin(float p_f)
        {
            return (float)System.Math.Sin(p_f);
        }

        public static float Clamp01(float p_value)
        {
            return p_value < 0f ? 0f : (p_value > 1f ? 1f : p_value);
        }
    }
}
