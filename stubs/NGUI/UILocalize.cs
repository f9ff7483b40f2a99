// Stand-in for the NGUI UILocalize: sets its UILabel to the text of its key in Localization.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;
    private bool started;

    private void OnEnable()
    {
        if (started)
        {
            OnLocalize();
        }
    }

    private void Start()
    {
        started = true;
        OnLocalize();
    }

    /// <summary>
    /// With no key, the label's text becomes the key, as NGUI does.
    /// </summary>
    private void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        if (string.IsNullOrEmpty(key) && label != null)
        {
            key = label.text;
        }
        if (!string.IsNullOrEmpty(key) && label != null)
        {
            label.text = Localization.Get(key);
        }
    }
}
