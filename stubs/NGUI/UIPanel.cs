// Stand-in for the NGUI UIPanel: the alpha of everything it holds.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    private float _alpha = 1f;

    /// <summary>
    /// Clamped to 0..1.
    /// </summary>
    public float alpha
    {
        get { return _alpha; }
        set { _alpha = Mathf.Clamp01(value); }
    }
}
