using UnityEngine;

/// <summary>
/// The layout dialog (changeLayoutPanel): one button per layout of the current theme.
/// </summary>
public class DialogChangeLayout : MonoBehaviour
{
    public GameObject mainToolBar;
    private MainToolbarController _mainToolBar = null;

    void Awake()
    {
        if (mainToolBar != null)
        {
            _mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
        }
    }

    public void OnButtonLayout1()
    {
        SelectLayout(0);
    }

    public void OnButtonLayout2()
    {
        SelectLayout(1);
    }

    public void OnButtonLayout3()
    {
        SelectLayout(2);
    }

    /// <summary>
    /// Starts a game on the theme's layout p_index_0 and closes every dialog.
    /// </summary>
    private void SelectLayout(int p_index_0)
    {
        ThemeManager themeManager = ThemeManager.Instance;
        MessageDispatcher.Instance.postMessage(MessageLoadNewGameLayout.Create(p_index_0,
            themeManager.GetThemeLayoutName(p_index_0), themeManager.GetThemeLayoutDescription(p_index_0)));

        _mainToolBar.CloseAllDialogs();
    }

    public void CloseDialog()
    {
        _mainToolBar.CloseTopDialog(true);
    }
}
