// Stand-in for UnityEngine.Debug: the log, printed to standard output as it happens.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object p_message)
        {
            System.Console.WriteLine(p_message);
        }

        public static void LogWarning(object p_message)
        {
            System.Console.WriteLine("Warning: " + p_message);
        }

        public static void LogError(object p_message)
        {
            System.Console.WriteLine("Error: " + p_message);
        }
    }
}
