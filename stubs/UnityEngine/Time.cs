// Stand-in for UnityEngine.Time: game time in fixed steps of 1/30 s, one a frame.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// The fixed length of a frame, so runs are repeatable.
        /// </summary>
        public static float deltaTime
        {
            get { return 1f / 30f; }
        }

        /// <summary>
        /// Seconds of game time: the frames run so far times deltaTime.
        /// </summary>
        public static float time { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }
    }
}
