// Stand-in for the game's statistics web server: the command that starts it,
// `dotnet run --project stubs/StatsServer -- PORT` (default port 8642).
using System;
using System.Threading;

internal static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
        new StatsServer().Start(port);
        Console.WriteLine("Statistics server stand-in listening on http://localhost:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }
}
