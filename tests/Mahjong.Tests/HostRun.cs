using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the built host (host.dll beside the tests) as its own process with a fresh MAHJONG_DATA
/// folder, feeds it typed commands and returns all it printed.
/// </summary>
public static class HostRun
{
    public static string Run(string p_commands, string p_statsUrl = null)
    {
        string data = Path.Combine(Path.GetTempPath(), "mahjong-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        ProcessStartInfo start = new ProcessStartInfo("dotnet");
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "host.dll"));
        start.Environment["MAHJONG_DATA"] = data;
        if (p_statsUrl != null)
        {
            start.Environment["MAHJONG_STATS_URL"] = p_statsUrl;
        }
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        using (Process process = Process.Start(start))
        {
            var output = process.StandardOutput.ReadToEndAsync();
            var errors = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(p_commands);
            process.StandardInput.Close();
            if (!process.WaitForExit(120000))
            {
                process.Kill(true);
                process.WaitForExit();
            }
            Directory.Delete(data, true);
            return output.Result + errors.Result;
        }
    }
}
