/*
 * Links two NGUI sliders to the effects and music volumes. It stores each volume as an integer
 * percentage in UserPreferences and applies it at once to the audio sources. Start loads the saved
 * percentages into the sliders, and CloseDialog writes PlayerPrefs to disk.
 */
using UnityEngine;
using System;

public class DialogSound : MonoBehaviour
{
    public GameObject mainToolBar;
    private MainToolbarController _mainToolBar = null;
    
    /// <summary>
    /// Every entry that is not null must carry an AudioSource, because OnSliderFxChange sets its
    /// volume directly.
    /// </summary>
    public GameObject[] fxAudioSourceArray;
    public GameObject musicAudioSource;

    public GameObject sliderFx;
    public GameObject sliderMusic;
    public UILabel fxLabel;
    public UILabel musicLabel;

    private UISlider _sliderFx = null;
    private UISlider _sliderMusic = null;
    private AudioSource _musicAudioSource;

    void Awake()
    {
        if (musicAudioSource != null)
        {
            _musicAudioSource = musicAudioSource.GetComponent<AudioSource>();
        }

        if (mainToolBar != null)
        {
            _mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
        }

        if (sliderFx != null)
        {
            _sliderFx = sliderFx.GetComponent<UISlider>();
        }

        if (sliderMusic != null)
        {
            _sliderMusic = sliderMusic.GetComponent<UISlider>();
        }
    }

    void Start()
    {
        // Stored volumes are percentages from 0 to 100, and the sliders run from 0 to 1.
        _sliderFx.sliderValue = UserPreferences.GetLastFxVolume() / 100.0f;
        _sliderMusic.sliderValue = UserPreferences.GetLastMusicVolume() / 100.0f;
    }
    
    public void OnSliderFxChange()
    {
        float lValue = _sliderFx.sliderValue;
        // The cast truncates. For example, a slider value of 0.456 gives 45, which becomes a
        // volume of 0.45 and the label "45%".
        int lValueInt = (int) (lValue * 100.0f);
        
        // Clamped to 0 to 100 so that an out-of-range slider value cannot store an invalid
        // percentage.
        lValueInt = Math.Max(0, Math.Min(100, lValueInt));
        UserPreferences.SetLastFxVolume(lValueInt);
        
        if (fxLabel != null)
        {
            fxLabel.text = lValueInt.ToString() + '%';
        }
        
        foreach (var fxAudioSource in fxAudioSourceArray)
        {
            if (fxAudioSource != null)
            {
                AudioSource l_as = fxAudioSource.GetComponent<AudioSource>();
                l_as.volume = lValueInt / 100.0f;                
            }
        }
    }
    
    public void OnSliderMusicChange()
    {
        float lValue = _sliderMusic.sliderValue;
        int lValueInt = (int) (lValue * 100.0f);

        lValueInt = Math.Max(0, Math.Min(100, lValueInt));
        UserPreferences.SetLastMusicVolume(lValueInt);
        
        if (musicLabel != null)
        {
            musicLabel.text = lValueInt.ToString() + '%';
        }
        
        if (_musicAudioSource != null)
        {
            _musicAudioSource.volume = lValueInt / 100.0f;
        }
    }

    public void CloseDialog()
    {
        // Flushes the volume preferences set while the dialog was open.
        PlayerPrefs.Save();
        _mainToolBar.CloseTopDialog(true);
    }
}
