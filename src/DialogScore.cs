/*
 * Holds only the close action that pops this dialog from the toolbar's dialog stack.
 */
using UnityEngine;

public class DialogScore : MonoBehaviour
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

    public void CloseDialog()
    {
        _mainToolBar.CloseTopDialog(true);
    }
}
