// Stand-in for UnityEngine.PlayerPrefs: typed preferences kept in the file PlayerPrefs.txt under
// Application.persistentDataPath, read at first use and written by Save (and on quit).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        /// <summary>
        /// Lines "type key value" (type i, f or s), tab separated; backslash, tab and newline
        /// escaped in keys and texts.
        /// </summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            string key = Unescape(parts[1]);
                            switch (parts[0])
                            {
                                case "i": values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture); break;
                                case "f": values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture); break;
                                default: values[key] = Unescape(parts[2]); break;
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string p_key)
        {
            // The lock lets any thread read and write these prefs. Unity allows its PlayerPrefs
            // only on the main thread and throws when they are used from any other.
            lock (typeof(PlayerPrefs))
            {
                return Values.ContainsKey(p_key);
            }
        }

        public static int GetInt(string p_key, int p_default = 0)
        {
            object v = Get(p_key);
            return v is int ? (int)v : p_default;
        }

        public static float GetFloat(string p_key, float p_default = 0f)
        {
            object v = Get(p_key);
            return v is float ? (float)v : p_default;
        }

        public static string GetString(string p_key, string p_default = "")
        {
            object v = Get(p_key);
            return v is string ? (string)v : p_default;
        }

        public static void SetInt(string p_key, int p_value)
        {
            Set(p_key, p_value);
        }

        public static void SetFloat(string p_key, float p_value)
        {
            Set(p_key, p_value);
        }

        public static void SetString(string p_key, string p_value)
        {
            Set(p_key, p_value);
        }

        public static void Save()
        {
            lock (typeof(PlayerPrefs))
            {
                StringBuilder text = new StringBuilder();
                foreach (KeyValuePair<string, object> pair in Values)
                {
                    string type = pair.Value is int ? "i" : (pair.Value is float ? "f" : "s");
                    string value = pair.Value is string ? Escape((string)pair.Value) : ((System.IFormattable)pair.Value).ToString(null, CultureInfo.InvariantCulture);
                    text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(value).Append('\n');
                }
                File.WriteAllText(FilePath, text.ToString());
            }
        }

        private static object Get(string p_key)
        {
            lock (typeof(PlayerPrefs))
            {
                object v;
                return Values.TryGetValue(p_key, out v) ? v : null;
            }
        }

        private static void Set(string p_key, object p_value)
        {
            lock (typeof(PlayerPrefs))
            {
                Values[p_key] = p_value;
            }
        }

        private static string Escape(string p_text)
        {
            return p_text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        }

        private static string Unescape(string p_text)
        {
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < p_text.Length; i++)
            {
                char c = p_text[i];
                if (c == '\\' && i + 1 < p_text.Length)
                {
                    char n = p_text[++i];
                    s.Append(n == 'n' ? '\n' : (n == 't' ? '\t' : n));
                }
                else
                {
                    s.Append(c);
                }
            }
            return s.ToString();
        }
    }
}
