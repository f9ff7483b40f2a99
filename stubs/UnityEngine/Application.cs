// Stand-in for UnityEngine.Application: paths, platform, language, OpenURL and Quit.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _dataPath;
        private static string _persistentDataPath;

        /// <summary>
        /// The folder holding Resources/ and StreamingAssets/: the program's folder when they were
        /// copied beside it, else the repository's src/ found upwards from it.
        /// </summary>
        public static string dataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    string dir = AppContext.BaseDirectory.TrimEnd('/', '\\');
                    _dataPath = dir;
                    if (!HoldsAssets(dir))
                    {
                        for (string d = dir; d != null; d = Path.GetDirectoryName(d))
                        {
                            if (HoldsAssets(Path.Combine(d, "src")))
                            {
                                _dataPath = Path.Combine(d, "src");
                                break;
                            }
                        }
                    }
                }
                return _dataPath;
            }
        }

        private static bool HoldsAssets(string p_dir)
        {
            return Directory.Exists(Path.Combine(p_dir, "Resources")) || Directory.Exists(Path.Combine(p_dir, "StreamingAssets"));
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        /// <summary>
        /// The setting MAHJONG_DATA, else a folder under the user's local data; made if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("MAHJONG_DATA");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mahjong");
                    }
                    Directory.CreateDirectory(path);
                    _persistentDataPath = path;
                }
                return _persistentDataPath;
            }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>
        /// The language of the user's culture, Unknown when it has no SystemLanguage name.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture != CultureInfo.InvariantCulture)
                {
                    culture = culture.Parent;
                }
                SystemLanguage language;
                return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// The version of this stand-in engine.
        /// </summary>
        public static string unityVersion
        {
            get { return typeof(Application).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// There is no browser: the address is printed.
        /// </summary>
        public static void OpenURL(string p_url)
        {
            Console.WriteLine("OpenURL: " + p_url);
        }

        /// <summary>
        /// Sends OnApplicationQuit to every active object, writes PlayerPrefs to disk and ends the
        /// frame loop (Engine.IsQuit).
        /// </summary>
        public static void Quit()
        {
            Engine.Quit();
            PlayerPrefs.Save();
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, Czech, Danish, Dutch, English, Finnish, French, German, Greek, Hebrew,
        Hungarian, Italian, Japanese, Korean, Norwegian, Polish, Portuguese, Russian, Spanish,
        Swedish, Turkish, Unknown
    }
}
