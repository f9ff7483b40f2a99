// Stand-in for UnityEngine.Object: the base of every engine object, with its name.
namespace UnityEngine
{
    /// <summary>
    /// Base of GameObjects, components and assets.
    /// </summary>
    public class Object
    {
        private string _name = string.Empty;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Keeps p_target across scene loads. The stand-in loads one scene only, so every object
        /// lives until the end.
        /// </summary>
        public static void DontDestroyOnLoad(Object p_target)
        {
        }

        /// <summary>
        /// Frees an asset. The stand-in's textures are plain managed memory, which the garbage
        /// collector frees, so there is nothing to do.
        /// </summary>
        public static void Destroy(Object p_target)
        {
        }
    }
}
