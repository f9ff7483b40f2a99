using UnityEngine;

/// <summary>
/// One file to fetch: what kind of file it is, where it may be found, and the WWW (or asset
/// bundle) that holds it once loaded.
/// </summary>
public class WWWIP
{
    public enum Type
    {
        TypeDummy,
        TypeThemeDescriptionFile,
        TypeThemeFile,
        TypeWebFile,
        TypeLocalMachineAbsolutePath,
    }

    public enum Location
    {
        /// <summary>
        /// The web address: the theme's files root followed by the file for theme files, the
        /// address itself for a web file.
        /// </summary>
        First,
        SomewhereInThemeFolder,
        SomewhereInThemeFolderBis,
        DownloadedFromWebInThemeFolder,
        SomewhereOnHardDrive,
    }

    public Type type
    {
        get;
        private set;
    }

    /// <summary>
    /// The theme the file belongs to; null for files that are not part of a theme.
    /// </summary>
    public string identifier
    {
        get;
        private set;
    }

    /// <summary>
    /// The path as given, the key the asset bundle file lists use.
    /// </summary>
    public string InitialResourcePath
    {
        get;
        private set;
    }

    public string AjustedResourcePath
    {
        get { return ReplaceSlashsWithBackslashsIfNeeded(InitialResourcePath); }
    }

    /// <summary>
    /// The address of the last WWW created by createWWWToLocalFile.
    /// </summary>
    public string finalResourcePath
    {
        get;
        private set;
    }

    public WWW www
    {
        get;
        private set;
    }

    /// <summary>
    /// Set when the file is served from an asset bundle already loaded.
    /// </summary>
    public AssetBundle assetBundle;

    public bool abortFileTransfert;

    private string httpFilesRoot;

    /// <summary>
    /// p_httpFilesRoot is the theme's web root, needed only for the First location of theme files.
    /// </summary>
    public WWWIP(Type p_type, string p_path, string p_identifier, string p_httpFilesRoot = null)
    {
        type = p_type;
        InitialResourcePath = p_path;
        identifier = p_identifier;
        httpFilesRoot = p_httpFilesRoot;
    }

    /// <summary>
    /// Where the file is looked for at p_location, null when the location does not apply to it.
    /// </summary>
    private string GetPathAt(Location p_location)
    {
        switch (p_location)
        {
        case Location.First:
            if (type == Type.TypeWebFile)
                return InitialResourcePath;
            if (type == Type.TypeThemeFile && httpFilesRoot != null)
                return httpFilesRoot + InitialResourcePath;
            return null;
        case Location.SomewhereInThemeFolder:
            return "file://" + ReplaceSlashsWithBackslashsIfNeeded(Application.streamingAssetsPath + "/themes/" + identifier + "/" + InitialResourcePath);
        case Location.SomewhereInThemeFolderBis:
            return "file://" + ReplaceSlashsWithBackslashsIfNeeded(Application.dataPath + "/themes/" + identifier + "/" + InitialResourcePath);
        case Location.DownloadedFromWebInThemeFolder:
            return "file://" + ReplaceSlashsWithBackslashsIfNeeded(Application.persistentDataPath + "/themes/" + identifier + "/" + InitialResourcePath);
        default:
            return "file://" + AjustedResourcePath;
        }
    }

    /// <summary>
    /// Starts loading the file from p_location; the previous WWW is released first. Returns null,
    /// with no WWW left, when the location does not apply.
    /// </summary>
    public WWW createWWWToLocalFile(Location p_location)
    {
        freeWWWMemory();
        string path = GetPathAt(p_location);
        if (path != null)
        {
            finalResourcePath = path;
            www = new WWW(path);
        }
        return www;
    }

    public void ForceNullWWW()
    {
        www = null;
    }

    public void freeWWWMemory()
    {
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }

    /// <summary>
    /// Windows players want backslashs in local paths; a leading "file://" is kept as it is.
    /// </summary>
    public static string ReplaceSlashsWithBackslashsIfNeeded(string p_path)
    {
        if (p_path != null && Application.platform == RuntimePlatform.WindowsPlayer)
        {
            bool hasScheme = p_path.StartsWith("file://");
            string path = (hasScheme ? p_path.Substring(7) : p_path).Replace('/', '\\');
            return hasScheme ? "file://" + path : path;
        }
        return p_path;
    }
}
