using UnityEngine;

/// <summary>
/// The games that could not be posted wait in the statistics-to-send-later file.
/// </summary>
public class WebServerStatsUPLOAD_UNPOSTED_STATISTICS
{
    /// <summary>
    /// Set when a game was added to the statistics-to-send-later file.
    /// </summary>
    public static bool hasUnpostedData = false;
}
