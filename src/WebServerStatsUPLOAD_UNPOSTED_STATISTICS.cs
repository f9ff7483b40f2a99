using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The games that could not be posted wait in the statistics-to-send-later file, one
/// "playerId|entry" line each. DoUpdate posts them one by one: a game the server accepted leaves
/// the file; the first that fails stops the upload and the rest wait for a later try.
/// </summary>
public class WebServerStatsUPLOAD_UNPOSTED_STATISTICS
{
    /// <summary>
    /// Set when a game was added to the statistics-to-send-later file.
    /// </summary>
    public static bool hasUnpostedData = false;

    private string[] lines;
    private int current;

    public void DoUpdate()
    {
        lines = FilesUtils.ReadFileAsStringArray(GlobalUtils.GetStatisticsToSendLatterOnPath());
        if (lines == null || lines.Length == 0)
            return;

        hasUnpostedData = true;
        current = 0;
        PostCurrent();
    }

    private void PostCurrent()
    {
        MessageDispatcher.Instance.postMessage(MessageSendingOfflineScoreToServer.Create(current + 1, lines.Length));

        string line = lines[current];
        int separator = line.IndexOf(GlobalUtils.INNER_STRING_SEPARATOR);
        new WebServerStatsADD_A_GAME_STATISTICS(StatisticEntry.FromString(line.Substring(separator + 1)),
                                                line.Substring(0, separator), OnGamePosted).DoUpdate();
    }

    /// <summary>
    /// The posted line leaves the file, read again since a game may have been added meanwhile.
    /// </summary>
    private void OnGamePosted(WebServerStatsUsingPlayer.State p_state)
    {
        if (p_state != WebServerStatsUsingPlayer.State.OK_FROM_SERVER)
            return;

        string path = GlobalUtils.GetStatisticsToSendLatterOnPath();
        List<string> rest = new List<string>(FilesUtils.ReadFileAsStringArray(path));
        rest.Remove(lines[current]);
        FilesUtils.DeleteFile(path);
        if (rest.Count > 0)
            FilesUtils.AppendAllTextToFile(new string[] { string.Join("\n", rest) + "\n" }, path);
        hasUnpostedData = rest.Count > 0;

        if (++current < lines.Length)
            PostCurrent();
    }
}
