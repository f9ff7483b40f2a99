// Stand-in for UnityEngine.AssetBundle: a zip file; an asset is a blank placeholder of the type
// asked, built from the entry of that name (Resources.Load builds its assets the same way).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private ZipArchive zip;

        internal static AssetBundle FromZip(byte[] p_data)
        {
            try
            {
                return new AssetBundle { zip = new ZipArchive(new MemoryStream(p_data), ZipArchiveMode.Read) };
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        /// <summary>
        /// The entry named p_name (its file name with or without extension, or its path), as a
        /// p_type; null when there is none or the bundle was unloaded.
        /// </summary>
        public Object LoadAsset(string p_name, Type p_type)
        {
            if (zip != null)
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (string.Equals(Path.GetFileNameWithoutExtension(entry.Name), p_name, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(entry.Name, p_name, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(entry.FullName, p_name, StringComparison.OrdinalIgnoreCase))
                    {
                        MemoryStream data = new MemoryStream();
                        using (Stream s = entry.Open())
                        {
                            s.CopyTo(data);
                        }
                        return Build(entry.Name, data.ToArray(), p_type);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Drops the bundle's data; assets already loaded stay.
        /// </summary>
        public void Unload(bool p_unloadAllLoadedObjects)
        {
            zip = null;
        }

        /// <summary>
        /// A p_type asset from the file p_fileName's bytes: a texture from a PNG, a clip from a WAV,
        /// a text, or a GameObject carrying the components whose type names the file lists one a
        /// line. A plain Object is built by the file's extension.
        /// </summary>
        internal static Object Build(string p_fileName, byte[] p_data, Type p_type)
        {
            string name = Path.GetFileNameWithoutExtension(p_fileName);
            string extension = Path.GetExtension(p_fileName).ToLowerInvariant();
            if (p_type == typeof(Object))
            {
                p_type = extension == ".png" ? typeof(Texture2D) : extension == ".wav" ? typeof(AudioClip) : extension == ".prefab" ? typeof(GameObject) : typeof(TextAsset);
            }
            if (p_type.IsAssignableFrom(typeof(Texture2D)))
            {
                Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false) { name = name };
                texture.LoadImage(p_data);
                return texture;
            }
            if (p_type == typeof(AudioClip))
            {
                return AudioClip.FromWav(name, p_data);
            }
            if (p_type == typeof(TextAsset))
            {
                return new TextAsset(Encoding.UTF8.GetString(p_data)) { name = name };
            }
            if (p_type == typeof(GameObject))
            {
                GameObject go = new GameObject(name, false);
                foreach (string line in Encoding.UTF8.GetString(p_data).Split('\n'))
                {
                    if (line.Trim().Length > 0)
                    {
                        Type component = FindType(line.Trim());
                        if (component != null)
                        {
                            go.AddComponent(component);
                        }
                        else
                        {
                            Debug.LogWarning("The referenced script (" + line.Trim() + ") on " + name + " is missing!");
                        }
                    }
                }
                return go;
            }
            return null;
        }

        private static Type FindType(string p_name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(p_name);
                if (t != null && typeof(Component).IsAssignableFrom(t))
                {
                    return t;
                }
            }
            return null;
        }
    }
}
