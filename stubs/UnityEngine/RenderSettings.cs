// Stand-in for UnityEngine.RenderSettings and UnityEngine.Rendering.AmbientMode: the scene's
// lighting settings, kept (there is no renderer to use them).
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientEquatorColor { get; set; }

        public static Color ambientGroundColor { get; set; }

        public static Color ambientLight { get; set; }

        public static Rendering.AmbientMode ambientMode { get; set; }

        public static float ambientIntensity { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3,
        Custom = 4
    }
}
