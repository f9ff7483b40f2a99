// Stand-in for UnityEngine.Mesh, MeshFilter, Renderer, MeshRenderer, Material and Shader: the
// geometry and material data the game builds (nothing draws it).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private int[] _triangles = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        /// <summary>
        /// In this stub, a UV array that was never set reads as null, and an array of any length is
        /// kept. Unity gives an empty array for a channel that was never set, and logs an error for
        /// an array whose length differs from the vertex count.
        /// </summary>
        public Vector2[] uv { get; set; }

        public Vector2[] uv2 { get; set; }

        public Vector3[] normals { get; set; }

        public Color32[] colors32 { get; set; }

        public Vector4[] tangents { get; set; }

        /// <summary>
        /// Refused, with an error, when an index is past the vertices, as Unity does.
        /// </summary>
        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set
            {
                // Only the range of each index is checked here. Unity also logs an error for an
                // index count that is not a multiple of 3.
                foreach (int index in value)
                {
                    if (index < 0 || index >= _vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + value.Length + ", VertexCount: " + _vertices.Length);
                        return;
                    }
                }
                _triangles = (int[])value.Clone();
            }
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _triangles = new int[0];
            uv = null;
            uv2 = null;
            normals = null;
            colors32 = null;
            tangents = null;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader p_shader)
        {
            shader = p_shader;
        }

        public Shader shader { get; private set; }

        public int renderQueue { get; set; }

        /// <summary>
        /// The colour "_Color".
        /// </summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string p_name, Color p_color)
        {
            colors[p_name] = p_color;
        }

        private Color GetColor(string p_name)
        {
            Color c;
            return colors.TryGetValue(p_name, out c) ? c : new Color();
        }

        public void SetTexture(string p_name, Texture p_texture)
        {
            textures[p_name] = p_texture;
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// The shader named p_name; with no renderer, any name stands for a shader.
        /// </summary>
        public static Shader Find(string p_name)
        {
            return new Shader { name = p_name };
        }
    }
}
