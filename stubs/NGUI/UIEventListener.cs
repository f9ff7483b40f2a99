// Stand-in for the NGUI UIEventListener: delegates called on the object's clicks.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    /// <summary>
    /// The listener of p_go, added when missing.
    /// </summary>
    public static UIEventListener Get(GameObject p_go)
    {
        UIEventListener listener = p_go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = p_go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    /// <summary>
    /// Sent by NGUI when the object is clicked.
    /// </summary>
    private void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
