/*
 * Parses a theme description JSON document into a ThemeStructure and decides whether it is
 * complete enough to use. The constructor reads the "theme description" object: version,
 * per-language names and descriptions, author details, file root, preview, icon, size and asset
 * bundle name. It also reads lists of files, integer values and float values keyed by identifier.
 * Bad or repeated list entries are mostly reported through logParseError or skipped rather than
 * stopping the parse. OnIsValid then checks the required fields, and the getters hand the parsed
 * fields and dictionaries to callers such as ThemeManager.BuildThemeStructureFromFile.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ThemeStructure : JSONBuilder
{
    /// <summary>
    /// Public identifier strings for other code; within this class only PREVIEW_IMAGE_NAME and
    /// ICON_IMAGE_NAME are read.
    /// </summary>
    public static readonly string BACKGROUND_IMAGES_COUNT = "BACKGROUND_IMAGES_COUNT";
    public static readonly string ARRIVAL_CURVES_COUNT = "ARRIVAL_CURVES_COUNT";
    public static readonly string BACKGROUND_FX_COUNT = "BACKGROUND_FX_COUNT";
    public static readonly string BACKGROUND_MUSIC_COUNT = "BACKGROUND_MUSIC_COUNT";

    public static readonly string TILES_LIGHT_INTENSITY = "TILES_LIGHT_INTENSITY";
    public static readonly string SYMBOLS_LIGHT_INTENSITY = "SYMBOLS_LIGHT_INTENSITY";
    public static readonly string SYMBOLS_LIGHT_BUMP_RX = "SYMBOLS_LIGHT_BUMP_RX";
    public static readonly string SYMBOLS_LIGHT_BUMP_RY = "SYMBOLS_LIGHT_BUMP_RY";
    public static readonly string SYMBOLS_LIGHT_BUMP_DELTA = "SYMBOLS_LIGHT_BUMP_DELTA";

    public static readonly string GAMEEVENT_FX_GAME_IS_LOST = "GAMEEVENT_FX_GAME_IS_LOST";
    public static readonly string GAMEEVENT_FX_GAME_IS_WON = "GAMEEVENT_FX_GAME_IS_WON";
    public static readonly string GAMEEVENT_FX_HIGH_SELECTION = "GAMEEVENT_FX_HIGH_SELECTION";
    public static readonly string GAMEEVENT_FX_TILE_MOUSE_OVER = "GAMEEVENT_FX_TILE_MOUSE_OVER";
    public static readonly string GAMEEVENT_FX_TILES_ASSOCIATION = "GAMEEVENT_FX_TILES_ASSOCIATION";
    public static readonly string GAMEEVENT_FX_TILES_COMBO = "GAMEEVENT_FX_TILES_COMBO";
    public static readonly string GAMEEVENT_FX_WRONG_ACTION = "GAMEEVENT_FX_WRONG_ACTION";

    public static readonly string BACKGROUND_FX_PREFIX = "BACKGROUND_FX_";
    public static readonly string BACKGROUND_MUSIC_PREFIX = "BACKGROUND_MUSIC_";
    public static readonly string BACKGROUND_IMAGE_PREFIX = "BACKGROUND_IMAGE_";
    public static readonly string LAYOUT_IDENTIFIER_PREFIX = "LAYOUT_";
    public static readonly string ARRIVAL_CURVE_IDENTIFIER_PREFIX = "ARRIVAL_CURVE_";
    public static readonly string TILES_DIFFUSE = "TILES_DIFFUSE";
    public static readonly string TILES_BUMP = "TILES_BUMP";
    public static readonly string TILES_BACKGROUND_DIFFUSE = "TILES_BACKGROUND_DIFFUSE";
    public static readonly string TILES_BACKGROUND_BUMP = "TILES_BACKGROUND_BUMP";
    public static readonly string UI_ATLAS = "UI_ATLAS";

    /// <summary>
    /// Required values of the preview and icon fields. A different value is logged as a parse error
    /// but is still stored.
    /// </summary>
    public static readonly string PREVIEW_IMAGE_NAME = "preview.jpg";
    public static readonly string ICON_IMAGE_NAME = "icon.png";

    float version;
    /// <summary>
    /// Keyed by language code; each value pairs the theme name with its description in that
    /// language.
    /// </summary>
    Dictionary<string, KeyValuePair<string, string>> infos = new Dictionary<string, KeyValuePair<string, string>>();
    string authorName;
    string authorEmail;
    string httpFilesRoot;
    string preview;
    string icon;
    int approxSizeInKb;
    string assetBundle;
    /// <summary>
    /// Maps a file id to its path, holding only files that passed the audio platform filter.
    /// </summary>
    Dictionary<string, string> files = new Dictionary<string, string>();
    Dictionary<string, int> intValues = new Dictionary<string, int>();
    Dictionary<string, float> floatValues = new Dictionary<string, float>();

    /// <summary>
    /// A null p_o only logs an error and leaves every field at its default, so OnIsValid returns
    /// false (version stays 0).
    /// </summary>
    public ThemeStructure(string p_url, JSONObject p_o) : base("ThemeDescription", p_url)
    {
        if (p_o != null)
        {
            Debug.Log("Building theme structure from:\n" + p_o.ToString());
            JSONObject td;
            // Without a "theme description" child nothing is read and the object stays empty,
            // which also fails validation.
            if (getChild(p_o, "theme description", out td))
            {
                // The version is not checked here; OnIsValid requires it to be above zero.
                getChildFloat(td, "version", out version);
                {
                    JSONObject jo_infos;
                    List<JSONObject> jol_infos;
                    if (getChild(td, "infos", out jo_infos) && getArray(jo_infos, "infos", out jol_infos) && jol_infos != null)
                    {
                        for (int i = 0, imax = jol_infos.Count; i < imax; ++i)
                        {
                            JSONObject jo_info = jol_infos[i];
                            string lang;
                            getChildString(jo_info, "lang", out lang);
                            string name;
                            getChildString(jo_info, "name", out name);
                            string description;
                            getChildString(jo_info, "desc", out description);
                            // Entries without a lang are skipped. A repeated lang makes
                            // Dictionary.Add throw ArgumentException, which leaves this
                            // constructor; inside BuildThemeStructureFromFile that turns the whole
                            // result into null.
                            if (lang != null)
                            {
                                infos.Add(lang, new KeyValuePair<string, string>(name, description));
                            }
                        }
                    }
                }
                getChildString(td, "author_name", out authorName);
                getChildString(td, "author_mail", out authorEmail);
                getChildString(td, "http_files_root", out httpFilesRoot);
                getChildString(td, "preview", out preview);
                // The mismatch is only logged. The value is kept, and OnIsValid checks just that
                // it is not empty.
                if (preview != PREVIEW_IMAGE_NAME)
                    logParseError("preview should be: " + PREVIEW_IMAGE_NAME);
                getChildInt(td, "approx_size_in_kb", out approxSizeInKb);
                getChildString(td, "icon", out icon);
                if (icon != ICON_IMAGE_NAME)
                    logParseError("icon should be: " + ICON_IMAGE_NAME);
                getChildString(td, "asset_bundle", out assetBundle);

                {
                    JSONObject jo_files;
                    List<JSONObject> jol_files;
                    // Unlike infos, the array is taken with getArray on the files child itself
                    // rather than through the keyed getArray helper.
                    if (getChild(td, "files", out jo_files) && jo_files.getArray(out jol_files) && jol_files != null)
                    {
                        for (int i = 0, imax = jol_files.Count; i < imax; ++i)
                        {
                            JSONObject jo_file = jol_files[i];
                            string path;
                            if (getChildString(jo_file, "path", out path))
                            {
                                bool isAudioFile = GlobalUtils.isAudioFile(path);
                                // Non-audio files are always accepted. Audio files are accepted
                                // only when GlobalUtils reports them usable on the current
                                // platform, so an incompatible track simply gets no id entry.
                                if (isAudioFile == false || (isAudioFile == true && GlobalUtils.isAudioFileCompatibleWithPlateform(path)))
                                {
                                    string id;
                                    getChildString(jo_file, "id", out id);
                                    // Entries without an id are dropped. On a repeated id the
                                    // first path is kept and the later one is logged.
                                    if (id != null)
                                    {
                                        if (files.ContainsKey(id))
                                        {
                                            logParseError("Duplicated file ID: " + id);
                                        }
                                        else
                                        {
                                            files.Add(id, path);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                {
                    JSONObject jo_intValues;
                    List<JSONObject> jol_intValues;
                    // Each entry needs both a string k and an int v, and an entry missing either
                    // is skipped without a log. A repeated k keeps the first value and is logged
                    // with the same "Duplicated file ID" wording used for files.
                    if (getChild(td, "intvalues", out jo_intValues) && jo_intValues.getArray(out jol_intValues) && jol_intValues != null)
                    {
                        for (int i = 0, imax = jol_intValues.Count; i < imax; ++i)
                        {
                            JSONObject jo_int = jol_intValues[i];
                            string k;
                            if (getChildString(jo_int, "k", out k))
                            {
                                int v;
                                if (getChildInt(jo_int, "v", out v))
                                {
                                    if (intValues.ContainsKey(k))
                                    {
                                        logParseError("Duplicated file ID: " + k);
                                    }
                                    else
                                    {
                                        intValues.Add(k, v);
                                    }
                                }
                            }
                        }
                    }
                }
                {
                    JSONObject jo_floatValues;
                    List<JSONObject> jol_floatValues;
                    // Float values follow the same rules as intvalues but live in a separate
                    // dictionary, so one key may appear in both.
                    if (getChild(td, "floatvalues", out jo_floatValues) && jo_floatValues.getArray(out jol_floatValues) && jol_floatValues != null)
                    {
                        for (int i = 0, imax = jol_floatValues.Count; i < imax; ++i)
                        {
                            JSONObject jo_float = jol_floatValues[i];
                            string k;
                            if (getChildString(jo_float, "k", out k))
                            {
                                float v;
                                if (getChildFloat(jo_float, "v", out v))
                                {
                                    if (floatValues.ContainsKey(k))
                                    {
                                        logParseError("Duplicated file ID: " + k);
                                    }
                                    else
                                    {
                                        floatValues.Add(k, v);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError("ThemeStructure(xx,JSONObject p_o) p_o is null !");
        }
    }

    /// <summary>
    /// Every check runs and sets a single flag rather than returning at the first failure. It
    /// requires a version above 0, at least one info language, a non-empty author name, an email
    /// containing "@", non-empty http root, preview and icon, a size above 0 and at least one
    /// accepted file. assetBundle, intValues and floatValues are not checked. Example: a file whose
    /// only entries are audio tracks unusable on this platform leaves files empty and is invalid.
    /// </summary>
    protected override bool OnIsValid()
    {
        bool valid = true;
        if (version <= 0)
        {
            valid = false;
        }
        if (infos.Count <= 0)
        {
            valid = false;
        }
        if (authorName == null || authorName.Length < 1)
        {
            valid = false;
        }
        if (authorEmail == null || authorEmail.Contains("@") == false)
        {
            valid = false;
        }
        if (httpFilesRoot == null || httpFilesRoot.Length < 1)
        {
            valid = false;
        }
        if (preview == null || preview.Length < 1)
        {
            valid = false;
        }
        if (icon == null || icon.Length < 1)
        {
            valid = false;
        }
        if (approxSizeInKb <= 0)
        {
            valid = false;
        }
        if (files.Count == 0)
        {
            valid = false;
        }
        return valid;
    }

    public int GetApproxSizeInKb()
    {
        return approxSizeInKb;
    }

    public string GetAssetBundle()
    {
        return assetBundle;
    }

    public string GetAuthorEmail()
    {
        return authorEmail;
    }

    public string GetAuthorName()
    {
        return authorName;
    }

    /// <summary>
    /// Returns the dictionary itself, so changes a caller makes are seen by this object; the other
    /// dictionary getters behave the same way.
    /// </summary>
    public Dictionary<string, string> GetFilesDictionary()
    {
        return files;
    }

    public Dictionary<string, int> GetIntValuesDictionary()
    {
        return intValues;
    }

    public Dictionary<string, float> GetFloatValuesDictionary()
    {
        return floatValues;
    }

    public string GetHttpFilesRoot()
    {
        return httpFilesRoot;
    }

    public string GetIcon()
    {
        return icon;
    }

    public Dictionary<string, KeyValuePair<string, string>> GetInfos()
    {
        return infos;
    }

    public string GetPreview()
    {
        return preview;
    }

    public float GetVersion()
    {
        return version;
    }
}
