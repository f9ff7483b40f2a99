/*
 * Routes sound requests from the message dispatcher to Unity audio sources and keeps background
 * music and ambient effects going. Awake sets volumes from stored preferences and subscribes to
 * three message types. OnMessage plays effect clips on the source picked by the effect type,
 * switches music, and stops music when a later theme finishes loading. Update refills the music
 * source with a random theme track whenever it is silent, and on a randomised countdown posts a
 * background effect message, which comes back in through OnMessage.
 */
using UnityEngine;
using System;

/// <summary>
/// Global audio behaviour.
/// </summary>
public class GlobalAudioBehaviour: MonoBehaviour, IMessageObserver {

    /// <summary>
    /// Indexed by the integer value of MessagePlayAudioFx.TYPE, so the array order must follow that
    /// enum; null slots are skipped.
    /// </summary>
    public GameObject[] audioSourceFxArray;
    public GameObject audioSourceMusic;

    public float TIME_BETWEEN_RANDOM_FX = 200.0f;
    /// <summary>
    /// Seconds left until the next random background effect; the first effect comes after 100
    /// seconds, later ones after a randomised multiple of TIME_BETWEEN_RANDOM_FX.
    /// </summary>
    private float _timeBeforeNextRandomFX = 100.0f;
    private AudioSource _audioSourceMusic;
    /// <summary>
    /// Lets the first MessageThemeLoaded pass without stopping music; every later one stops it.
    /// </summary>
    private bool _firstThemeLoaded;

    /// <summary>
    /// Function called when a messages on register topic is received
    /// </summary>
    /// <param name="p_msg">incoming message</param>
    void IMessageObserver.OnMessage(IMessage p_msg) {
        System.Type messageType = p_msg.GetType();

        if (messageType == typeof(MessagePlayAudioFx)) {
            MessagePlayAudioFx messagePlayAudioFx = p_msg as MessagePlayAudioFx;
            // A type value past the array length throws, since the index is not range-checked.
            if (audioSourceFxArray[(int)messagePlayAudioFx.type] != null) {
                AudioSource audioSource = audioSourceFxArray[(int)messagePlayAudioFx.type].GetComponent<AudioSource>();
                audioSource.clip = messagePlayAudioFx.audioClip;
                audioSource.Play();
            }
        } else if (messageType == typeof(MessagePlayAudioMusic)) {
            if (_audioSourceMusic != null) {
                MessagePlayAudioMusic messagePlayAudioMusic = p_msg as MessagePlayAudioMusic;
                _audioSourceMusic.clip = messagePlayAudioMusic.audioClip;
                _audioSourceMusic.Play();
            }
        } else if (messageType == typeof(MessageThemeLoaded)) {
            if (_audioSourceMusic != null) {
                if (_firstThemeLoaded) {
                    // Stopping the source makes Update see it as not playing and load a random
                    // track from the theme that just loaded.
                    _audioSourceMusic.Stop();
                }
                _firstThemeLoaded = true;
            }
        }
    }

    void OnApplicationQuit() {
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public void Awake() {
        DontDestroyOnLoad(this);

        if (audioSourceFxArray != null) {
            foreach (GameObject audioSource in audioSourceFxArray) {
                if (audioSource != null) {
                    AudioSource audio = audioSource.GetComponent<AudioSource>();
                    // Stored volumes are divided by 100, so a stored 75 gives an AudioSource
                    // volume of 0.75.
                    audio.volume = UserPreferences.GetLastFxVolume() / 100.0f;
                }
            }
        }

        if (audioSourceMusic != null) {
            _audioSourceMusic = audioSourceMusic.GetComponent<AudioSource>();
            _audioSourceMusic.volume = UserPreferences.GetLastMusicVolume() / 100.0f;
        }

        MessageDispatcher.Instance.attachObserver(this, typeof(MessagePlayAudioFx));
        MessageDispatcher.Instance.attachObserver(this, typeof(MessagePlayAudioMusic));
        MessageDispatcher.Instance.attachObserver(this, typeof(MessageThemeLoaded));
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {

    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() {
        // If music source has finish playing, choose another random music
        try {
            if (_audioSourceMusic != null) {
                // A missing clip or a finished track both trigger a new random track; if no clip
                // is found, the same check runs again next frame.
                if (_audioSourceMusic.clip == null || !_audioSourceMusic.isPlaying) {
                    string resourceName = GlobalUtils.GetRandomThemeObjectIdentifier(ThemeStructure.BACKGROUND_MUSIC_PREFIX, ThemeStructure.BACKGROUND_MUSIC_COUNT);
                    if (resourceName != null) {
                        _audioSourceMusic.clip = ThemeManager.Instance.GetThemeMusic(resourceName);
                        if (_audioSourceMusic.clip != null ) {
                            _audioSourceMusic.Play();
                        }
                    }
                }
            }

            _timeBeforeNextRandomFX -= Time.deltaTime;
            if (_timeBeforeNextRandomFX < 0.0f) {
                // When the delay is over, play a random background fx
                float r = GlobalUtils.GetRandom(0, 100) / 100.0f + 0.5f;
                _timeBeforeNextRandomFX = TIME_BETWEEN_RANDOM_FX * r;
                string resourceName = GlobalUtils.GetRandomThemeObjectIdentifier(ThemeStructure.BACKGROUND_FX_PREFIX, ThemeStructure.BACKGROUND_FX_COUNT);
                if (resourceName != null) {
                    AudioClip audioClip = ThemeManager.Instance.GetThemeFx(resourceName);
                    if (audioClip != null) {
                        MessageDispatcher.Instance.postMessage(MessagePlayAudioFx.Create(audioClip, MessagePlayAudioFx.TYPE.BACKGROUND_FX));
                    }
                }
            }
        } catch (Exception e) {
            // Exceptions are logged and swallowed, so Update runs again next frame with whatever
            // state was reached.
            Debug.LogError(e.ToString() + "\n" + e.StackTrace);
        }
    }
}
