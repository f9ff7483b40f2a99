/*
 * Steps through five tutorial pages, numbered 0 to 4. Each page sets a localization key on the
 * description label and shows the matching page counter. The previous and next buttons fade out
 * and deactivate at the ends. Page 2 asks the game to highlight border tiles, and page 1 runs a
 * coroutine that triggers the toolbar's advice every 2 seconds. CloseDialog undoes both.
 */
using UnityEngine;
using System.Collections;

public class DialogTutorial : MonoBehaviour
{
    public GameObject mainToolBar;
    private MainToolbarController _mainToolBar = null;

    public GameObject labelDescription = null;
    public GameObject labelPageIndicator = null;
    public GameObject buttonPrevious = null;
    public GameObject buttonNext = null;

    private int currentPage = 0;
	
    public void Awake()
    {
        if (mainToolBar != null)
        {
            _mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
        }
    }

    public void OnDialogOpening()
    {
        SetCurrentPage(0);
    }

    private void SetCurrentPage(int p_index)
    {
        // check limit
        if (p_index > 4)
        {
            p_index = 4;
        }
        if (p_index < 0)
        {
            p_index = 0;
        }
        currentPage = p_index;

        // show next and previous according to page index
        buttonPrevious.SetActive(true);
        TweenAlpha tweenPrec = TweenAlpha.Begin(buttonPrevious, 0.3f, (currentPage > 0) ? 1 : 0);
        if (currentPage == 0)
        {
            // On the first page, the tween deactivates the button when its fade-out ends, by
            // calling the method named here.
            tweenPrec.eventReceiver = this.gameObject;
            tweenPrec.callWhenFinished = "DisableButtonPrevious";
        }

        buttonNext.SetActive(true);
        TweenAlpha tweenNext = TweenAlpha.Begin(buttonNext, 0.3f, (currentPage < 4) ? 1 : 0);
        if (currentPage == 4)
        {
            tweenNext.eventReceiver = this.gameObject;
            tweenNext.callWhenFinished = "DisableButtonNext";
        }

        UpdateLabels();        
    }

    private void DisableButtonPrevious()
    {
        buttonPrevious.SetActive(false);
    }

    private void DisableButtonNext()
    {
        buttonNext.SetActive(false);        
    }

    public void NextTutorialPage()
    {
        SetCurrentPage(currentPage + 1);
    }

    public void PrevTutorialPage()
    {
        SetCurrentPage(currentPage - 1);
    }

    public void UpdateLabels()
    {
        labelPageIndicator.GetComponent<UILabel>().text = (currentPage + 1).ToString() + "/5";
        UILocalize l_uiLocalize = labelDescription.GetComponent<UILocalize>();
        switch (currentPage)
        {
            case 0:
                l_uiLocalize.key = "dialog.tutorial.page1.label";
                break;
            case 1:
                l_uiLocalize.key = "dialog.tutorial.page2.label";
                break;
            case 2:
                l_uiLocalize.key = "dialog.tutorial.page3.label";
                break;
            case 3:
                l_uiLocalize.key = "dialog.tutorial.page4.label";
                break;
            case 4:
                l_uiLocalize.key = "dialog.tutorial.page5.label";
                break;
        }
        // Sending OnLocalize makes UILocalize reload the text for the key just set.
        l_uiLocalize.SendMessage("OnLocalize");
        
        // MessageMahjongGameHighlightBorderTiles special code for page 3
        if (currentPage == 2)
        {
            // Page index 2 is shown to the user as page 3. Every other page posts false, so the
            // highlight is cleared when leaving it.
            MessageDispatcher.Instance.postMessage(MessageMahjongGameHighlightBorderTiles.Create(true));
        }
        else
        {
            MessageDispatcher.Instance.postMessage(MessageMahjongGameHighlightBorderTiles.Create(false));
        }

        // advices special code for page 2
        if (currentPage == 1)
        {
            // Stopping first prevents a second advice loop when page 1 is refreshed. The coroutine
            // is started by name so it can be stopped by name.
            StopCoroutine("ShowAdvices");
            StartCoroutine("ShowAdvices");
        }
        else
        {
            StopCoroutine("ShowAdvices");
        }
    }

    /// <summary>
    /// Loops until stopped by UpdateLabels or CloseDialog, calling the advice button every 2
    /// seconds.
    /// </summary>
    IEnumerator ShowAdvices()
    {
        while(true)
        {
            _mainToolBar.OnButtonAdvice();
            yield return new WaitForSeconds(2.0f);
        }
    }

    public void CloseDialog()
    {
        // The advice loop and the tile highlight are both reset before closing, so neither
        // continues in the game.
        StopCoroutine("ShowAdvices");
        MessageDispatcher.Instance.postMessage(MessageMahjongGameHighlightBorderTiles.Create(false));
        _mainToolBar.CloseTopDialog(true);
    }
}
