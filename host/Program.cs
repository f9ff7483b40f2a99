using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then reads typed commands one a line from standard input and runs
/// frames until quit, Application.Quit or the end of input. See the README for the commands.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.LoadScene(Scene.Build);
        string line;
        while (!Engine.IsQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length > 0)
                {
                    Run(words, line);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("command failed: " + line + ": " + e.Message);
            }
        }
    }

    private static void Run(string[] p_words, string p_line)
    {
        switch (p_words[0])
        {
            case "frames":
                Frames(int.Parse(p_words[1]));
                break;
            case "wait":
                for (int i = (int)(Number(p_words[1]) * 30); i > 0 && !Engine.IsQuit; i--)
                {
                    Engine.Frame();
                    Thread.Sleep(1000 / 30);
                }
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(p_words[1]), Number(p_words[2]), 0);
                Frames(1);
                break;
            case "click":
                Click(new Vector3(Number(p_words[1]), Number(p_words[2]), 0));
                break;
            case "tile":
                Click(ScreenPosition(MahjongManager.Instance.tilesWorldCenterCache[int.Parse(p_words[1])]));
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p_words[1]));
                Frames(1);
                break;
            case "send":
                if (p_words.Length > 3)
                {
                    Find(p_words[1]).SendMessage(p_words[2], Argument(p_words[3]));
                }
                else
                {
                    Find(p_words[1]).SendMessage(p_words[2]);
                }
                break;
            case "press":
                GameObject button = Find(p_words[1]);
                UIEventListener.Get(button).onClick(button);
                break;
            case "slide":
                Find(p_words[1]).GetComponent<UISlider>().sliderValue = Number(p_words[2]);
                break;
            case "type":
                string[] parts = p_line.Trim().Split(' ', 3);
                Find(parts[1]).GetComponent<UILabel>().text = parts.Length > 2 ? parts[2] : string.Empty;
                break;
            case "show":
                Show();
                break;
            case "board":
                Board();
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown command: " + p_line);
                break;
        }
    }

    private static float Number(string p_text)
    {
        return float.Parse(p_text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A message argument: an int or a float when it reads as one, else the text.
    /// </summary>
    private static object Argument(string p_text)
    {
        int i;
        float f;
        if (int.TryParse(p_text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
        {
            return i;
        }
        if (float.TryParse(p_text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
        {
            return f;
        }
        return p_text;
    }

    private static void Frames(int p_count)
    {
        for (int i = 0; i < p_count && !Engine.IsQuit; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Moves the mouse to p_position and presses the left button: one frame with the button down,
    /// one with it up.
    /// </summary>
    private static void Click(Vector3 p_position)
    {
        Input.mousePosition = p_position;
        Input.PressMouseButton(0);
        Frames(2);
    }

    /// <summary>
    /// The named GameObject, an active one first.
    /// </summary>
    private static GameObject Find(string p_name)
    {
        List<GameObject> found = Engine.AllGameObjects.Where(go => go.name == p_name).ToList();
        if (found.Count == 0)
        {
            throw new ArgumentException("no GameObject named " + p_name);
        }
        return found.FirstOrDefault(go => go.activeInHierarchy) ?? found[0];
    }

    /// <summary>
    /// Projects a world point to screen pixels through the game camera, as the tile picking does.
    /// </summary>
    private static Vector3 ScreenPosition(Vector3 p_world)
    {
        Camera camera = Find("GameCamera").GetComponent<Camera>();
        Matrix4x4 viewport = Matrix4x4.identity;
        viewport.m00 = viewport.m03 = Screen.width / 2;
        viewport.m11 = viewport.m13 = Screen.height / 2;
        return (viewport * (camera.projectionMatrix * camera.worldToCameraMatrix)).MultiplyPoint(p_world);
    }

    /// <summary>
    /// Prints each active panel with its active labels (and their color when not white) and shown
    /// textures, each sound and particle system playing, then the bottom information line.
    /// </summary>
    private static void Show()
    {
        GameObject bottom = Find("bottomInformationLine");
        foreach (GameObject go in Engine.AllGameObjects.ToList())
        {
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel != null && go.activeInHierarchy && go != bottom)
            {
                Console.WriteLine("panel " + go.name + " alpha " + panel.alpha.ToString("0.00", CultureInfo.InvariantCulture));
                foreach (UILabel label in go.GetComponentsInChildren<UILabel>())
                {
                    if (label.gameObject.activeInHierarchy)
                    {
                        Color c = label.color;
                        Console.WriteLine("  " + label.gameObject.name + ": " + label.text + (c.r < 1f || c.g < 1f || c.b < 1f
                            ? string.Format(CultureInfo.InvariantCulture, " (color {0:0.00} {1:0.00} {2:0.00})", c.r, c.g, c.b) : string.Empty));
                    }
                }
                foreach (UITexture texture in go.GetComponentsInChildren<UITexture>())
                {
                    if (texture.gameObject.activeInHierarchy && texture.mainTexture != null)
                    {
                        Console.WriteLine("  " + texture.gameObject.name + ": texture " + texture.mainTexture.name);
                    }
                }
            }
        }
        // What the audio device and the renderer would play
        foreach (GameObject go in Engine.AllGameObjects.ToList())
        {
            AudioSource source = go.GetComponent<AudioSource>();
            if (source != null && go.activeInHierarchy && source.isPlaying)
            {
                Console.WriteLine("sound " + go.name + ": " + source.clip.name);
            }
            ParticleSystem particles = go.GetComponent<ParticleSystem>();
            if (particles != null && go.activeInHierarchy && particles.particleCount > 0)
            {
                Console.WriteLine("particles " + go.name);
            }
        }
        Console.WriteLine("bottom line: " + (bottom.activeInHierarchy ? bottom.GetComponent<UILabel>().text : string.Empty));
    }

    /// <summary>
    /// Prints each remaining tile: index, type, value, grid x, y, z, its centre on screen and what
    /// is shown on it (hovered, selected, advice, the rest count badge); then the count of shadow
    /// quads drawn.
    /// </summary>
    private static void Board()
    {
        MahjongGrid grid = MahjongManager.Instance.mahjongGrid;
        if (grid == null)
        {
            Console.WriteLine("no board");
            return;
        }
        // A shown badge's quad is centred 2 units in front of its tile's centre
        List<Vector3> badges = new List<Vector3>();
        foreach (GameObject go in Engine.AllGameObjects)
        {
            if (go.name == "dynamic rest count" && go.activeInHierarchy)
            {
                Vector3[] quad = go.GetComponent<MeshFilter>().mesh.vertices;
                badges.Add((quad[0] + quad[3]) * 0.5f);
            }
        }
        for (int i = 0; i < grid.getCountOfTiles(); i++)
        {
            if (!grid.isTileAssociated(i))
            {
                Vector3 centre = MahjongManager.Instance.tilesWorldCenterCache[i];
                Vector3 screen = ScreenPosition(centre);
                bool badge = badges.Exists(b => Mathf.Abs(b.x - centre.x) + Mathf.Abs(b.y - centre.y) + Mathf.Abs(b.z + 2 - centre.z) < 0.1f);
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "tile {0} type {1} value {2} x {3} y {4} z {5} screen {6:0} {7:0}",
                    i, grid.getTypeOfTileAt(i), grid.getValueOfTileAt(i),
                    grid.getXOfTileAt(i), grid.getYOfTileAt(i), grid.getZOfTileAt(i), screen.x, screen.y)
                    + (grid.isTilePartiallySelected(i) ? " hovered" : "") + (grid.isTileFullySelected(i) ? " selected" : "")
                    + (grid.isTileAdvice(i) ? " advice" : "") + (badge ? " badge" : ""));
            }
        }
        // Unused quads of the shadow mesh collapse onto one vertex
        int[] triangles = Find("Static shadows").GetComponent<MeshFilter>().mesh.triangles;
        Console.WriteLine("shadow quads " + Enumerable.Range(0, triangles.Length / 6).Count(q => triangles[6 * q] != triangles[6 * q + 1]));
    }
}
