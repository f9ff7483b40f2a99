// Stand-in for UnityEngine.Graphics and UnityEngine.RenderTexture: there is no renderer, so a
// blit draws nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture p_source, RenderTexture p_dest)
        {
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The render target; null is the screen.
        /// </summary>
        public static RenderTexture active { get; set; }
    }
}
