using UnityEngine;

/// <summary>
/// Texture helpers.
/// </summary>
public static class TexturesUtils
{
    /// <summary>
    /// Fills p_texture with the image the finished download of p_wwwip holds.
    /// </summary>
    public static void loadContentIntoTexture(WWWIP p_wwwip, Texture2D p_texture)
    {
        p_wwwip.www.LoadImageIntoTexture(p_texture);
    }
}
