/*
 * Checks the theme rules by calling the classes directly: parsing and validating theme
 * descriptions, the order in which the file loader tries locations, and the order of a cache's
 * layouts. Descriptions are built from REQUIRED, a map of field names to raw JSON text, which
 * Description wraps and Parse turns into a ThemeStructure. The loader tests post download messages
 * and advance the engine with RunUntil until a callback or observer records a result. Every folder
 * a test writes under a theme name with a GUID is deleted in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the themes: description parsing, the order the file locations are tried in, and the
/// layouts' order, by direct calls (the file loader runs on the engine stand-in's frames).
/// </summary>
[Collection("Engine")]
public class ThemeTests
{
    /// <summary>
    /// This mirrors the statistics tests' setup under another prefix; whichever class's static
    /// constructor runs first sets the folder, and the other leaves it as it is.
    /// </summary>
    static ThemeTests()
    {
        if (Environment.GetEnvironmentVariable("MAHJONG_DATA") == null)
        {
            string folder = Path.Combine(Path.GetTempPath(), "mahjong-theme-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("MAHJONG_DATA", folder);
        }
    }

    /// <summary>
    /// The smallest set of fields a valid description needs. Each value is raw JSON text that
    /// Description inserts as it stands.
    /// </summary>
    private static readonly Dictionary<string, string> REQUIRED = new Dictionary<string, string>
    {
        { "version", "1.5" },
        { "infos", "[{\"lang\": \"English\", \"name\": \"T\", \"desc\": \"D\"}]" },
        { "author_name", "\"A\"" },
        { "author_mail", "\"a@b.c\"" },
        { "http_files_root", "\"http://localhost/t/\"" },
        { "preview", "\"preview.jpg\"" },
        { "icon", "\"icon.png\"" },
        { "approx_size_in_kb", "10" },
        { "files", "[{\"id\": \"LAYOUT_1\", \"path\": \"a.txt\"}]" },
    };

    private static ThemeStructure Parse(string p_json)
    {
        JSONObject jo = new JSONObject();
        jo.BuildFromString(p_json);
        // The name "test" is passed as the theme name for every parsed description.
        return new ThemeStructure("test", jo);
    }

    private static string Description(Dictionary<string, string> p_fields)
    {
        List<string> fields = new List<string>();
        foreach (KeyValuePair<string, string> field in p_fields)
        {
            fields.Add("\"" + field.Key + "\": " + field.Value);
        }
        // For example, a map holding only version 1.5 gives {"theme description": {"version":
        // 1.5}}.
        return "{\"theme description\": {" + string.Join(", ", fields) + "}}";
    }

    [Fact]
    public void DescriptionIsValidOnlyWithEveryRequiredField()
    {
        // Each shipped theme must be valid, each of its LAYOUT_ files must parse as a layout, and
        // each must have exactly LAYOUT_COUNT_PER_THEME layouts.
        foreach (string theme in new[] { "asian", "halloween", "easter", "future", "wonderland", "christmas" })
        {
            string path = Application.streamingAssetsPath + "/themes/" + theme + "/theme_" + theme + "_description.json";
            ThemeStructure shipped = Parse(File.ReadAllText(path));
            Assert.True(shipped.isValid(), theme);
            int layouts = 0;
            foreach (KeyValuePair<string, string> file in shipped.GetFilesDictionary())
            {
                if (file.Key.StartsWith(ThemeStructure.LAYOUT_IDENTIFIER_PREFIX))
                {
                    layouts++;
                    Assert.True(new MahjongLayout().loadFromStringDescription(File.ReadAllText(Path.GetDirectoryName(path) + "/" + file.Value)), file.Value);
                }
            }
            Assert.Equal(GlobalUtils.LAYOUT_COUNT_PER_THEME, layouts);
        }

        ThemeStructure ts = Parse(Description(REQUIRED));
        Assert.True(ts.isValid());
        Assert.Equal(1.5f, ts.GetVersion());
        // Infos are keyed by language, and the entry's Key is the theme name in that language.
        Assert.Equal("T", ts.GetInfos()["English"].Key);
        Assert.Equal("a.txt", ts.GetFilesDictionary()["LAYOUT_1"]);

        // Removing any single required field makes the description invalid.
        foreach (string missing in REQUIRED.Keys)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>(REQUIRED);
            fields.Remove(missing);
            Assert.False(Parse(Description(fields)).isValid(), missing);
        }

        Dictionary<string, string> wrong = new Dictionary<string, string>(REQUIRED);
        // An author address without an @ fails, and so does a files list whose only entry is that
        // music file.
        wrong["author_mail"] = "\"nobody\"";
        Assert.False(Parse(Description(wrong)).isValid());
        wrong = new Dictionary<string, string>(REQUIRED);
        wrong["files"] = "[{\"id\": \"BACKGROUND_MUSIC_1\", \"path\": \"m.mp3\"}]";
        Assert.False(Parse(Description(wrong)).isValid());

        // Truncated JSON throws rather than giving an invalid structure.
        Assert.ThrowsAny<Exception>(() => Parse("{\"theme description\": "));
    }

    [Fact]
    public void DuplicatedIdsKeepTheFirstAndADuplicatedLanguageFails()
    {
        Dictionary<string, string> fields = new Dictionary<string, string>(REQUIRED);
        // When ids in files, intvalues or floatvalues repeat, the first value is kept and the
        // description stays valid.
        fields["files"] = "[{\"id\": \"LAYOUT_1\", \"path\": \"a.txt\"}, {\"id\": \"LAYOUT_1\", \"path\": \"b.txt\"}]";
        fields["intvalues"] = "[{\"k\": \"N\", \"v\": 1}, {\"k\": \"N\", \"v\": 2}]";
        fields["floatvalues"] = "[{\"k\": \"F\", \"v\": 0.5}, {\"k\": \"F\", \"v\": 2}]";
        ThemeStructure ts = Parse(Description(fields));
        Assert.True(ts.isValid());
        Assert.Equal("a.txt", ts.GetFilesDictionary()["LAYOUT_1"]);
        Assert.Equal(1, ts.GetIntValuesDictionary()["N"]);
        Assert.Equal(0.5f, ts.GetFloatValuesDictionary()["F"]);

        fields = new Dictionary<string, string>(REQUIRED);
        fields["infos"] = "[{\"lang\": \"English\", \"name\": \"T\"}, {\"lang\": \"English\", \"name\": \"U\"}]";
        // A language that appears twice in infos throws ArgumentException when parsed.
        Assert.Throws<ArgumentException>(() => Parse(Description(fields)));
    }

    /// <summary>
    /// The file loader and the toolbar it shows its progress on: those of the scene the in-process
    /// tests share.
    /// </summary>
    private static void BuildLoader()
    {
        Assert.NotEmpty(ToolbarScene.Objects);
    }

    private static void RunUntil(Func<bool> p_done)
    {
        // At most 100 rounds of dispatching messages and running a frame are allowed. The final
        // assertion then fails a load that never finished instead of leaving the test hanging.
        for (int i = 0; i < 100 && !p_done(); i++)
        {
            MessageDispatcher.Instance.dispatchMessages();
            Engine.Frame();
        }
        Assert.True(p_done());
    }

    private static string Write(string p_root, string p_theme, string p_file, string p_text)
    {
        // Returns the theme folder so the test can delete it afterwards; writing a second file
        // into the same root returns the same folder.
        string folder = p_root + "/themes/" + p_theme;
        Directory.CreateDirectory(folder);
        File.WriteAllText(folder + "/" + p_file, p_text);
        return folder;
    }

    private static string Load(string p_theme, string p_file)
    {
        string text = null;
        // The success callback stores the file's text, and the failure callback stores "failed",
        // so text stops being null either way.
        MessageDispatcher.Instance.postMessage(MessageDownloadFile.Create(new WWWIP(WWWIP.Type.TypeThemeFile, p_file, p_theme),
            p_www => text = p_www.www.text, p_www => text = "failed"));
        RunUntil(() => text != null);
        return text;
    }

    [Fact]
    public void LocationsAreTriedInOrderAndTheOneThatAnsweredIsTriedFirstNext()
    {
        BuildLoader();
        string theme = "order-" + Guid.NewGuid().ToString("N");
        List<string> folders = new List<string>();
        try
        {
            // a.txt exists in the data path and in the persistent path, and the data path answers.
            // c.txt exists only in the persistent path, which makes that path the last one to
            // answer.
            folders.Add(Write(Application.dataPath, theme, "a.txt", "bis"));
            folders.Add(Write(Application.persistentDataPath, theme, "a.txt", "downloaded"));
            Write(Application.persistentDataPath, theme, "c.txt", "downloaded");
            Assert.Equal("bis", Load(theme, "a.txt"));
            Assert.Equal("downloaded", Load(theme, "c.txt"));

            // The location that answered last is tried first, before the theme folder.
            folders.Add(Write(Application.streamingAssetsPath, theme, "b.txt", "first"));
            // b.txt is in both the streaming assets and the persistent folder. The persistent
            // folder answered last, so it is tried first and wins. missing.txt is in no location
            // and fails.
            Write(Application.persistentDataPath, theme, "b.txt", "downloaded");
            Assert.Equal("downloaded", Load(theme, "b.txt"));
            Assert.Equal("failed", Load(theme, "missing.txt"));
        }
        finally
        {
            // The persistent folder was added to the list once, so c.txt and b.txt are deleted
            // along with it.
            folders.ForEach(f => Directory.Delete(f, true));
        }
    }

    private class ThemeLoadedObserver : IMessageObserver
    {
        /// <summary>
        /// Stays null until a theme-loaded message arrives, which lets RunUntil wait on it.
        /// </summary>
        public bool? isSuccess;

        void IMessageObserver.OnMessage(IMessage p_msg)
        {
            isSuccess = ((MessageThemeLoaded)p_msg).isSuccess;
        }
    }

    [Fact]
    public void LayoutsAreInNumberOrderAndAnObjectOutsideTheBundleFailsTheLoad()
    {
        BuildLoader();
        ThemeLoadedObserver observer = new ThemeLoadedObserver();
        MessageDispatcher.Instance.attachObserver(observer, typeof(MessageThemeLoaded));
        string theme = "layouts-" + Guid.NewGuid().ToString("N");
        // In the theme folder, which is tried before the web address whatever the order has become.
        string folder = Write(Application.streamingAssetsPath, theme, "ten.txt", "X");
        try
        {
            Write(Application.streamingAssetsPath, theme, "two.txt", "XX");
            Write(Application.streamingAssetsPath, theme, "one.txt", "XXX");
            Write(Application.streamingAssetsPath, theme, "UI_ATLAS.prefab", "UIAtlas");
            Dictionary<string, string> fields = new Dictionary<string, string>(REQUIRED);
            // The ids are listed as 10, 2, 1. GetLayouts returns them by layout number, 1, 2, 10,
            // not in text order, which would put 10 before 2. Each layout's name is its file name
            // without the extension.
            fields["files"] = "[{\"id\": \"LAYOUT_10\", \"path\": \"ten.txt\"}, {\"id\": \"LAYOUT_2\", \"path\": \"two.txt\"}, {\"id\": \"LAYOUT_1\", \"path\": \"one.txt\"}]";
            fields["intvalues"] = "[{\"k\": \"BACKGROUND_IMAGES_COUNT\", \"v\": 3}]";
            // Creating the cache starts loading, and RunUntil waits for the theme-loaded message.
            ThemeStructureCache cache = new ThemeStructureCache(Parse(Description(fields)), theme);
            RunUntil(() => observer.isSuccess != null);

            Assert.True(observer.isSuccess);
            List<Pair<string, string>> layouts = cache.GetLayouts();
            Assert.Equal(new[] { "one", "two", "ten" }, layouts.ConvertAll(l => l.First));
            Assert.Equal("XXX", layouts[0].Second);
            int count;
            Assert.True(cache.GetIntValue("BACKGROUND_IMAGES_COUNT", out count));
            Assert.Equal(3, count);

            // The file loads, but an object is only taken from the theme's asset bundle.
            observer.isSuccess = null;
            // The prefab file is found in the folder, but UI_ATLAS is not accepted from a plain
            // file, so the load fails and GetObject returns null.
            fields["files"] = "[{\"id\": \"LAYOUT_1\", \"path\": \"one.txt\"}, {\"id\": \"UI_ATLAS\", \"path\": \"UI_ATLAS.prefab\"}]";
            cache = new ThemeStructureCache(Parse(Description(fields)), theme);
            RunUntil(() => observer.isSuccess != null);
            Assert.False(observer.isSuccess);
            Assert.Null(cache.GetObject("UI_ATLAS"));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
