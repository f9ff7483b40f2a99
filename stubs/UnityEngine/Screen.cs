// Stand-in for UnityEngine.Screen: the size of the (virtual) game window.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1024;

        public static int height { get; private set; } = 768;

        /// <summary>
        /// The display's mode: the stand-in's window is the whole display.
        /// </summary>
        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        public static int sleepTimeout { get; set; }

        public static void SetResolution(int p_width, int p_height, bool p_fullscreen)
        {
            width = p_width;
            height = p_height;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
