// Stand-in for Unity's Collider, BoxCollider and SphereCollider: shape data. Physics collides only with box colliders:
// an enabled, non-trigger BoxCollider of an active object is a solid box, axis-aligned (its rotation is not applied).
// Triggers overlap as the axis-aligned boxes around the shapes (see CharacterController.cs).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The axis-aligned box around the shape in the world.
        internal abstract Bounds WorldBounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds
        {
            get
            {
                var scale = transform.lossyScale;
                var extent = Vector3.Scale(size, scale);
                return new Bounds(transform.position + Vector3.Scale(center, scale),
                    new Vector3(Mathf.Abs(extent.x), Mathf.Abs(extent.y), Mathf.Abs(extent.z)));
            }
        }

        // The solid boxes of the live scene on the layers of the mask.
        internal static IEnumerable<BoxCollider> Solid(int layerMask)
        {
            return FindObjectsOfType<BoxCollider>()
                .Where(box => box.enabled && !box.isTrigger && (layerMask & 1 << box.gameObject.layer) != 0);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds
        {
            get
            {
                var scale = transform.lossyScale;
                float size = radius * 2f * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                return new Bounds(transform.position, Vector3.one * size);
            }
        }
    }
}
