/*
 * Shows the running score, clock, combo popup and player avatar, driven by the dispatcher messages
 * registered in Awake. A new-game message fades the panel in, looks up the best score and time for
 * the current theme, layout and difficulty, resets the display and reloads the avatar. Time and
 * score updates redraw their labels only when the shown value changes.
 */
using UnityEngine;

public class ScoreAndTime : MonoBehaviour, IMessageObserver
{
	/// <summary>
	/// Sentinels that no real score or time matches, so the first update always draws.
	/// </summary>
	private int _lastScore = -789, _lastMinutes = -789, _lastSeconds = -789;
	
	public UILabel scoreLabel;
	public UILabel timeLabel;
	public UILabel comboLabel;
	
	public UITexture avatarTexture;
	
	public GameObject playerStatisticsEvaluator;
	private PlayerStatisticsEvaluator _statisticsEvaluator;
	
	/// <summary>
	/// Suffixes in the form "/(best)" appended to the score and time labels; empty when no best is
	/// known.
	/// </summary>
	string bestScoreString;
	string bestTimeString;
	private UIPanel _scoreAndTimePanel = null;
	
	void IMessageObserver.OnMessage(IMessage p_msg)
	{
		System.Type type = p_msg.GetType();
		
		if (type == typeof(MessageMahjongGameTimeUpdated))
		{
			OnTimeUpdated(((MessageMahjongGameTimeUpdated)p_msg).time);
		}
		else if (type == typeof(MessageMahjongGameScoreUpdated))
		{
			OnScoreUpdated(((MessageMahjongGameScoreUpdated)p_msg).score);
		}
		else if (type == typeof(MessageCreateNewGameFromCurrentLayout))
		{
			// Start fade
			TweenAlpha.Begin(this.gameObject, 0.4f, 1);
			
			// Show best score and best time
			
			TweenAlpha.Begin(comboLabel.gameObject, 0.3f, 0);
			
			string l_layoutName = UserPreferences.GetLastLayoutPlayedName();
			string l_themeName = UserPreferences.GetCurrentTheme();
			StatisticEntry.Difficulty l_difficulty = UserPreferences.GetCurrentDifficulty();
			
			bestScoreString = string.Empty;
			bestTimeString = string.Empty;
			
			// Without a ready evaluator, or with a best of zero, the suffixes stay empty.
			if (_statisticsEvaluator.IsReady())
			{
				int l_bestScore = _statisticsEvaluator.GetLayoutBestScore(l_themeName, l_layoutName, StatisticEntry.Mode.MODE_SINGLE_PLAYER, StatisticEntry.State.STATE_WON, l_difficulty);
				int l_bestTime = _statisticsEvaluator.GetLayoutBestTime(l_themeName, l_layoutName, StatisticEntry.Mode.MODE_SINGLE_PLAYER, StatisticEntry.State.STATE_WON, l_difficulty);
				
				if (l_bestScore > 0)
				{
					bestScoreString = "/(" + GlobalUtils.ConvertScore(l_bestScore) + ")";
				}
				if (l_bestTime > 0)
				{
					bestTimeString = "/(" + GlobalUtils.ConvertToMinutesSeconds(l_bestTime, null) + ")";
				}
			}
			// Setting -10 forces the following zero updates to redraw, which picks up the new
			// suffixes even when the previous game also showed zero.
			_lastScore = _lastMinutes = _lastSeconds = -10;
			OnScoreUpdated(0);
			OnTimeUpdated(0);
			
			// Reset avatar, releasing the last one's texture
			Destroy(avatarTexture.mainTexture);
			avatarTexture.mainTexture = null;
			// Load avatar
			StartCoroutine(UpdateAvatarTexture());
		}
		else if (type == typeof(MessageMahjongAddScore))
		{
			OnCombo(((MessageMahjongAddScore)p_msg).score);
		}
	}
	
	public void Awake()
	{
		_statisticsEvaluator = playerStatisticsEvaluator.GetComponent<PlayerStatisticsEvaluator>();
		_scoreAndTimePanel = GetComponent<UIPanel>();
		// Kept invisible until the first new-game message fades it in.
		_scoreAndTimePanel.alpha = 0;
		
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageCreateNewGameFromCurrentLayout));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageMahjongGameTimeUpdated));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageMahjongGameScoreUpdated));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageMahjongAddScore));
	}
	
	private System.Collections.IEnumerator UpdateAvatarTexture ()
	{
		string l_workingPlayerId = UserPreferences.GetCurrentPlayerID();
		string l_photoPath = GlobalUtils.GetPlayerPhotoPath(l_workingPlayerId);

		// Hidden until a photo loads. A missing path, missing file, load error or width of 32
		// pixels or less leaves it hidden.
		avatarTexture.gameObject.SetActive (false);
		
		if (l_photoPath != null && l_photoPath.Length > 0)
		{
			l_photoPath = WWWIP.ReplaceSlashsWithBackslashsIfNeeded("file://" + l_photoPath);
			if (FilesUtils.IsFileExists(l_photoPath))
			{
				WWW l_www = new WWW(l_photoPath);
				
				yield return l_www;
				// Each read of l_www.texture makes a new texture, so it is read once.
				Texture2D l_texture = l_www.error == null ? l_www.texture : null;
				if (l_texture != null && l_texture.width > 32)
				{
					avatarTexture.gameObject.SetActive(true);
					avatarTexture.mainTexture = l_texture;
				}
			}
		}
	}
	
	private void OnCombo(int p_score)
	{
		string comboStr;
		// Negative scores, scores below 300 and scores of 300 or more pick different texts, e.g.
		// 150 uses lowcombo. {0} then gets the formatted score.
		if (p_score < 0)
		{
			comboStr = Localization.Get("scoretime.negativecombo");
		}
		else if (p_score < 300 )
		{
			comboStr = Localization.Get("scoretime.lowcombo");
		}
		else
		{
			comboStr = Localization.Get("scoretime.highcombo");
		}
		comboLabel.text = comboStr.Replace("{0}", GlobalUtils.ConvertScore(p_score));
		
		// Restarting by name gives the newest combo a full three seconds before it fades.
		StopCoroutine("FadeCombo");
		StartCoroutine("FadeCombo");
	}
	
	private System.Collections.IEnumerator FadeCombo()
	{
		TweenAlpha.Begin(comboLabel.gameObject, 0.3f, 1);
		yield return new WaitForSeconds(3);
		TweenAlpha.Begin(comboLabel.gameObject, 0.3f, 0);
	}
	
	private void OnScoreUpdated(int p_score)
	{		
		if (p_score != _lastScore)
		{
			_lastScore = p_score;
			scoreLabel.text = Localization.Get("scoretime.score").Replace ("{0}", GlobalUtils.ConvertScore(p_score)) + bestScoreString;
		}
	}
	
	private void OnTimeUpdated(float p_time)
	{
		int l_minutes = 0;
		int l_seconds = 0;
		GlobalUtils.ConvertToMinutesSeconds(p_time, out l_minutes, out l_seconds);
		
		// Only a change in whole minutes or seconds rewrites the label, so repeated updates within
		// the same second skip the rewrite.
		if (_lastMinutes != l_minutes
		    || _lastSeconds != l_seconds)
		{
			_lastMinutes = l_minutes;
			_lastSeconds = l_seconds;
			timeLabel.text = Localization.Get("scoretime.time").Replace ("{0}", GlobalUtils.ConvertToMinutesSeconds(p_time, null))  + bestTimeString;
		}
	}
}
