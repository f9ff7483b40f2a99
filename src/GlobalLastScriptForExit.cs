using UnityEngine;

/// <summary>
/// Present for its quit hook, which currently does nothing.
/// </summary>
public class GlobalLastScriptForExit : MonoBehaviour
{
    // OnApplicationQuit is called on the application exits and only affects behaviours
    //
    private void OnApplicationQuit()
    {
    }
}
