// Stand-in for UnityEngine.AudioClip and AudioSource: no sound is heard; a clip has the length its
// WAV header gives, and a source plays it for that long in game time.
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Seconds of sound.
        /// </summary>
        public float length { get; private set; }

        /// <summary>
        /// A clip from WAV bytes: its length is the data chunk's size over the bytes per second of
        /// the fmt chunk. Null for anything that is not a WAV file.
        /// </summary>
        internal static AudioClip FromWav(string p_name, byte[] p_data)
        {
            if (p_data == null || p_data.Length < 12 || Encoding.ASCII.GetString(p_data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(p_data, 8, 4) != "WAVE")
            {
                return null;
            }
            int bytesPerSecond = 0;
            for (int offset = 12; offset + 8 <= p_data.Length; )
            {
                string id = Encoding.ASCII.GetString(p_data, offset, 4);
                int size = System.BitConverter.ToInt32(p_data, offset + 4);
                if (id == "fmt " && offset + 16 <= p_data.Length)
                {
                    bytesPerSecond = System.BitConverter.ToInt32(p_data, offset + 16);
                }
                else if (id == "data" && bytesPerSecond > 0)
                {
                    return new AudioClip { name = p_name, length = (float)size / bytesPerSecond };
                }
                offset += 8 + size + (size & 1);
            }
            return null;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private float playTime;
        private bool playing;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        /// <summary>
        /// True from Play until the clip's length has passed in game time, or Stop.
        /// </summary>
        public bool isPlaying
        {
            get { return playing && clip != null && Time.time - playTime < clip.length; }
        }

        public void Play()
        {
            playing = true;
            playTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
