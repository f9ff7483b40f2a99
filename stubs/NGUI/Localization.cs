// Stand-in for the NGUI Localization: texts by key from the Resources text "Localization", one
// "KEY,Text" a line (a first line "KEY,<language>" names the language).
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    private static Dictionary<string, string> texts;
    private static string _language;

    private static Dictionary<string, string> Texts
    {
        get
        {
            if (texts == null)
            {
                texts = new Dictionary<string, string>();
                TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
                if (asset != null)
                {
                    foreach (string line in asset.text.Split('\n'))
                    {
                        int comma = line.IndexOf(',');
                        if (comma > 0)
                        {
                            string key = line.Substring(0, comma).Trim();
                            string text = line.Substring(comma + 1).TrimEnd('\r');
                            if (key == "KEY" && _language == null)
                            {
                                _language = text;
                            }
                            else
                            {
                                texts[key] = text;
                            }
                        }
                    }
                }
            }
            return texts;
        }
    }

    /// <summary>
    /// The language the texts are in: the file's header, else the system's language.
    /// </summary>
    public static string language
    {
        get
        {
            Dictionary<string, string> loaded = Texts;
            return _language ?? Application.systemLanguage.ToString();
        }
    }

    /// <summary>
    /// The text of p_key; the key itself when it has none, as NGUI does.
    /// </summary>
    public static string Get(string p_key)
    {
        string text;
        return p_key != null && Texts.TryGetValue(p_key, out text) ? text : p_key;
    }
}
