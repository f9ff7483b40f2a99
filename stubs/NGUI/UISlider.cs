// Stand-in for the NGUI UISlider (NGUI 2): a value 0..1; a change, and Start, send functionName
// with the value to eventReceiver.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    private float rawValue = 1f;

    /// <summary>
    /// Sends the value once even if unchanged, as NGUI 2 does, so the receiver shows it.
    /// </summary>
    void Start()
    {
        Send();
    }

    /// <summary>
    /// Clamped to 0..1 (below 0.001 is 0); a change is sent to eventReceiver.
    /// </summary>
    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (val < 0.001f)
            {
                val = 0f;
            }
            if (val != rawValue)
            {
                rawValue = val;
                Send();
            }
        }
    }

    private void Send()
    {
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
        {
            eventReceiver.SendMessage(functionName, rawValue, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The NGUI 3 name of sliderValue.
    /// </summary>
    public float value
    {
        get { return sliderValue; }
        set { sliderValue = value; }
    }
}
