using UnityEngine;

/// <summary>
/// Board components that build their own render objects for a game and texture them from the theme.
/// </summary>
public interface IRendering
{
    void OnInitializeObjects();
    void OnAssignThemeToObjects();
    void OnDestroyObjects();
}
