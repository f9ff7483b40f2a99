using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads every file a theme description lists through GlobalFilesBehaviour and keeps what they
/// hold: textures, sounds, layouts and asset bundle objects, with the theme's int and float values.
/// MessageThemeLoaded is posted once every request has answered.
/// </summary>
public class ThemeStructureCache
{
    public string themeIdentifier
    {
        get;
        private set;
    }

    Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
    Dictionary<string, AudioClip> fxs = new Dictionary<string, AudioClip>();
    Dictionary<string, AudioClip> musics = new Dictionary<string, AudioClip>();
    Dictionary<string, Object> objects = new Dictionary<string, Object>();
    /// <summary>
    /// Keyed by the number of the LAYOUT_n identifier, so the layouts stay in number order
    /// whatever order their files arrive in.
    /// </summary>
    SortedList<int, Pair<string, string>> layouts = new SortedList<int, Pair<string, string>>();
    Dictionary<string, int> intValues = new Dictionary<string, int>();
    Dictionary<string, float> floatValues = new Dictionary<string, float>();

    int countOfPendingRequests;
    bool isFailed;

    /// <summary>
    /// A null structure posts a failed MessageThemeLoaded at once. Otherwise the bundles of the
    /// previous theme are unloaded, then the theme's asset bundle (when it names one) is asked for
    /// before its files, so the files it holds are served from it.
    /// </summary>
    public ThemeStructureCache(ThemeStructure p_structure, string p_themeIdentifier)
    {
        themeIdentifier = p_themeIdentifier;
        MessageDispatcher dispatcher = MessageDispatcher.Instance;

        if (p_structure == null)
        {
            dispatcher.postMessage(MessageThemeLoaded.Create(false));
            return;
        }

        intValues = new Dictionary<string, int>(p_structure.GetIntValuesDictionary());
        floatValues = new Dictionary<string, float>(p_structure.GetFloatValuesDictionary());

        Dictionary<string, string> files = p_structure.GetFilesDictionary();
        string root = p_structure.GetHttpFilesRoot();
        countOfPendingRequests = files.Count;

        dispatcher.postMessage(MessageUnloadAssetBundles.Create());

        string assetBundle = p_structure.GetAssetBundle();
        if (string.IsNullOrEmpty(assetBundle) == false)
        {
            // The bundle holds the theme's objects: the files that are no texture, sound or layout.
            List<string> assetBundleFiles = new List<string>();
            foreach (KeyValuePair<string, string> file in files)
            {
                if (IsTexture(file.Key) == false && IsFx(file.Key) == false && IsMusic(file.Key) == false && IsLayout(file.Key) == false)
                {
                    assetBundleFiles.Add(file.Value);
                }
            }
            countOfPendingRequests++;
            dispatcher.postMessage(MessageDownloadAssetBundle.Create(new WWWIP(WWWIP.Type.TypeThemeFile, assetBundle, p_themeIdentifier, root),
                assetBundleFiles, p_www => OnRequestAnswered(true), p_www => OnRequestAnswered(false)));
        }

        foreach (KeyValuePair<string, string> file in files)
        {
            string id = file.Key;
            dispatcher.postMessage(MessageDownloadFile.Create(new WWWIP(WWWIP.Type.TypeThemeFile, file.Value, p_themeIdentifier, root),
                p_www => OnFileLoaded(id, p_www), p_www => OnRequestAnswered(false)));
        }
    }

    static bool IsTexture(string p_id)
    {
        return p_id.StartsWith("TILES_") || p_id.StartsWith(ThemeStructure.BACKGROUND_IMAGE_PREFIX);
    }

    static bool IsFx(string p_id)
    {
        return p_id.StartsWith("GAMEEVENT_FX_") || p_id.StartsWith(ThemeStructure.BACKGROUND_FX_PREFIX);
    }

    static bool IsMusic(string p_id)
    {
        return p_id.StartsWith(ThemeStructure.BACKGROUND_MUSIC_PREFIX);
    }

    static bool IsLayout(string p_id)
    {
        return p_id.StartsWith(ThemeStructure.LAYOUT_IDENTIFIER_PREFIX);
    }

    /// <summary>
    /// Reads the file while its WWW is still there: GlobalFilesBehaviour releases it after this
    /// call. A layout is named after its file, without the extension.
    /// </summary>
    private void OnFileLoaded(string p_id, WWWIP p_www)
    {
        bool success = true;
        if (IsTexture(p_id))
        {
            Texture2D texture = p_www.www.texture;
            texture.name = p_id;
            textures[p_id] = texture;
        }
        else if (IsFx(p_id))
        {
            fxs[p_id] = p_www.www.GetAudioClip(false);
        }
        else if (IsMusic(p_id))
        {
            musics[p_id] = p_www.www.GetAudioClip(false);
        }
        else if (IsLayout(p_id))
        {
            int number;
            int.TryParse(p_id.Substring(ThemeStructure.LAYOUT_IDENTIFIER_PREFIX.Length), out number);
            layouts[number] = new Pair<string, string>(System.IO.Path.GetFileNameWithoutExtension(p_www.InitialResourcePath), p_www.www.text);
        }
        else
        {
            // Objects come only from the theme's asset bundle.
            Object o = (p_www.assetBundle != null) ? p_www.assetBundle.LoadAsset(System.IO.Path.GetFileNameWithoutExtension(p_www.InitialResourcePath), typeof(GameObject)) : null;
            if (o != null)
            {
                objects[p_id] = o;
            }
            else
            {
                Debug.LogError("Theme object not found in the asset bundle: " + p_www.InitialResourcePath);
                success = false;
            }
        }
        OnRequestAnswered(success);
    }

    /// <summary>
    /// The last answer posts MessageThemeLoaded and, after a success while a game is set up,
    /// MessageUpdateObjectsUsingTheme so the game objects take the new textures.
    /// </summary>
    private void OnRequestAnswered(bool p_isSuccess)
    {
        if (p_isSuccess == false)
        {
            isFailed = true;
        }
        if (--countOfPendingRequests == 0)
        {
            MessageDispatcher.Instance.postMessage(MessageThemeLoaded.Create(!isFailed));
            if (!isFailed && MahjongManager.Instance.mahjongGrid != null)
            {
                MessageDispatcher.Instance.postMessage(MessageUpdateObjectsUsingTheme.Create());
            }
        }
    }

    public Texture GetTexture(string p_identifier)
    {
        Texture t;
        textures.TryGetValue(p_identifier, out t);
        return t;
    }

    public AudioClip GetFx(string p_identifier)
    {
        AudioClip clip;
        fxs.TryGetValue(p_identifier, out clip);
        return clip;
    }

    public AudioClip GetMusic(string p_identifier)
    {
        AudioClip clip;
        musics.TryGetValue(p_identifier, out clip);
        return clip;
    }

    public Object GetObject(string p_identifier)
    {
        Object o;
        objects.TryGetValue(p_identifier, out o);
        return o;
    }

    /// <summary>
    /// The layouts loaded so far, in number order: name first, description text second.
    /// </summary>
    public List<Pair<string, string>> GetLayouts()
    {
        return new List<Pair<string, string>>(layouts.Values);
    }

    public bool GetIntValue(string p_identifier, out int p_value)
    {
        return intValues.TryGetValue(p_identifier, out p_value);
    }

    public bool GetFloatValue(string p_identifier, out float p_value)
    {
        return floatValues.TryGetValue(p_identifier, out p_value);
    }

    public void FreeMemory()
    {
        textures.Clear();
        fxs.Clear();
        musics.Clear();
        objects.Clear();
        layouts.Clear();
        intValues.Clear();
        floatValues.Clear();
    }
}
