using UnityEngine;
using System.IO;

/// <summary>
/// File helpers. Every path may be a plain path or a "file://" address.
/// </summary>
public static class FilesUtils
{
    private static readonly string FILE_SCHEME = "file://";

    /// <summary>
    /// The local path of a plain path or of a "file://" address.
    /// </summary>
    private static string ToLocalPath(string p_path)
    {
        if (p_path.StartsWith(FILE_SCHEME))
            return p_path.Substring(FILE_SCHEME.Length);
        return p_path;
    }

    public static bool IsFileExists(string p_path)
    {
        return File.Exists(ToLocalPath(p_path));
    }

    /// <summary>
    /// The lines of the file, or null when it does not exist.
    /// </summary>
    public static string[] ReadFileAsStringArray(string p_path)
    {
        string path = ToLocalPath(p_path);
        if (!File.Exists(path))
            return null;
        return File.ReadAllLines(path);
    }

    /// <summary>
    /// Appends the texts as they are (no line end added); false when the file can't be written.
    /// </summary>
    public static bool AppendAllTextToFile(string[] p_texts, string p_path)
    {
        try
        {
            File.AppendAllText(ToLocalPath(p_path), string.Concat(p_texts));
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("Failed to append to " + p_path + ": " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Creates the folders leading to the file p_filePath.
    /// </summary>
    public static void CreateAllDirectoriesInPath(string p_filePath)
    {
        string folder = Path.GetDirectoryName(ToLocalPath(p_filePath));
        if (!string.IsNullOrEmpty(folder))
            Directory.CreateDirectory(folder);
    }

    public static void DeleteFile(string p_path)
    {
        string path = ToLocalPath(p_path);
        if (File.Exists(path))
            File.Delete(path);
    }

    public static void DeleteFolder(string p_path)
    {
        string path = ToLocalPath(p_path);
        if (Directory.Exists(path))
            Directory.Delete(path, true);
    }

    public static string ExtractFileName(string p_path)
    {
        return Path.GetFileName(p_path);
    }
}
