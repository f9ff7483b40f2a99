/*
 * Drives the end-of-game dialog: it shows a won or lost recap, fills six score and time labels,
 * and records a won game locally and on the web stats server. OnGameIsWon and OnGameIsLost first
 * call OnGameWonLost, which resets the labels to a waiting text and snapshots the current layout,
 * theme, player and difficulty into the working fields. Every later asynchronous step reads those
 * working fields. For a win, the entry is cached, written to disk and posted; the post result
 * chains into a best-and-rank request, or the entry is appended to a file for later sending. The
 * UpdateStaticPlayerData coroutine fills the player's local best score and time, and
 * LayoutDataManager owns all writes to the labels.
 */
using System;
using UnityEngine;
using System.Collections;

public class DialogWin : MonoBehaviour
{
    public float timeForScoreAndTimeAnimation = 0.2f;

    public UnityAdsPlugin unityAds;

    public GameObject mainToolBar;
    public GameObject dummyPositionForScoreAndTime;
    public GameObject goScoreAndTime;
    public GameObject facebookButton;
    public GameObject facebookObject;
    public GameObject hearts;
    public GameObject buttonRateApplication;
    public GameObject nodeRootOfControlButtons;
    public UISprite layout;
    public UILabel rankScore;
    public UILabel playerScore;
    public UILabel worldwideScore;
    public UILabel rankTime;
    public UILabel playerTime;
    public UILabel worldwideTime;
    public UILabel recapText;
    public GameObject playerStatisticsEvaluator;

    private PlayerStatisticsEvaluator _statisticsEvaluator;
    private MainToolbarController _mainToolBar;

    /// <summary>
    /// The working values are copied from UserPreferences in OnGameWonLost, so the server callbacks
    /// and the coroutine use the finished game's settings even if preferences change meanwhile.
    /// </summary>
    private string workingLayoutName;
    private string workingTheme;
    private string workingPlayerId;
    private int workingLayoutIndex = -1;
    private StatisticEntry.Difficulty workingDifficulty = StatisticEntry.Difficulty.DIFFICULTY_NORMAL;
    /// <summary>
    /// Kept after posting because the failure path in OnPlayerStatisticsPostedToWebsite reads its
    /// entry to save it for later sending.
    /// </summary>
    private WebServerStatsADD_A_GAME_STATISTICS webServerStatsAddEntry;
    /// <summary>
    /// Its readTask holds the player score, best and rank values that
    /// OnBestPerformancesForLayoutReady copies into the labels.
    /// </summary>
    private WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT webServerStatsBestPerformances;
    private string rateApplicationURL;

    private LayoutDataManager layoutDataManager;

    /// <summary>
    /// Sharing values: OnGameIsWon sets them from the local result with rank 9999, and they are
    /// replaced only when the server answers with OK_FROM_SERVER.
    /// </summary>
    private int _facebookScore = 0;
    private int _facebookScoreRank = 0;
    private int _facebookTime = 0;
    private int _facebookTimeRank = 0;

    // ------------------------------------------------------------------------
    public void Awake()
    {
        _statisticsEvaluator = this.playerStatisticsEvaluator.GetComponent<PlayerStatisticsEvaluator>();
        _mainToolBar = this.mainToolBar.GetComponent<MainToolbarController>();

        // The manager copies the six label references from the inspector fields at construction,
        // so it must be built after they are assigned, as they are by the time Awake runs.
        this.layoutDataManager = new LayoutDataManager(this);
        if (this.layoutDataManager != null)
            this.layoutDataManager.ResetFields();
    }

    // ------------------------------------------------------------------------
    void Start()
    {
        // The heart face of the dialog
        //
        Texture texture = (Texture)Resources.Load("common/textures/heart", typeof(Texture));
        // Loaded by path from a Resources folder, so the texture must exist under that path in the
        // build.
        this.hearts.GetComponent<UITexture>().mainTexture = texture;

        // URL for rate application
        if (Application.platform == RuntimePlatform.OSXPlayer)
            this.rateApplicationURL = GlobalUtils.MAC_APP_STORE_URL;
        else if (Application.platform == RuntimePlatform.Android)
            this.rateApplicationURL = GlobalUtils.GOOGLE_PLAY_URL;
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
            this.rateApplicationURL = GlobalUtils.WINDOWS_STORE_URL;
    }

    // ------------------------------------------------------------------------
    public void OnGameIsLost()
    {
        this.OnGameWonLost(false, MahjongManager.Instance.GetCurrentScore());

        // Must come after OnGameWonLost, whose ResetFields would otherwise put the waiting text
        // back. A lost game is never posted, so the rank and worldwide labels go straight to the
        // no-data text.
        layoutDataManager.SetWebValuesToUnpossibleToRead();

        string defMessage = Localization.Get("dialog.win.titleLost");
        // Uses workingLayoutIndex, which OnGameWonLost has just refreshed.
        this.recapText.text = defMessage.Replace("{0}", ThemeManager.Instance.GetThemeLayoutName(this.workingLayoutIndex));

        // Stopping the coroutine by name before restarting it keeps at most one instance running
        // when the dialog is reused.
        base.StopCoroutine("UpdateStaticPlayerData");
        base.StartCoroutine("UpdateStaticPlayerData");
    }

    // ------------------------------------------------------------------------
    public void OnGameIsWon()
    {
        int gamePlayerScore = MahjongManager.Instance.GetCurrentScore();
        int lastGamePlayerScoreTimeInSeconds = (int)MahjongManager.Instance.GetCurrentTime();
        // The integer division gives a multiplier of 3, 2, 1 or 0. For example, 200 s gives
        // 3*800/1000 = 2, so a score of 500 earns a bonus of 1000. A time of 0 gives 3, 1 to 333 s
        // give 2, 334 to 666 s give 1, and anything from 667 s gets no bonus.
        int timeBonus = gamePlayerScore * (lastGamePlayerScoreTimeInSeconds < 1000 ? (3 * (1000 - lastGamePlayerScoreTimeInSeconds)) / 1000 : 0);
		int totalScore = gamePlayerScore + timeBonus;

        _facebookScore = gamePlayerScore;
        // 9999 stays as the rank unless the server later reports real ranks.
        _facebookScoreRank = 9999;
        _facebookTime = lastGamePlayerScoreTimeInSeconds;
        _facebookTimeRank = 9999;

        // Called before the recap text is built, because the text needs the refreshed
        // workingLayoutIndex.
        this.OnGameWonLost(true, totalScore);

        this.buttonRateApplication.gameObject.SetActive(true);

        string defMessage = Localization.Get("dialog.win.titleWin");
        this.recapText.text = defMessage
            .Replace("{0}", ThemeManager.Instance.GetThemeLayoutName(this.workingLayoutIndex))
			.Replace("{1}", GlobalUtils.ConvertScore(gamePlayerScore))
			.Replace("{2}", GlobalUtils.ConvertScore(timeBonus))
			.Replace("{3}", GlobalUtils.ConvertScore(totalScore));

        // The message is hidden by OnBestPerformancesForLayoutReady, or replaced with an offline
        // notice if posting fails.
        this._mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.gettingScoreInformationsFromServer", 6, false);

        // To omit negatif things - NO STAT FOR HACKERS !!!
        //
        if (UserPreferences.IsHackMode() == false)
        {
            StatisticsManager stats = StatisticsManager.Instance;
            StatisticEntry entry = new StatisticEntry();
            entry.SetMode(StatisticEntry.Mode.MODE_SINGLE_PLAYER);
            entry.SetDifficulty(this.workingDifficulty);
            entry.SetThemeName(this.workingTheme);
            entry.SetLayoutName(this.workingLayoutName);
            // The CRC and random seed let the stored entry identify the exact layout description
            // and deal that were played.
            entry.SetLayoutDescriptionCRC(UserPreferences.GetLastLayoutPlayedCRC());
            entry.SetDate(GlobalUtils.GetTodayAsYYYYMMDD());
            entry.SetState(StatisticEntry.State.STATE_WON);
            entry.SetTime((int)MahjongManager.Instance.GetCurrentTime());
            entry.SetScore(totalScore);
            entry.SetRandom(MahjongManager.Instance.mahjongGrid.getSeed());

            // This updates the entry into the cache
            // Player statistics file will be written on disk by the callback
            //
            stats.AddPlayerStatisticEntry(this.workingPlayerId, entry);
            stats.WritePlayerStatistics(this.workingPlayerId, OnPlayerStatisticsWrittenOnDisk);

            // Because we added one entry, we remove caches in statistics evaluator
            //
            this._statisticsEvaluator.ClearCaches();

            // And get getting data      
            //
            this.webServerStatsAddEntry = new WebServerStatsADD_A_GAME_STATISTICS(entry, this.workingPlayerId,
                                                                                  OnPlayerStatisticsPostedToWebsite);
            // The result arrives asynchronously in OnPlayerStatisticsPostedToWebsite.
            this.webServerStatsAddEntry.DoUpdate();
        }

        // For current layout, we need now his static player data
        //
        base.StopCoroutine("UpdateStaticPlayerData");
        base.StartCoroutine("UpdateStaticPlayerData");
    }

    // ------------------------------------------------------------------------
    private void OnPlayerStatisticsWrittenOnDisk(bool p_isOk)
    {
        // Only logs; a failed disk write does not change the dialog.
        if (p_isOk == true)
            Debug.Log("Player statistics written on disk");
        else
            Debug.LogError("Failed to write player statistics on disk");
    }

    // ------------------------------------------------------------------------
    private void OnGameWonLost(bool p_isWin, int p_score)
    {
        // The buttons for playing again
        //
        this.nodeRootOfControlButtons.SetActive(true);
        // The sharing button is hidden here and shown again only after a server answer with
        // OK_FROM_SERVER.
        this.buttonRateApplication.gameObject.SetActive(true);
        this.facebookButton.gameObject.SetActive(false);

        this.workingLayoutIndex = UserPreferences.GetLastLayoutPlayedIndex();
        this.workingLayoutName = UserPreferences.GetLastLayoutPlayedName();
        this.workingTheme = UserPreferences.GetCurrentTheme();
        this.workingPlayerId = UserPreferences.GetCurrentPlayerID();
        this.workingDifficulty = UserPreferences.GetCurrentDifficulty();

        // The labels return to the waiting text so values from a previous game never show.
        this.layoutDataManager.ResetFields();

        // The image of the layout
        //
        this.layout.spriteName = GlobalUtils.GetLayoutAtlasIdentifier(this.workingLayoutIndex);
    }

    // ------------------------------------------------------------------------
    private void OnPlayerStatisticsPostedToWebsite(WebServerStatsUsingPlayer.State p_state)
    {
        // Only a server confirmation triggers the best-and-rank request; any other state is
        // treated as offline.
        if (p_state == WebServerStatsUsingPlayer.State.OK_FROM_SERVER)
        {
            // We must reask web server the best score and the best time
            //
            this.webServerStatsBestPerformances = new WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT(
                                                                this.workingDifficulty,
                                                                this.workingTheme,
                                                                this.workingLayoutName,
                                                                this.workingPlayerId,
                                                                OnBestPerformancesForLayoutReady);
            // Its answer is handled by OnBestPerformancesForLayoutReady.
            this.webServerStatsBestPerformances.DoUpdate();

            // The server is back: the games kept while offline are sent too.
            if (WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData)
                new WebServerStatsUPLOAD_UNPOSTED_STATISTICS().DoUpdate();
        }
        else
        {
            // Fail!
            // 
            // We keep statistic data to send it latter on
            //
            this._mainToolBar.HideBottomInformation(this.gameObject);
            // Hide comes first so the offline notice replaces the getting-score message still on
            // screen.
            this._mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.noConnectionForStatsThatWillBeSentLatterOn", 6, false);

            Debug.Log("Statistic data being saved for further sending");

            // Each saved line is the player id, the separator, then the entry's string form, one
            // game per line, appended to the pending-statistics file.
            string[] lines = new string[] { this.workingPlayerId + GlobalUtils.INNER_STRING_SEPARATOR +
                                            this.webServerStatsAddEntry.entry.ToString() + "\n"
                                          };

            MessageDispatcher.Instance.postMessage(
                        MessageAsyncAction.Create(
                        new AsyncTaskAppendLinesToFile(
                                    lines,
                                    GlobalUtils.GetStatisticsToSendLatterOnPath(),
                                    null)));

            // No server values can follow, so rank and worldwide show the no-data text. The player
            // labels are left to the coroutine's local values.
            this.layoutDataManager.SetWebValuesToUnpossibleToRead();

            // The game ask PlayerStatisticsEvaluator to fill these rank score/time by
            // preceiving data from server, but since will no more work...
            //
            WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData = true;
        }
    }

    // ------------------------------------------------------------------------
    IEnumerator UpdateStaticPlayerData()
    {
        // Wait for the PlayerStatisticsEvaluator to be ready (just in case!)
        //
        int howLongWeAreWaitingIndex = 0;
        // Polls every 0.015 s. The post-increment check ends the wait after about 1002 polls,
        // roughly 15 s, and then the player labels keep the waiting text.
        while ((_statisticsEvaluator == null) ||
               (_statisticsEvaluator.IsReady() == false))
        {
            yield return new WaitForSeconds(0.015f);
            if (howLongWeAreWaitingIndex++ > 1000)
                yield break;
        }

        // Get current layout best score among all wins by player
        //
        string theme = workingTheme;
        // Gets the layout name from ThemeManager by index rather than from workingLayoutName, and
        // that is the name the evaluator is queried with.
        string layout = ThemeManager.Instance.GetThemeLayoutName(this.workingLayoutIndex);
        // A negative result means no won game was found. UpdatePlayerScoreAndTime then shows the
        // no-data text instead.
        int bestScore = this._statisticsEvaluator.GetLayoutBestScore(theme, layout, StatisticEntry.Mode.MODE_SINGLE_PLAYER,
                                                                     StatisticEntry.State.STATE_WON, this.workingDifficulty);
        int bestTime = this._statisticsEvaluator.GetLayoutBestTime(theme, layout, StatisticEntry.Mode.MODE_SINGLE_PLAYER,
                                                                   StatisticEntry.State.STATE_WON, this.workingDifficulty);

        this.layoutDataManager.UpdatePlayerScoreAndTime(bestScore, bestTime);
    }

    // ------------------------------------------------------------------------
    private void OnBestPerformancesForLayoutReady(WebServerStatsUsingPlayer.State p_state)
    {
        // Clears the getting-score message shown by OnGameIsWon before any outcome message.
        this._mainToolBar.HideBottomInformation(this.gameObject);

        if (p_state == WebServerStatsUsingPlayer.State.NOK_NO_SERVER_OR_NO_CONNECTION)
        {
            this._mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.applicationFailedToConnectToServer", 4, false);
        }
        else if (p_state == WebServerStatsUsingPlayer.State.NOK_PLAYER_NOT_CREATED)
        {
            // Here it's a tricky thing : because we should have posted the game as player statistic, the 
            // web server will return the score of player just posted regarding to the best
            //
            // So : player not created it should never be...
            //
            Debug.LogError("DialogWin NOK_PLAYER_NOT_CREATED should never be...");
        }
        else if (p_state == WebServerStatsUsingPlayer.State.OK_FROM_SERVER)
        {
            this._mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.scoreInformationsHaveBeenReceivedFromServer", 4, false);
            // Player values from the server only overwrite the local ones when non-negative. Ranks
            // and worldwide bests fall back to no-data when negative.
            this.layoutDataManager.UpdateServerRelatedFields(this.webServerStatsBestPerformances.readTask.playerScore,
                                                             this.webServerStatsBestPerformances.readTask.bestScore,
                                                             this.webServerStatsBestPerformances.readTask.rankScore,
                                                             this.webServerStatsBestPerformances.readTask.playerTime,
                                                             this.webServerStatsBestPerformances.readTask.bestTime,
                                                             this.webServerStatsBestPerformances.readTask.rankTime);

            this._facebookScore = this.webServerStatsBestPerformances.readTask.playerScore;
            this._facebookScoreRank = this.webServerStatsBestPerformances.readTask.rankScore;
            this._facebookTime = this.webServerStatsBestPerformances.readTask.playerTime;
            this._facebookTimeRank = this.webServerStatsBestPerformances.readTask.rankTime;

            // The button stays hidden for cached answers, so sharing only follows a confirmed
            // server reply.
            this.facebookButton.gameObject.SetActive(true);
        }
        else if (p_state == WebServerStatsUsingPlayer.State.OK_FROM_CACHE)
        {
            this._mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.scoreInformationsHaveBeenReceivedFromCache", 4, false);
            // Same label update as the server case, but the sharing values and button are left
            // unchanged.
            this.layoutDataManager.UpdateServerRelatedFields(this.webServerStatsBestPerformances.readTask.playerScore,
                                                             this.webServerStatsBestPerformances.readTask.bestScore,
                                                             this.webServerStatsBestPerformances.readTask.rankScore,
                                                             this.webServerStatsBestPerformances.readTask.playerTime,
                                                             this.webServerStatsBestPerformances.readTask.bestTime,
                                                             this.webServerStatsBestPerformances.readTask.rankTime);
        }
    }

    // ------------------------------------------------------------------------
    public void OnButtonPlaySame()
    {
        this.DoCloseDialog();

        // A fresh non-negative random seed, so the same layout is dealt differently.
        MessageDispatcher.Instance.postMessage(MessageCreateNewGameFromCurrentLayout.Create(new System.Random().Next()));
    }

    // ------------------------------------------------------------------------
    public void OnButtonSelectLayout()
    {
        this.DoCloseDialog();

        this._mainToolBar.OpenChangeLayoutDialog();
    }

    // ------------------------------------------------------------------------
    public void OnButtonChangeTheme()
    {
        this.DoCloseDialog();

        this._mainToolBar.OpenChangeThemeDialog();
    }

    // --------------------------------------------------------------------
    public void OnButtonFacebook()
    {
        // Does not close the dialog, unlike the other buttons.
        this._mainToolBar.ShowFacebook();
    }

    // ------------------------------------------------------------------------
    public void OnRateApplication()
    {
        // The preference is set only when a store page is actually opened.
        if (rateApplicationURL != null)
        {
            Application.OpenURL(rateApplicationURL);
            UserPreferences.SetHasRateGame(true);
        }
        else
            Debug.Log("No rate application URL set up");
    }

    // ------------------------------------------------------------------------
    public void OnButtonPlayNextAuto()
    {
        // Stays false unless some layout of the theme has no won game at the current difficulty.
        bool startNewLayout = false;
		if(_statisticsEvaluator != null)
		{
			// gets the next theme level state
			ThemeManager themeManager = ThemeManager.Instance;
			// Scans layouts in index order and stops at the first one never won. For example, if
			// layouts 0 and 1 have wins and 2 has none, layout 2 is loaded.
			for(int i = 0; i < GlobalUtils.LAYOUT_COUNT_PER_THEME; i++)
			{
				string layout = themeManager.GetThemeLayoutName(i);
				int playerLevelScore = _statisticsEvaluator.GetLayoutBestScore(
					                           workingTheme,
					                           layout,
					                           StatisticEntry.Mode.MODE_SINGLE_PLAYER,
					                           StatisticEntry.State.STATE_WON, this.workingDifficulty);
				// A negative best score means no won game exists for this layout, mode and
				// difficulty.
				if(playerLevelScore < 0)
				{
					// reload this level !
					startNewLayout = true;

					// The dialog is closed before the load message is posted, matching the order
					// in OnButtonPlaySame.
					DoCloseDialog();
					
					// player score not found, reloads it.
					string layoutDesc = themeManager.GetThemeLayoutDescription(i);
					MessageDispatcher.Instance.postMessage(MessageLoadNewGameLayout.Create(i,layout, layoutDesc));
					break;
				}
			}
		}
        // Also reached when the evaluator is null. OnButtonPlaySame closes the dialog and replays
        // with a new seed.
        if (startNewLayout == false)
            this.OnButtonPlaySame();
    }

    // ------------------------------------------------------------------------
    public void DoCloseDialog()
    {
		base.StopCoroutine("TestRegistration");
        // Closes the topmost dialog through the toolbar controller.
        _mainToolBar.CloseTopDialog(true);
    }

    /// <summary>
    /// Sole writer of the six score and time labels. The text moves from waiting, to local or
    /// server values, or to the no-data text.
    /// </summary>
    private class LayoutDataManager
    {
        public UILabel rankScore;
        public UILabel playerScore;
        public UILabel worldwideScore;
        public UILabel rankTime;
        public UILabel playerTime;
        public UILabel worldwideTime;

        /// <summary>
        /// Holds the parent's label references, so later calls update the same on-screen labels.
        /// </summary>
        public LayoutDataManager(DialogWin p_parent)
        {
            this.rankScore = p_parent.rankScore;
            this.playerScore = p_parent.playerScore;
            this.worldwideScore = p_parent.worldwideScore;
            this.rankTime = p_parent.rankTime;
            this.playerTime = p_parent.playerTime;
            this.worldwideTime = p_parent.worldwideTime;
        }

        // ------------------------------------------------------------------------
        public void ResetFields()
        {
            // Shown from the start of a game result until local or server data arrives.
            this.rankScore.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
            this.rankTime.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
            this.playerScore.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
            this.playerTime.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
            this.worldwideScore.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
            this.worldwideTime.text = GlobalUtils.STRING_WAITING_FOR_DATA_AVAILABLE;
        }

        // ------------------------------------------------------------------------
        public void SetWebValuesToUnpossibleToRead()
        {
            // The player labels are left as they are, because local data can still fill them.
            this.rankScore.text = GlobalUtils.STRING_NO_DATA_AVAILABLE;
            this.rankTime.text = GlobalUtils.STRING_NO_DATA_AVAILABLE;
            this.worldwideScore.text = GlobalUtils.STRING_NO_DATA_AVAILABLE;
            this.worldwideTime.text = GlobalUtils.STRING_NO_DATA_AVAILABLE;
        }

        // ------------------------------------------------------------------------
        public void UpdatePlayerScoreAndTime(int p_score, int p_time)
        {
            // Scores are formatted with ConvertScore and times, in seconds, with
            // ConvertToMinutesSeconds. Negative inputs mean no won game was found.
            this.playerScore.text = (p_score >= 0 ? GlobalUtils.ConvertScore(p_score) : GlobalUtils.STRING_NO_DATA_AVAILABLE);
            this.playerTime.text = (p_time >= 0 ? GlobalUtils.ConvertToMinutesSeconds(p_time) : GlobalUtils.STRING_NO_DATA_AVAILABLE);
        }

        // ------------------------------------------------------------------------
        public void UpdateServerRelatedFields(int p_playerScore, int p_bestScore, int p_rankScore,
                                              int p_playerTime, int p_bestTime, int p_rankTime)
        {
            // Negative player values keep whatever the local coroutine already wrote, rather than
            // showing no-data.
            if (p_playerScore >= 0)
                this.playerScore.text = GlobalUtils.ConvertScore(p_playerScore);
            if (p_playerTime >= 0)
                this.playerTime.text = GlobalUtils.ConvertToMinutesSeconds(p_playerTime);

            // Ranks are whole numbers, so both use score formatting, while the worldwide time uses
            // minutes and seconds.
            this.rankScore.text = (p_rankScore >= 0 ? GlobalUtils.ConvertScore(p_rankScore) : GlobalUtils.STRING_NO_DATA_AVAILABLE);
            this.rankTime.text = (p_rankTime >= 0 ? GlobalUtils.ConvertScore(p_rankTime) : GlobalUtils.STRING_NO_DATA_AVAILABLE);

            this.worldwideScore.text = (p_bestScore >= 0 ? GlobalUtils.ConvertScore(p_bestScore) : GlobalUtils.STRING_NO_DATA_AVAILABLE);
            this.worldwideTime.text = (p_bestTime >= 0 ? GlobalUtils.ConvertToMinutesSeconds(p_bestTime) : GlobalUtils.STRING_NO_DATA_AVAILABLE);
        }
    }
}
