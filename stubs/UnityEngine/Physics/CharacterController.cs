// Stand-in for Unity's CharacterController and ControllerColliderHit: Move shifts the transform, colliding only with box
// colliders (see Colliders.cs). Sideways, the capsule stops at the face of a solid box that reaches above its step
// offset (CollisionFlags.Sides); a downward move stops on the top of the highest box under it, up to the step offset
// above the feet, which grounds the controller (isGrounded, CollisionFlags.Below) until the next Move. Each such contact,
// the ground stood on included, is told to the controller's object as OnControllerColliderHit. After the move, as Unity
// does, OnTriggerEnter and OnTriggerExit go to both objects when the controller, or a collider with a Rigidbody among its
// children, starts or stops overlapping a box or sphere collider, one of the two being a trigger; shapes overlap as the
// axis-aligned boxes around them.
using System.Collections.Generic;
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
        private HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public bool isGrounded { get; private set; }

        internal override Bounds WorldBounds
        {
            get { return new Bounds(transform.position + center, new Vector3(radius * 2f, height, radius * 2f)); }
        }

        public CollisionFlags Move(Vector3 motion)
        {
            var from = transform.position;
            var position = from + new Vector3(motion.x, 0f, motion.z);
            float bottom = center.y - height * 0.5f;
            float feet = position.y + bottom;
            float lowest = feet + motion.y;
            var flags = CollisionFlags.None;
            var hits = new List<ControllerColliderHit>();
            var boxes = BoxCollider.Solid(~0).Where(box => box.gameObject != gameObject).ToList();
            foreach (var box in boxes)
            {
                var bounds = box.WorldBounds;
                if (bounds.max.y > feet + stepOffset && bounds.min.y < feet + height && Over(position, bounds) && !Over(from, bounds))
                {
                    // Back out through the face the capsule came in by.
                    bool front = !Over(new Vector3(position.x, 0f, from.z), bounds);
                    var normal = front ? new Vector3(0f, 0f, Mathf.Sign(from.z - bounds.center.z)) : new Vector3(Mathf.Sign(from.x - bounds.center.x), 0f, 0f);
                    position = front
                        ? new Vector3(position.x, position.y, bounds.center.z + normal.z * (bounds.extents.z + radius))
                        : new Vector3(bounds.center.x + normal.x * (bounds.extents.x + radius), position.y, position.z);
                    hits.Add(new ControllerColliderHit(this, box, Inside(position + center, bounds), normal));
                    flags |= CollisionFlags.Sides;
                }
            }
            BoxCollider ground = null;
            if (motion.y < 0f)
            {
                foreach (var box in boxes)
                {
                    var bounds = box.WorldBounds;
                    float top = bounds.max.y;
                    if (Over(position, bounds) && top <= feet + stepOffset && top >= lowest)
                    {
                        lowest = top;
                        ground = box;
                    }
                }
            }
            isGrounded = ground != null;
            position.y = isGrounded ? lowest - bottom : position.y + motion.y;
            transform.position = position;
            if (isGrounded)
            {
                hits.Add(new ControllerColliderHit(this, ground, Inside(position + Vector3.up * bottom, ground.WorldBounds), Vector3.up));
                flags |= CollisionFlags.Below;
            }
            hits.ForEach(hit => gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver));
            Touch();
            return flags;
        }

        // Whether the capsule at the position stands over or in the box, seen from above.
        private bool Over(Vector3 position, Bounds bounds)
        {
            return Mathf.Abs(position.x - bounds.center.x) < bounds.extents.x + radius
                && Mathf.Abs(position.z - bounds.center.z) < bounds.extents.z + radius;
        }

        // The point of the box nearest to the given one.
        private static Vector3 Inside(Vector3 point, Bounds bounds)
        {
            return new Vector3(Mathf.Clamp(point.x, bounds.min.x, bounds.max.x), Mathf.Clamp(point.y, bounds.min.y, bounds.max.y),
                Mathf.Clamp(point.z, bounds.min.z, bounds.max.z));
        }

        // Sends the trigger messages of the overlaps begun and ended by the move.
        private void Touch()
        {
            var movers = GetComponentsInChildren<Collider>().Where(c => c.enabled && (c == this || c.GetComponent<Rigidbody>() != null));
            var others = FindObjectsOfType<Collider>().Where(c => c.enabled && !c.transform.IsChildOf(transform)).ToList();
            var now = new HashSet<(Collider, Collider)>(movers.SelectMany(mover => others
                .Where(other => (mover.isTrigger || other.isTrigger) && mover.WorldBounds.Intersects(other.WorldBounds))
                .Select(other => (mover, other))));
            foreach (var (mover, other) in now.Except(overlaps))
            {
                mover.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
                other.SendMessage("OnTriggerEnter", mover, SendMessageOptions.DontRequireReceiver);
            }
            // A collider destroyed, disabled or deactivated while overlapping gets no exit, as in Unity.
            foreach (var (mover, other) in overlaps.Except(now).Where(pair => pair.Item1 != null && others.Contains(pair.Item2)))
            {
                mover.SendMessage("OnTriggerExit", other, SendMessageOptions.DontRequireReceiver);
                other.SendMessage("OnTriggerExit", mover, SendMessageOptions.DontRequireReceiver);
            }
            overlaps = now;
        }
    }

    public class ControllerColliderHit
    {
        internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal)
        {
            this.controller = controller;
            this.collider = collider;
            this.point = point;
            this.normal = normal;
        }

        public CharacterController controller { get; }
        public Collider collider { get; }
        public Vector3 point { get; }
        public Vector3 normal { get; }
    }
}
