/*
 * Offers quit, change-layout and change-theme actions, each of which first closes this dialog
 * through MainToolbarController. Escape closes it once it has fully faded in.
 */
using UnityEngine;

public class DialogQuitGame : MonoBehaviour
{
    public GameObject mainToolBar;
    private MainToolbarController _mainToolBar = null;
	
    public GameObject exitButton;
	
    void Awake()
    {
        if (mainToolBar != null)
        {
            _mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
        }
    }
	
    public void OnChangeLayout()
    {
        CloseDialog();
        // The next dialog is opened only after this one has been closed, so the new dialog ends up
        // on top.
        CallFunc("OpenChangeLayoutDialog");
    }

    public void OnChangeTheme()
    {
        CloseDialog();
        CallFunc("OpenChangeThemeDialog");
    }

    public void OnQuitGame()
    {
        CloseDialog();
        Application.Quit();
    }
	
    public void FixedUpdate()
    {
        TweenAlpha lTween = this.GetComponent<TweenAlpha>();
        // Escape is ignored until this dialog's TweenAlpha reaches full opacity, so a press during
        // the fade-in does nothing.
        if (lTween != null && lTween.alpha >= 1.0f)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                CloseDialog();
            }
        }
    }

    public void CloseDialog()
    {
        _mainToolBar.CloseTopDialog(true);
    }

    private void CallFunc(string p_str)
    {
        if (_mainToolBar != null)
        {
            // DontRequireReceiver means a missing method on the toolbar is silently ignored. false
            // is passed as its argument.
            _mainToolBar.SendMessage(p_str, false, SendMessageOptions.DontRequireReceiver);
        }
    }
}
