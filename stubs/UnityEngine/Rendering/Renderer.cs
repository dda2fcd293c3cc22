// Stand-in for Unity's renderers: hold their materials, sorting and bones; draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] materials = new Material[0];
        private bool instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Bounds bounds
        {
            // A zero-size box at the object's position, unlike Unity, whose bounds enclose what
            // the renderer draws.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])materials.Clone(); }
            set
            {
                materials = (Material[])value.Clone();
                instanced = false;
            }
        }

        public Material material
        {
            get
            {
                if (materials.Length == 0 || materials[0] == null)
                {
                    return null;
                }
                if (!instanced)
                {
                    materials[0] = new Material(materials[0]) { name = materials[0].name + " (Instance)" };
                    instanced = true;
                }
                return materials[0];
            }
            set
            {
                if (materials.Length == 0)
                {
                    materials = new Material[1];
                }
                materials[0] = value;
                instanced = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
