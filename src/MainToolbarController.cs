/*
 * Drives the game toolbar and its overlay dialogs. Panels open through OpenTopDialog, which pushes
 * them onto closingStack and fades the top one in. CloseTopDialog pops and fades a panel out, then
 * re-shows whatever is now on top, so dialogs nest. Most toolbar buttons first call
 * OnMenuBarButtonPressed, which hides particles and restarts the bar's delayed return. Game
 * messages open the win dialog or queue timed texts for the bottom information line, which
 * FixedUpdate expires and redraws. Message boxes delegate to MessageBoxController and stack like
 * any other dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainToolbarController : MonoBehaviour, IMessageObserver
{
	public enum MessageBoxType
	{
		TYPE_INFO,
		TYPE_ALERT,
		TYPE_QUESTION,
		TYPE_IN_PROGRESS,
	}
	
	// GUI Objects to enable / disable
	public Camera gameCamera = null;
	public float tweenSpeed = 0.2f;
	
	public GameObject winPanel = null;
	public GameObject tutorialPanel = null;
	public GameObject messageBoxPanel = null;
	public GameObject soundPanel = null;
	public GameObject quitGamePanel = null;
	public GameObject selectPlayerPanel = null;
	public GameObject changeLayoutPanel = null;
	public GameObject changeThemePanel = null;
	public GameObject changeThemePanelCombos = null;
	public GameObject creditsPanel = null;
	public GameObject pausePanel = null;
	public GameObject scorePanel = null;
	public GameObject themeLoadingPanel = null;
	public GameObject viewPanel = null;
	public GameObject bottomInformationLine = null;
	public GameObject barOffsetNode = null;
	public GameObject faderCollider = null;
	
	public GameObject facebookObject = null;
	
	private MessageBoxController messageBox = null;
	private UIPanel _uipanel = null;
	
	/// <summary>
	/// Open dialogs, newest on top. Each entry pairs a panel with an optional second panel that is
	/// toggled and faded with it; the second panel is set only for the theme panel and its combos.
	/// </summary>
	private Stack<Pair<GameObject, GameObject>> closingStack = new Stack<Pair<GameObject, GameObject>>();
	
	private UISlider _cacheProgressSlider = null;
	private UILabel _cacheProgressLabel = null;
	
	/// <summary>
	/// One timed text for the bottom line. source lets HideBottomInformation find the entries
	/// posted by one caller, and endTime is compared with Time.time.
	/// </summary>
	private class BottomLineInfo
	{
		public GameObject source;
		public string str;
		public float startTime;
		public float endTime;
		public bool isAlreadyLocalized;
		public BottomLineInfo(GameObject p_source, string p_string, float p_startTime, float p_endTime, bool p_isAlreadyLocalized)
		{
			source = p_source;
			str = p_string;
			startTime = p_startTime;
			endTime = p_endTime;
			isAlreadyLocalized = p_isAlreadyLocalized;
		}
		
		/// <summary>
		/// Zeroing endTime expires the entry at a later update, but only once it is last in the
		/// list, because removal works from the end.
		/// </summary>
		public void Kill()
		{
			endTime = 0;
		}
	}
	/// <summary>
	/// Timed texts in posting order; only the last one is displayed.
	/// </summary>
	private List<BottomLineInfo> infos = new List<BottomLineInfo>(10);
	
	/// <summary>
	/// Seconds CreateFadeOutIn waits before returning the bar to its resting alpha and position.
	/// </summary>
	public float FADE_OUT_DURATION = 1;
	
	/// <summary>
	/// Set when the displayed entry may have changed, so that UpdateBottomInformations rewrites the
	/// label.
	/// </summary>
	private bool doUpdateBottomInfoThisFrame = false;
	
	public void Awake()
	{
		_uipanel = GetComponent<UIPanel>();
		// Slider and label are cached before initPanel deactivates themeLoadingPanel, because
		// GetComponentInChildren without includeInactive skips inactive objects.
		_cacheProgressSlider = themeLoadingPanel.GetComponentInChildren<UISlider>();
		_cacheProgressLabel = themeLoadingPanel.GetComponentInChildren<UILabel>();

		// Each listed panel starts inactive and fully transparent; a non-null panel without a
		// UIPanel component makes initPanel throw.
		initPanel(winPanel);
		initPanel(tutorialPanel);
		initPanel(messageBoxPanel);
		initPanel(soundPanel);
		initPanel(quitGamePanel);
		initPanel(selectPlayerPanel);
		initPanel(changeLayoutPanel);
		initPanel(changeThemePanel, changeThemePanelCombos);
		initPanel(creditsPanel);
		initPanel(scorePanel);
		initPanel(viewPanel);
		
		initPanel(bottomInformationLine);
		
		initPanel(themeLoadingPanel);
		initPanel(pausePanel);
		
		messageBox = messageBoxPanel.GetComponent<MessageBoxController>();
		
		// Registers for the four game messages that OnMessage handles.
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageMahjongGameIsBeingShuffled));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageMahjongGameIsWon));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageMahjongGameIsLost));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageSendingOfflineScoreToServer));
	}
	
	void IMessageObserver.OnMessage(IMessage p_msg)
	{
		Type type = p_msg.GetType();
		
		if (type == typeof(MessageMahjongGameIsBeingShuffled))
		{
			// The shuffle text is a localization key, shown for five seconds with no source.
			ShowBottomInformation(null, "game.shuffle.text", 5);
		}
		else if (type == typeof(MessageMahjongGameIsWon))
		{
			// Both outcomes reuse winPanel: it is pushed and faded in before DialogWin is told
			// which result to show.
			OpenTopDialog(winPanel);
			winPanel.GetComponent<DialogWin>().OnGameIsWon();
		}
		else if (type == typeof(MessageMahjongGameIsLost))
		{
			OpenTopDialog(winPanel);
			winPanel.GetComponent<DialogWin>().OnGameIsLost();
		}
		else if (type == typeof(MessageSendingOfflineScoreToServer))
		{
			MessageSendingOfflineScoreToServer l_msg = (MessageSendingOfflineScoreToServer)p_msg;
			// The localized template gets {0} replaced by the current count and {1} by the total,
			// e.g. 2 and 5. The result is marked as already localized, so it is written to the
			// label directly for three seconds.
			string str = Localization.Get("bottomLine.sendingOffLineStatistics").Replace("{0}", l_msg.current.ToString()).Replace("{1}", l_msg.total.ToString());
			ShowBottomInformation(this.gameObject, str, 3, true);
		}
	}
	
	public void FixedUpdate()
	{
		UpdateBottomInformations();

		// Esc quit game
		if (GetClosingStackSize() == 0 && UnityEngine.Input.GetKey(KeyCode.Escape))
		{
			// Escape acts only when no dialog is open. The alpha check stops a held key from
			// reopening the quit panel while its fade-out is still running after it was popped.
			TweenAlpha panelTweenAlpha = quitGamePanel.GetComponent<TweenAlpha>();
			if (panelTweenAlpha == null || panelTweenAlpha.value <= 0.0f)
			{
				OpenQuitGameDialog();
			}
		}
	}
	
	public void OnStartFadeOut()
	{
		// Makes the bar fully opaque and slides barOffsetNode down 64 units; the restarted
		// CreateFadeOutIn later returns it to 0.8 alpha and the origin.
		TweenAlpha.Begin(_uipanel.gameObject, 0.3f, 1.0f);
		TweenPosition.Begin(barOffsetNode, 0.3f, new Vector3(0, -64, 0));
		
		OnMenuBarButtonPressed();
	}
	
	public void OnMouseOverToolbar()
	{
		OnStartFadeOut();
	}
	
	private System.Collections.IEnumerator CreateFadeOutIn()
	{
		// The fader collider stays off while the bar is out and comes back on once the bar has
		// returned.
		faderCollider.SetActive(false);
		float timeToFade = FADE_OUT_DURATION;
		yield return new UnityEngine.WaitForSeconds(timeToFade);
		TweenAlpha.Begin(_uipanel.gameObject, 0.3f, 0.8f);
		TweenPosition.Begin(barOffsetNode, 0.3f, new Vector3(0,0,0));
		faderCollider.SetActive(true);
	}
	
	private void OnMenuBarButtonPressed()
	{
		// Each toolbar action that calls this first asks for particles to be hidden.
		MessageDispatcher.Instance.postMessage(MessageMahjongGameShowParticles.Create(false));
		
		// Stopping by name works because the coroutine is also started by name. Restarting resets
		// the wait, so repeated presses keep the bar out.
		StopCoroutine("CreateFadeOutIn");
		StartCoroutine("CreateFadeOutIn");
	}
	
	public void OnButtonStartNewGame()
	{
		OnMenuBarButtonPressed();
		
		// DoStartNewGame receives the player's answer from the message box.
		ShowMessageBox(MainToolbarController.MessageBoxType.TYPE_QUESTION, "maintoolbar.question.doyouwanttorestart", DoStartNewGame);
	}
	
	private void DoStartNewGame(bool p_result)
	{
		if (p_result)
		{
			MessageDispatcher.Instance.postMessage(MessageMahjongGameShowParticles.Create(false));
			StartCoroutine(delayedStartNewGame(true));
		}
	}
	
	private System.Collections.IEnumerator delayedStartNewGame(bool p_isNewSeed)
	{
		MahjongManager GM = MahjongManager.Instance;
		// With fewer than four tiles left, waits half a second before posting the new game.
		if (GM.mahjongGrid != null && GM.mahjongGrid.commandGetCountOfRestingTiles() < 4)
			yield return new UnityEngine.WaitForSeconds(0.5f);

		// A new game, or a missing grid, draws a fresh random seed. Replay reuses the grid's seed,
		// so a game on seed 1234 is posted again with 1234.
		int l_seed = (p_isNewSeed || GM.mahjongGrid == null) ? (new System.Random().Next()) : GM.mahjongGrid.getSeed();
		MessageDispatcher.Instance.postMessage(MessageCreateNewGameFromCurrentLayout.Create(l_seed));
	}
	
	public void OnButtonUndo()
	{
		OnMenuBarButtonPressed();
		MessageDispatcher.Instance.postMessage(MessageMahjongAskForUndo.Create());
	}

	public void OnButtonPause()
	{
		OnMenuBarButtonPressed();
		// The game is paused before the pause dialog opens; OnDisablePause unpauses and closes the
		// top dialog.
		MessageDispatcher.Instance.postMessage(MessageMahjongGamePause.Create(true));
		OpenTopDialog(pausePanel);
	}
	
	public void OnDisablePause()
	{
		MessageDispatcher.Instance.postMessage(MessageMahjongGamePause.Create(false));
		CloseTopDialog();
	}
	
	public void OnButton2D3D()
	{
		OnMenuBarButtonPressed();
		
		OpenTopDialog(viewPanel);
	}
	
	public void OnButtonAdvice()
	{
		OnMenuBarButtonPressed();
		
		MahjongManager GM = MahjongManager.Instance;
		
		// commandAddNewAdvices returns how many advices were added; only a positive count leads to
		// reading the last advice tile IDs and posting them.
		if (GM.mahjongGrid != null && GM.mahjongGrid.commandAddNewAdvices(true) > 0)
		{
			int tileID1 = GM.mahjongGrid.resultLastAdviceTile1;
			int tileID2 = GM.mahjongGrid.resultLastAdviceTile2;
			
			MessageDispatcher.Instance.postMessage(MessageShowSpecifiedGameAdvice.Create(tileID1, tileID2));
		}
	}
	
	public void OnButtonReplay()
	{
		OnMenuBarButtonPressed();
		
		ShowMessageBox(MainToolbarController.MessageBoxType.TYPE_QUESTION, "maintoolbar.question.doyouwanttoreplay", DoReplay);
	}
	
	private void DoReplay(bool p_result)
	{
		if (p_result)
		{
			MessageDispatcher.Instance.postMessage(MessageMahjongGameShowParticles.Create(false));
			StartCoroutine(delayedStartNewGame(false));
		}
	}
	
	public void OpenSoundDialog()
	{
		OnMenuBarButtonPressed();
		
		OpenTopDialog (soundPanel);
	}
	
	public void OnButtonShowStats()
	{
		OnMenuBarButtonPressed();
		
		OpenTopDialog (scorePanel);
	}
	
	public void OpenTutorialDialog()
	{
		OnMenuBarButtonPressed();
		
		OpenTopDialog(tutorialPanel);
		// DontRequireReceiver lets the tutorial panel lack an OnDialogOpening handler without
		// raising an error.
		tutorialPanel.SendMessage("OnDialogOpening", this,SendMessageOptions.DontRequireReceiver);
	}
	
	public void OpenQuitGameDialog()
	{
		OnMenuBarButtonPressed();
		
		OpenTopDialog (quitGamePanel);
	}
	
	public void ShowWebsite()
	{
		Application.OpenURL(GlobalUtils.WEBSITE_ADDRESS_FOR_INFORMATIONS);
	}
	
	public void ShowFacebook()
	{
		Application.OpenURL ("https://www.facebook.com/examplemahjong");
	}
	
	public void ShowTwitter()
	{
		Application.OpenURL ("https://twitter.com/intent/tweet?hashtags=examplemahjong&original_referer=http%3A%2F%2Fgame-studio.example%2Ffr%2Fjeu-de-mahjong%2Fparticiper.html&text=http%3A%2F%2Fwww.game-studio.example");
	}

	
	/// <summary>
	/// Unlike the toolbar buttons, these openers skip OnMenuBarButtonPressed, so the bar's timer is
	/// left untouched.
	/// </summary>
	public void OpenChangeLayoutDialog()
	{
		OpenTopDialog(changeLayoutPanel);
	}
	
	public void OpenChangeThemeDialog()
	{
		OpenTopDialog(changeThemePanel);
	}
	
	public void ShowCreditsDialog()
	{
		OpenTopDialog(creditsPanel);
	}
	
	public void OpenChangePlayerDialog()
	{
		OpenTopDialog(selectPlayerPanel);
	}
	
	/// <summary>
	/// Each layout-family entry point opens the same layout dialog.
	/// </summary>
	public void OpenChangeLayoutAsianDialog()
	{
		OpenChangeLayoutDialog();
	}
	
	public void OpenChangeLayoutHalloweenDialog()
	{
		OpenChangeLayoutDialog();
	}
	
	public void OpenChangeLayoutEasterDialog()
	{
		OpenChangeLayoutDialog();
	}
	
	public void OpenChangeLayoutNeutralDialog()
	{
		OpenChangeLayoutDialog();
	}
	
	public void OpenChangeLayoutWonderlandDialog()
	{
		OpenChangeLayoutDialog();
	}

	public void OpenChangeLayoutChristmasDialog()
	{
		OpenChangeLayoutDialog();
	}
	
	/// <summary>
	/// Hides up to two panels by deactivating them and zeroing their UIPanel alpha; a null argument
	/// is skipped.
	/// </summary>
	private void initPanel(GameObject p_go, GameObject p_goBis = null)
	{
		if (p_go != null)
		{
			p_go.SetActive(false);
			p_go.GetComponent<UIPanel>().alpha = 0;
		}
		
		if (p_goBis != null)
		{
			p_goBis.SetActive(false);
			p_goBis.GetComponent<UIPanel>().alpha = 0;
		}
	}
	
	/// <summary>
	/// Tween-finished receiver set by PanelTweenAlpha: it casts its argument to a MonoBehaviour and
	/// deactivates that component's GameObject, so faded-out panels stop rendering.
	/// </summary>
	private void DisableTweenedPanel(UnityEngine.Object p_go)
	{
		if (p_go != null)
		{
			(p_go as UnityEngine.MonoBehaviour).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Starts an alpha tween of tweenSpeed seconds on each non-null panel of the pair. Targets at
	/// or below 0.01 also register DisableTweenedPanel, so the panel is deactivated once the fade
	/// ends.
	/// </summary>
	private void PanelTweenAlpha(Pair<GameObject, GameObject> p_gos, float p_toAlpha)
	{
		if (p_gos.First != null)
		{
			UITweener tweener = TweenAlpha.Begin(p_gos.First, tweenSpeed, p_toAlpha);
			if (p_toAlpha <= 0.01f)
			{
				tweener.eventReceiver = this.gameObject;
				tweener.callWhenFinished = "DisableTweenedPanel";
			}
		}
		
		if (p_gos.Second != null)
		{
			UITweener tweener = TweenAlpha.Begin(p_gos.Second, tweenSpeed, p_toAlpha);
			if (p_toAlpha <= 0.01f)
			{
				tweener.eventReceiver = this.gameObject;
				tweener.callWhenFinished = "DisableTweenedPanel";
			}
		}
	}
	
	/// <summary>
	/// Fades the top dialog out. Popping then re-shows the dialog beneath it. With
	/// p_isRemoveFromStack false, the dialog is only faded and stays on the stack, so a later
	/// OpenTopDialog() brings it back.
	/// </summary>
	public void CloseTopDialog(bool p_isRemoveFromStack = true)
	{
		if (closingStack.Count > 0)
		{
			Pair<GameObject, GameObject> state = p_isRemoveFromStack ? closingStack.Pop() : closingStack.Peek();
			
			PanelTweenAlpha(state, 0.0f);

			if (p_isRemoveFromStack)
				OpenTopDialog();
		}
	}
	
	public void CloseAllDialogs()
	{
		// Each pass pops one dialog and fades the next one in before the following pass fades it
		// out. For example, with pause under a message box, the box fades out, pause fades in,
		// then pause fades out.
		while (closingStack.Count > 0)
			CloseTopDialog();
	}
	
	/// <summary>
	/// With a panel, pushes it; with no argument, only re-shows the current top. In both cases the
	/// top is activated before its fade-in, since an inactive panel does not render.
	/// </summary>
	private void OpenTopDialog(GameObject p_go = null)
	{
		if (p_go != null)
		{
			Pair<GameObject, GameObject> state = null;
			
			// Dirty hack for change basic panel because many states are changed.
			if (p_go == changeThemePanel)
			{
				// The theme panel is always paired with its combos panel, so both open and close
				// together.
				state = new Pair<GameObject, GameObject>(p_go, changeThemePanelCombos);
			}
			else
			{
				state = new Pair<GameObject, GameObject>(p_go, null);
			}
			closingStack.Push(state);
		}
		
		if (closingStack.Count > 0)
		{
			Pair<GameObject, GameObject> state = closingStack.Peek();
			if (state.First != null)
			{
				state.First.SetActive(true);
			}
			if (state.Second != null)
			{
				state.Second.SetActive(true);
			}
			PanelTweenAlpha(state, 1.0f);
		}
	}
	public int GetClosingStackSize()
	{
		return closingStack.Count;
	}
	
	public void ShowThemeLoadingPanel()
	{
		// Activated directly rather than pushed onto closingStack, so it is outside dialog closing
		// and the Escape check.
		themeLoadingPanel.SetActive(true);
		
		// Reset to zero so that a percentage from an earlier load is not shown.
		SetThemeLoadingProgressionPercentage(0, 0);
		
		PanelTweenAlpha(new Pair<GameObject, GameObject>(themeLoadingPanel, null), 1.0f);
	}
	public void HideThemeLoadingPanel()
	{
		// A fade to zero also deactivates the panel through DisableTweenedPanel.
		PanelTweenAlpha(new Pair<GameObject, GameObject>(themeLoadingPanel, null), 0.0f);
	}
	public void SetThemeLoadingProgressionPercentage(float p_ratio, int p_bytesDownloaded)
	{
		_cacheProgressSlider.value = p_ratio;
		// A positive ratio shows the truncated percent, e.g. 0.456 gives 45 in the loadingpercent
		// text. A zero ratio shows the in-progress title, with the byte count appended after a
		// space only when it is positive.
		_cacheProgressLabel.text = p_ratio > 0.0f ? Localization.Get("loadingpercent").Replace("{0}", ((int)(p_ratio * 100)).ToString()) : Localization.Get("dialog.title.inprogress") + (p_bytesDownloaded > 0 ? " " + p_bytesDownloaded : string.Empty);
	}
	public void SetThemeLoadingProgressionPercentageForFile(float p_ratio, int p_bytesDownloaded)
	{
		SetThemeLoadingProgressionPercentage(p_ratio, p_bytesDownloaded);
	}
	
	public void ShowMessageBox(MessageBoxType p_type, string p_text, System.Action<bool> p_callback)
	{
		// The message box layout is the only thing that differs per type; each case pushes
		// messageBoxPanel. With no controller, nothing opens and p_callback is never called.
		if (messageBox != null)
		{
			switch(p_type)
			{
			case MessageBoxType.TYPE_INFO:
				messageBox.ShowInfoDialog(p_text, p_callback);
				OpenTopDialog(messageBoxPanel);
				break;
			case MessageBoxType.TYPE_ALERT:
				messageBox.ShowAlertDialog(p_text, p_callback);
				OpenTopDialog(messageBoxPanel);
				break;
			case MessageBoxType.TYPE_QUESTION:
				messageBox.ShowQuestionDialog(p_text, p_callback);
				OpenTopDialog(messageBoxPanel);
				break;
			case MessageBoxType.TYPE_IN_PROGRESS:
				messageBox.ShowInProgressDialog(p_text, p_callback);
				OpenTopDialog(messageBoxPanel);
				break;
			}
		}
	}
	
	public void HideMessageBox()
	{
		// Closes only when the message box is the top dialog, so a different dialog on top is left
		// open.
		if (messageBox != null && closingStack.Count > 0 && closingStack.Peek().First == messageBoxPanel)
			CloseTopDialog();
	}
	
	public void ShowBottomInformation(GameObject p_parent, string p_str, float p_maxTime, bool p_isAlreadyLocalized = false)
	{
		float now = Time.time;
		// The entry expires at Time.time plus p_maxTime; as the newest entry, it is the one shown
		// at the next update.
		infos.Add(new BottomLineInfo(p_parent, p_str, now, now + p_maxTime, p_isAlreadyLocalized));
		
		doUpdateBottomInfoThisFrame = true;
	}
	
	public void HideBottomInformation(GameObject p_parent)
	{
		// Marks every entry whose source is p_parent, so a null argument matches all sourceless
		// entries. The entries are removed later by UpdateBottomInformations.
		int i = 0;
		int size = infos.Count;
		while (i < size)
		{
			if (infos[i].source == p_parent)
			{
				infos[i].Kill();
			}
			
			i++;
		}
	}
	
	public void UpdateBottomInformations()
	{
		float now = Time.time;
		
		// Removes expired entries from the end only; an unexpired last entry stops the loop even
		// when older entries have expired.
		while (infos.Count > 0)
		{
			int i = infos.Count - 1;
			if (infos[i].endTime < now)
			{
				infos.RemoveAt(i);
				doUpdateBottomInfoThisFrame = true;
			}
			else
				break;
			
			if (infos.Count == 0)
			{
				// The line fades out and is deactivated once the last entry is gone.
				PanelTweenAlpha(new Pair<GameObject, GameObject>(bottomInformationLine, null), 0.0f);
			}
		}
		
		if (infos.Count > 0 && doUpdateBottomInfoThisFrame == true)
		{
			// The newest remaining entry is the one displayed.
			int i = infos.Count - 1;
			
			// Shown first: the label and its UILocalize are only found on an active line.
			bottomInformationLine.SetActive(true);
			
			// Hack that allow to localize
			UILocalize localize = bottomInformationLine.GetComponentInChildren<UILocalize>();
			// Already-localized text clears the UILocalize key so it cannot overwrite the label. A
			// key is instead handed to UILocalize, and OnLocalize is sent so the component
			// resolves it.
			if (infos[i].isAlreadyLocalized)
			{
				if (localize != null)
				{
					localize.key = null;
				}
				bottomInformationLine.GetComponentInChildren<UILabel>().text = infos[i].str;
			}
			else
			{
				if (localize != null)
				{
					localize.key = infos[i].str;
					localize.SendMessage ("OnLocalize");
				}
			}
			
			// End hack
			
			PanelTweenAlpha(new Pair<GameObject, GameObject>(bottomInformationLine, null), 1.0f);
		}
	}
}
