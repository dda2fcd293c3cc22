// Stand-in for Unity's Material and Shader: property values held in dictionaries; nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Shader shader;
        private readonly Dictionary<string, float> floats;
        private readonly Dictionary<string, Vector2> offsets;

        public Material(Shader shader)
        {
            this.shader = shader;
            floats = new Dictionary<string, float>();
            offsets = new Dictionary<string, Vector2>();
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            color = source.color;
            renderQueue = source.renderQueue;
        }

        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 2000;

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.GetValueOrDefault(name);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        /// <summary>
        /// Always true and sets nothing up, unlike Unity, which readies the pass for GL drawing and
        /// can fail.
        /// </summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        /// <summary>
        /// Any name gives a shader, made once and reused after that, unlike Unity, which gives null
        /// for a shader it does not have.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader))
            {
                shaders[name] = shader = new Shader { name = name };
            }
            return shader;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            globals[name] = value;
        }

        public static void SetGlobalColor(string name, Color value)
        {
            globals[name] = value;
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
            globals[name] = value;
        }
    }
}
