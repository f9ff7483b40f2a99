// Stand-in for UnityEngine.Resources: assets read from the Resources folder under
// Application.dataPath.
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// The asset at p_path (relative to Resources/, without extension) as p_type, or null when
        /// there is no such file.
        /// </summary>
        public static Object Load(string p_path, System.Type p_type)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(p_path));
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, Path.GetFileName(p_path) + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(p_path))
                    {
                        return AssetBundle.Build(Path.GetFileName(file), File.ReadAllBytes(file), p_type);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Frees the assets nothing uses: the garbage collector does it here.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
            System.GC.Collect();
        }
    }
}
