using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Runs the built host (host.dll beside the tests) as its own process with a fresh MAHJONG_DATA
/// folder, feeds it typed commands and returns all it printed.
/// </summary>
public static class HostRun
{
    public static string Run(string p_commands, string p_statsUrl = null, string p_dataFolder = null)
    {
        using (HostSession session = new HostSession(p_statsUrl, p_dataFolder))
        {
            return session.Finish(p_commands);
        }
    }

    public static string NewDataFolder()
    {
        string data = Path.Combine(Path.GetTempPath(), "mahjong-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        return data;
    }
}

/// <summary>
/// A host process driven one command batch at a time: each Send ends with `show`, whose last line
/// ("bottom line: ...") tells that the batch is done. Deletes its data folder unless one was given.
/// </summary>
public class HostSession : IDisposable
{
    private readonly Process _process;
    private readonly string _data;
    private readonly bool _ownData;
    private readonly StringBuilder _all = new StringBuilder();

    public HostSession(string p_statsUrl = null, string p_dataFolder = null)
    {
        _ownData = p_dataFolder == null;
        _data = p_dataFolder ?? HostRun.NewDataFolder();
        ProcessStartInfo start = new ProcessStartInfo("dotnet");
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "host.dll"));
        start.Environment["MAHJONG_DATA"] = _data;
        if (p_statsUrl != null)
        {
            start.Environment["MAHJONG_STATS_URL"] = p_statsUrl;
        }
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        _process = Process.Start(start);
        _process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (_all) _all.AppendLine(e.Data); };
        _process.BeginErrorReadLine();
    }

    /// <summary>
    /// Runs the commands, then `show`; returns what they printed.
    /// </summary>
    public string Send(string p_commands)
    {
        _process.StandardInput.Write(p_commands.TrimEnd('\n') + "\nshow\n");
        _process.StandardInput.Flush();
        StringBuilder output = new StringBuilder();
        string line;
        while ((line = _process.StandardOutput.ReadLine()) != null)
        {
            output.AppendLine(line);
            if (line.StartsWith("bottom line:"))
            {
                break;
            }
        }
        lock (_all) _all.Append(output);
        return output.ToString();
    }

    /// <summary>
    /// Runs the last commands, closes the input and returns all the session printed.
    /// </summary>
    public string Finish(string p_commands)
    {
        _process.StandardInput.Write(p_commands);
        _process.StandardInput.Close();
        string rest = _process.StandardOutput.ReadToEnd();
        if (!_process.WaitForExit(120000))
        {
            _process.Kill(true);
        }
        _process.WaitForExit();
        lock (_all) return _all.Append(rest).ToString();
    }

    /// <summary>
    /// Clears the board pair by pair, in an order found by searching the tiles that `board` lists.
    /// </summary>
    public string WinGame()
    {
        List<int[]> tiles = new List<int[]>();
        foreach (Match m in Regex.Matches(Send("board"), @"tile (\d+) type (\d+) value (\d+) x (\d+) y (\d+) z (\d+)"))
        {
            int[] tile = new int[6];
            for (int i = 0; i < 6; i++) tile[i] = int.Parse(m.Groups[i + 1].Value);
            tiles.Add(tile);
        }
        List<int> plan = new List<int>();
        Solve(tiles, (1UL << tiles.Count) - 1, new HashSet<ulong>(), plan);
        StringBuilder clicks = new StringBuilder();
        foreach (int t in plan)
        {
            clicks.Append("tile " + tiles[t][0] + "\n");
        }
        return Send(clicks.ToString() + "frames 30");
    }

    private static bool Solve(List<int[]> p_tiles, ulong p_left, HashSet<ulong> p_dead, List<int> p_plan)
    {
        if (p_left == 0) return true;
        if (!p_dead.Add(p_left)) return false;
        for (int a = 0; a < p_tiles.Count; a++)
        {
            for (int b = a + 1; b < p_tiles.Count; b++)
            {
                if (((p_left >> a) & (p_left >> b) & 1) == 1 && Match(p_tiles[a], p_tiles[b])
                    && Free(p_tiles, p_left, a) && Free(p_tiles, p_left, b)
                    && Solve(p_tiles, p_left & ~(1UL << a) & ~(1UL << b), p_dead, p_plan))
                {
                    p_plan.InsertRange(0, new[] { a, b });
                    return true;
                }
            }
        }
        return false;
    }

    private static bool Match(int[] p_a, int[] p_b)
    {
        return p_a[1] == p_b[1] && (p_a[2] == p_b[2] || p_a[1] == 5 || p_a[1] == 7);
    }

    private static bool Free(List<int[]> p_tiles, ulong p_left, int p_tile)
    {
        int[] t = p_tiles[p_tile];
        bool left = false, right = false;
        for (int o = 0; o < p_tiles.Count; o++)
        {
            int[] u = p_tiles[o];
            if (((p_left >> o) & 1) == 0 || o == p_tile || Math.Abs(u[4] - t[4]) > 1) continue;
            if (u[5] == t[5] + 1 && Math.Abs(u[3] - t[3]) <= 1) return false;
            left |= u[5] == t[5] && u[3] == t[3] - 2;
            right |= u[5] == t[5] && u[3] == t[3] + 2;
        }
        return !left || !right;
    }

    public void Dispose()
    {
        if (!_process.HasExited)
        {
            _process.Kill(true);
        }
        _process.Dispose();
        if (_ownData)
        {
            Directory.Delete(_data, true);
        }
    }
}
