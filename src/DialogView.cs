/*
 * Lets the user adjust the lighting offset of the current theme with a slider, and applies each
 * change live by posting a message. The value on opening is kept so that CancelInputs can restore
 * it. ValidateInputs saves PlayerPrefs instead.
 */
using UnityEngine;

public class DialogView : MonoBehaviour
{
    public GameObject mainToolBar;
    private MainToolbarController _mainToolBar = null;
    
    public GameObject sliderLighting;

    private UISlider _sliderLighting;
    /// <summary>
    /// The offset at the time the dialog was enabled, used by CancelInputs.
    /// </summary>
    private float _startLightingOffsetValue = 0.0f;

    void Awake()
    {
        if (mainToolBar != null)
        {
            _mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
        }

        if (sliderLighting != null)
        {
            _sliderLighting = sliderLighting.GetComponent<UISlider>();
        }
    }

    // Use this for initialization
    void OnEnable()
    {
        _startLightingOffsetValue = UserPreferences.GetLightingForTheme(ThemeManager.Instance.GetThemeName());
        // Offsets run from -0.5 to 0.5 and the slider runs from 0 to 1, so the slider shows the
        // offset plus 0.5.
        _sliderLighting.sliderValue = _startLightingOffsetValue + 0.5f;
    }

    public void OnSliderLightingChange()
    {
        float lSliderValue = _sliderLighting.sliderValue;
        
        // Inverse of OnEnable's mapping, clamped. For example, a slider value of 0.8 gives an
        // offset of 0.3.
        float lLightingValue = Mathf.Max(-0.5f, Mathf.Min(0.5f, lSliderValue - 0.5f));

        UserPreferences.SetLightingForTheme(lLightingValue, ThemeManager.Instance.GetThemeName());
        // Posted on every slider move so the change is visible while dragging.
        MessageDispatcher.Instance.postMessage(MessageLightingOffsetForBumpChanged.Create());
    }
    
    public void ValidateInputs()
    {
        PlayerPrefs.Save();
        _mainToolBar.CloseTopDialog(true);
    }
    
    public void CancelInputs()
    {
        // Restores the offset captured in OnEnable and posts the change, undoing any live preview.
        UserPreferences.SetLightingForTheme(_startLightingOffsetValue, ThemeManager.Instance.GetThemeName());
        MessageDispatcher.Instance.postMessage(MessageLightingOffsetForBumpChanged.Create());
        _mainToolBar.CloseTopDialog(true);
    }
}
