// Stand-in for UnityEngine.ParticleSystem: no particles are drawn; their count follows the
// emission (Unity's defaults: 10 a second, each living 5 seconds).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private const float RATE = 10f;
        private const float LIFETIME = 5f;
        private bool _enableEmission = true;
        private float emissionStart = Time.time;
        private float emissionEnd;

        /// <summary>
        /// Emission on: particles are born; off: those alive die out within their lifetime.
        /// </summary>
        public bool enableEmission
        {
            get { return _enableEmission; }
            set
            {
                if (value != _enableEmission)
                {
                    _enableEmission = value;
                    if (value)
                    {
                        emissionStart = Time.time;
                    }
                    else
                    {
                        emissionEnd = Time.time;
                    }
                }
            }
        }

        /// <summary>
        /// The particles born in the last lifetime while emission was on.
        /// </summary>
        public int particleCount
        {
            get
            {
                float end = _enableEmission ? Time.time : emissionEnd;
                float start = Mathf.Max(emissionStart, Time.time - LIFETIME);
                return end > start ? (int)System.Math.Ceiling((end - start) * RATE) : (_enableEmission ? 1 : 0);
            }
        }
    }
}
