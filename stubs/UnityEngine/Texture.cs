// Stand-in for UnityEngine.Texture, Texture2D and TextureFormat: a texture's size, read from the
// PNG it is loaded from (the stand-in keeps no pixels, only those PNG bytes).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        private byte[] png;

        public Texture2D(int p_width, int p_height, TextureFormat p_format, bool p_mipmap)
        {
            width = p_width;
            height = p_height;
        }

        /// <summary>
        /// Loads a PNG: its size from the IHDR header. Anything else makes the 8x8 texture Unity
        /// shows for an image it cannot read, and false.
        /// </summary>
        internal bool LoadImage(byte[] p_data)
        {
            bool isPng = p_data != null && p_data.Length >= 24 && p_data[0] == 0x89 && p_data[1] == 'P' && p_data[2] == 'N' && p_data[3] == 'G';
            png = isPng ? p_data : null;
            width = isPng ? ReadBigEndian(p_data, 16) : 8;
            height = isPng ? ReadBigEndian(p_data, 20) : 8;
            return isPng;
        }

        /// <summary>
        /// The PNG the texture was loaded from; null when it holds none.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return png;
        }

        private static int ReadBigEndian(byte[] p_data, int p_offset)
        {
            return (p_data[p_offset] << 24) | (p_data[p_offset + 1] << 16) | (p_data[p_offset + 2] << 8) | p_data[p_offset + 3];
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    /// <summary>
    /// A text file asset.
    /// </summary>
    public sealed class TextAsset : Object
    {
        internal TextAsset(string p_text)
        {
            text = p_text;
        }

        public string text { get; private set; }
    }
}
