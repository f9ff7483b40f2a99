// Stand-in for the NGUI NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Activates or deactivates p_go; nothing for null.
    /// </summary>
    public static void SetActive(GameObject p_go, bool p_state)
    {
        if (p_go != null)
        {
            p_go.SetActive(p_state);
        }
    }
}
