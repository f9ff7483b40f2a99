/*
 * Keeps one theme manager reachable through a static weak reference, with a fixed list of six
 * theme names and a description file for each. loadAvailableThemes fills that list and, until
 * SetIsFirstLoadingDone is called, picks the theme saved in UserPreferences (or the first listed
 * one) and starts loading it. Loading posts a download request through MessageDispatcher. The
 * success callback parses the JSON into a ThemeStructure and wraps it in a ThemeStructureCache,
 * which the getters then read. The null-checking getters return null, -1, false or zero until that
 * cache exists, and FreeMemory drops the cache along with the name tables.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class ThemeManager : MonoBehaviour
{
    /// <summary>
    /// Width and height of one cell of the symbol grid in UV units; ComputeUVForTile returns them
    /// as the z and w of its rectangle.
    /// </summary>
    public const float UV_SYMBOLS_U_INC = 0.107421875f;
    public const float UV_SYMBOLS_V_INC = 0.14648438f;
    /// <summary>
    /// Start U and V for each tile type, indexed by p_type from 0 to 7; both arrays must keep the
    /// same length, since ComputeUVForTile reads the same index from each.
    /// </summary>
    public static readonly float[] UV_SYMBOLS_U = {
		0, 0, 0, 0, 0 ,0.5371094f, 0,0.5371094f 

	};
    public static readonly float[] UV_SYMBOLS_V = {
		0, 0.8535156f, 0.70703125f, 0.5605469f, 0.4140625f, 0.4140625f, 0.26757812f, 0.26757812f
	};

    /// <summary>
    /// Builds a UV rectangle (x, y, width, height) for a tile: p_value is 1-based and moves one
    /// cell to the right per step. For p_type 1 and p_value 3, x = 0 + 0.107421875 * 2 = 0.21484375
    /// and y = 0.8535156. A p_type outside 0..7 throws IndexOutOfRangeException.
    /// </summary>
    public static Vector4 ComputeUVForTile(int p_type, int p_value)
    {
        float x = UV_SYMBOLS_U[p_type] + UV_SYMBOLS_U_INC * (p_value - 1);
        float y = UV_SYMBOLS_V[p_type];
        return new Vector4(x, y, UV_SYMBOLS_U_INC, UV_SYMBOLS_V_INC);
    }

    /// <summary>
    /// Set only by OnLoadThemeStructureFileDone and cleared by FreeMemory; it stays null until the
    /// first theme description has downloaded.
    /// </summary>
    ThemeStructureCache themeCache;

    /// <summary>
    /// Maps a lowercase theme name to its description file. LoadThemeStructureFile consults only
    /// this table, so a theme missing here fails to load even when availableThemes lists it.
    /// </summary>
    private Dictionary<string, string> existingThemeDescriptionFiles = new Dictionary<string, string>();
    /// <summary>
    /// Maps a theme name to a folder path that DeleteThemeFromDisk may remove; loadAvailableThemes
    /// clears it.
    /// </summary>
    private Dictionary<string, string> existingThemeFoldersDeletables = new Dictionary<string, string>();

    List<string> availableThemes = new List<string>();

    /// <summary>
    /// Once true, synchronizeThemeLists still posts its update message but no longer chooses or
    /// loads a theme.
    /// </summary>
    bool _isFirstLoadingDone = false;

    public Texture dummyTexture
    {
        get;
        private set;
    }

    public Texture whiteTexture
    {
        get;
        private set;
    }

    public Texture errorLoadingTexture
    {
        get;
        private set;
    }

    public Texture playerDefaultAvatarTexture
    {
        get;
        private set;
    }

    public bool isThemeLoaded
    {
        get;
        private set;
    }

    /// <summary>
    /// Needs a loaded theme, because themeCache is read here without a null check.
    /// </summary>
    public string GetThemeName()
    {
        return themeCache.themeIdentifier;
    }

    #region MEMORY_MANAGEMENT

    static System.WeakReference instance;
    private ThemeManager()
    {
        // Each construction replaces the shared weak reference, so Instance points at the newest
        // manager.
        instance = new System.WeakReference(this);

        existingThemeDescriptionFiles.Add("asian", "theme_asian_description.json");
        existingThemeDescriptionFiles.Add("halloween", "theme_halloween_description.json");
        existingThemeDescriptionFiles.Add("easter", "theme_easter_description.json");
        existingThemeDescriptionFiles.Add("future", "theme_future_description.json");
        existingThemeDescriptionFiles.Add("wonderland", "theme_wonderland_description.json");
        existingThemeDescriptionFiles.Add("christmas", "theme_christmas_description.json");
    }

    #endregion

    #region INITIALIZATION

    /// <summary>
    /// Each property is left null when its asset is not found under Resources.
    /// </summary>
    public void loadDefaultTextures()
    {
        dummyTexture = (Texture)Resources.Load("common/textures/dummy", typeof(Texture));
        whiteTexture = (Texture)Resources.Load("common/textures/white", typeof(Texture));
        errorLoadingTexture = (Texture)Resources.Load("common/textures/errorloading", typeof(Texture));
        playerDefaultAvatarTexture = (Texture)Resources.Load("common/textures/playerdefaultavatar", typeof(Texture));
    }

    /// <summary>
    /// Rebuilds the list in a fixed order, so "asian" is the fallback theme chosen in
    /// synchronizeThemeLists.
    /// </summary>
    public void loadAvailableThemes()
    {
        existingThemeFoldersDeletables.Clear();

        availableThemes.Clear();
        availableThemes.Add("asian");
        availableThemes.Add("halloween");
        availableThemes.Add("easter");
        availableThemes.Add("future");
        availableThemes.Add("wonderland");
        availableThemes.Add("christmas");

        // Must run after the list is filled, because it notifies listeners and may start loading a
        // theme picked from this list.
        synchronizeThemeLists();
    }

    public void SetIsFirstLoadingDone()
    {
        _isFirstLoadingDone = true;
    }

    public bool IsFirstLoadingDone()
    {
        return _isFirstLoadingDone;
    }

    private void synchronizeThemeLists()
    {
        // Posted on every call, even after the first loading is done.
        MessageDispatcher.Instance.postMessage(MessageListOfAvailableThemesUpdated.Create());

        if (_isFirstLoadingDone == false)
        {
            // The preference is lowercased so it can match list entries, which are all lowercase.
            string currentTheme = UserPreferences.GetCurrentTheme().ToLower();
            if (IsThemeListedInListOfExisting(currentTheme) == false)
            {
                // can't load the customized one, fall back to the first one available in our locally available themes
                if (availableThemes.Count > 0)
                {
                    // Example: a saved theme "summer" is not listed, so the first entry "asian" is
                    // written back to the preferences and loaded instead.
                    currentTheme = availableThemes[0];
                    if (IsThemeListedInListOfExisting(currentTheme))
                    {
                        UserPreferences.SetCurrentTheme(currentTheme);
                    }
                    else
                    {
                        Debug.LogError("There are no theme to load, this is a grave error that make the game unable to start.");
                    }
                }
                else
                {
                    Debug.LogError("Available themes count = 0 ! This is a grave error that make the game unable to start.");
                }
            }

            // Runs in every case, with the fallback name when one was found or the saved name
            // otherwise; the download starts only if existingThemeDescriptionFiles knows that
            // name.
            LoadTheme(currentTheme);
        }
    }

    /// <summary>
    /// The match is exact and case-sensitive, so callers must pass lowercase names.
    /// </summary>
    public bool IsThemeListedInListOfExisting(string p_themeNameLowerCase)
    {
        return availableThemes.Contains(p_themeNameLowerCase);
    }

    /// <summary>
    /// Returns the path of the deleted folder. It returns null, and touches nothing, when the theme
    /// is not listed or has no deletable folder entry.
    /// </summary>
    public string DeleteThemeFromDisk(string p_themeNameLowerCase)
    {
        string themePath = null;
        if (IsThemeListedInListOfExisting(p_themeNameLowerCase) && existingThemeFoldersDeletables.ContainsKey(p_themeNameLowerCase))
        {
            themePath = existingThemeFoldersDeletables[p_themeNameLowerCase];
            FilesUtils.DeleteFolder(themePath);
        }

        return themePath;
    }
    #endregion

    /// <summary>
    /// Looks up the theme's description file and posts a download request, so the result arrives
    /// later through the callbacks rather than as a return value. A null or unknown name calls
    /// p_onFailure(null) at once, which means failure handlers must accept null.
    /// </summary>
    public void LoadThemeStructureFile(string p_themeNameLowerCase, System.Action<WWWIP> p_onSuccess, System.Action<WWWIP> p_onFailure)
    {
        string themeDescriptionFilename = null;

        if (p_themeNameLowerCase != null && existingThemeDescriptionFiles.TryGetValue(p_themeNameLowerCase, out themeDescriptionFilename))
        {
            string filename = FilesUtils.ExtractFileName(themeDescriptionFilename);
            MessageDispatcher.Instance.postMessage(MessageDownloadFile.Create(new WWWIP(WWWIP.Type.TypeThemeDescriptionFile, filename, p_themeNameLowerCase), p_onSuccess, p_onFailure));
        }
        else if (p_onFailure != null)
        {
            p_onFailure(null);
        }
    }

    /// <summary>
    /// Exceptions from parsing or from the ThemeStructure constructor are logged and not rethrown.
    /// The caller gets null both in that case and when the structure fails isValid.
    /// </summary>
    public ThemeStructure BuildThemeStructureFromFile(WWWIP p_www)
    {
        ThemeStructure ts = null;
        JSONObject jo = new JSONObject();

        try
        {
            jo.BuildFromString(p_www.www.text);
            ts = new ThemeStructure(p_www.www.url, jo);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Exception while building jsonobject: " + e.ToString());
        }

        if (ts != null && ts.isValid())
        {
            Debug.Log("BuildThemeStructureFromFile succeed");
        }
        else
        {
            Debug.Log("BuildThemeStructureFromFile failed");
            ts = null;
        }

        return ts;
    }

    #region ASSET BUNDLES

    /// <summary>
    /// Starts an asynchronous load; themeCache changes only when OnLoadThemeStructureFileDone runs.
    /// </summary>
    public void LoadTheme(string p_themeNameLowerCase)
    {
        LoadThemeStructureFile(p_themeNameLowerCase, OnLoadThemeStructureFileDone, OnLoadThemeStructureFileFailed);
    }

    private void OnLoadThemeStructureFileFailed(WWWIP p_www)
    {
        Debug.LogError("Failed to download important file: " + ((p_www != null) ? p_www.AjustedResourcePath : string.Empty));
    }

    private void OnAssetBundleLoadingFailed(WWWIP p_www)
    {
        Debug.LogError("Failed to download important file: " + ((p_www != null) ? p_www.AjustedResourcePath : string.Empty));
    }

    /// <summary>
    /// Passes the download's identifier to the new cache. The ThemeStructure handed over is null
    /// when the file did not parse or validate.
    /// </summary>
    private void OnLoadThemeStructureFileDone(WWWIP p_www)
    {
        if (p_www != null)
        {
            ThemeStructure ts = BuildThemeStructureFromFile(p_www);
            themeCache = new ThemeStructureCache(ts, p_www.identifier);
            Debug.Log("OnLoadThemeStructureFileDone... ThemeCache created");
        }
        else
        {
            Debug.LogError("OnLoadThemeStructureFileDone parameter p_www is null !");
        }
    }

    #endregion

    #region GETTERS

    public Texture GetThemeTexture(string p_identifier)
    {
        Texture t = null;
        if (themeCache != null)
        {
            t = themeCache.GetTexture(p_identifier);
        }
        return t;
    }

    public UnityEngine.Object GetThemeObject(string p_identifier)
    {
        UnityEngine.Object o = null;
        if (themeCache != null)
        {
            o = themeCache.GetObject(p_identifier);
        }
        return o;
    }

    /// <summary>
    /// A linear search returns the first layout whose name equals p_layoutName, or -1 when none
    /// matches or no theme is loaded.
    /// </summary>
    public int GetThemeLayoutIndex(string p_layoutName)
    {
        int index = -1;
        if (themeCache != null)
        {
            List<Pair<string, string>> layouts = themeCache.GetLayouts();
            for (int i = 0, imax = layouts.Count; i < imax; ++i)
            {
                if (layouts[i].First == p_layoutName)
                {
                    index = i;
                    break;
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Unlike GetThemeLayoutIndex, this needs a loaded theme and an index from 0 to the layout
    /// count minus one; otherwise it throws.
    /// </summary>
    public string GetThemeLayoutName(int p_index_0)
    {
        return themeCache.GetLayouts()[p_index_0].First;
    }

    public string GetThemeLayoutDescription(int p_index_0)
    {
        return themeCache.GetLayouts()[p_index_0].Second;
    }

    public AudioClip GetThemeMusic(string p_identifier)
    {
        AudioClip m = null;
        if (themeCache != null)
        {
            m = themeCache.GetMusic(p_identifier);
        }
        return m;
    }

    public AudioClip GetThemeFx(string p_identifier)
    {
        AudioClip fx = null;
        if (themeCache != null)
        {
            fx = themeCache.GetFx(p_identifier);
        }
        return fx;
    }

    public string GetThemeIdentifier()
    {
        return themeCache.themeIdentifier;
    }

    /// <summary>
    /// p_value is 0 whenever no theme is loaded; otherwise the cache sets both it and the result.
    /// </summary>
    public bool GetIntValue(string p_identifier, out int p_value)
    {
        bool success = false;
        p_value = 0;
        if (themeCache != null)
        {
            success = themeCache.GetIntValue(p_identifier, out p_value);
        }
        return success;
    }

    public bool GetFloatValue(string p_identifier, out float p_value)
    {
        bool success = false;
        p_value = 0;
        if (themeCache != null)
        {
            success = themeCache.GetFloatValue(p_identifier, out p_value);
        }
        return success;
    }

    #endregion

    #region FREE_MEMORY

    /// <summary>
    /// The cache frees its own resources before its reference is dropped. The name tables and the
    /// list are cleared and then set to null.
    /// </summary>
    public void FreeMemory()
    {
        if (themeCache != null)
        {
            themeCache.FreeMemory();
            themeCache = null;
        }
        dummyTexture = null;
        whiteTexture = null;
        errorLoadingTexture = null;

        if (existingThemeFoldersDeletables != null)
        {
            existingThemeFoldersDeletables.Clear();
            existingThemeFoldersDeletables = null;
        }
        if (existingThemeDescriptionFiles != null)
        {
            existingThemeDescriptionFiles.Clear();
            existingThemeDescriptionFiles = null;
        }
        if (availableThemes != null)
        {
            availableThemes.Clear();
            availableThemes = null;
        }
    }
    #endregion

    /// <summary>
    /// Returns the manager held by the weak reference, or null once that object has been
    /// garbage-collected.
    /// </summary>
    public static ThemeManager Instance
    {
        get { return instance.Target as ThemeManager; }
    }
}
