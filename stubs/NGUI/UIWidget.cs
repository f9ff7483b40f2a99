// Stand-in for the NGUI widgets UIWidget, UILabel, UISprite and UITexture: what they show, kept
// (nothing is drawn).
using UnityEngine;

/// <summary>
/// Base of the NGUI widgets: a colour and its alpha.
/// </summary>
public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

/// <summary>
/// A text; null is kept as an empty text, as NGUI does.
/// </summary>
public class UILabel : UIWidget
{
    private string _text = string.Empty;

    public string text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }
}

/// <summary>
/// A sprite of an atlas, by name.
/// </summary>
public class UISprite : UIWidget
{
    public string spriteName;
}

/// <summary>
/// A widget showing a texture.
/// </summary>
public class UITexture : UIWidget
{
    public Texture mainTexture;
}
