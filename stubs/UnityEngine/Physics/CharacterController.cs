// Stand-in for Unity's CharacterController: Move shifts the transform freely, except that it collides only with box
// colliders below it (see Colliders.cs): a downward move stops on the top of the highest box under the capsule, which
// grounds the controller (isGrounded, CollisionFlags.Below) until the next Move.
using System.Linq;

namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        CollidedSides = 1,
        Above = 2,
        CollidedAbove = 2,
        Below = 4,
        CollidedBelow = 4
    }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public bool isGrounded { get; private set; }

        public CollisionFlags Move(Vector3 motion)
        {
            var position = transform.position + new Vector3(motion.x, 0f, motion.z);
            float bottom = center.y - height * 0.5f;
            float feet = position.y + bottom;
            float lowest = feet + motion.y;
            isGrounded = false;
            if (motion.y < 0f)
            {
                foreach (var bounds in BoxCollider.Solid(~0).Where(box => box.gameObject != gameObject).Select(box => box.WorldBounds))
                {
                    bool under = Mathf.Abs(position.x - bounds.center.x) < bounds.extents.x + radius
                        && Mathf.Abs(position.z - bounds.center.z) < bounds.extents.z + radius;
                    float top = bounds.max.y;
                    if (under && top <= feet + 1e-4f && top >= lowest)
                    {
                        lowest = top;
                        isGrounded = true;
                    }
                }
            }
            position.y = isGrounded ? lowest - bottom : position.y + motion.y;
            transform.position = position;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; }
        public Collider collider { get; }
        public Vector3 point { get; }
        public Vector3 normal { get; }
    }
}
