// Stand-in for Unity's Physics queries and RaycastHit: rays and capsule casts hit only the solid box colliders (see
// Colliders.cs) on the layers of the mask, the nearest first; a box that holds the start is not hit, as in Unity.
// A capsule is swept as the axis-aligned box around it.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        private const int DEFAULT_RAYCAST_LAYERS = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(origin, direction, out RaycastHit hitInfo, maxDistance, DEFAULT_RAYCAST_LAYERS);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Sweep(origin, origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Sweep(point1, point2, radius, direction, out hitInfo, maxDistance, layerMask);
        }

        // Moving the shape from point1 until it touches a box is a ray from point1 into the box grown by the shape.
        private static bool Sweep(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var dir = direction.normalized;
            var axis = point2 - point1;
            var lowest = new Vector3(Mathf.Min(axis.x, 0f), Mathf.Min(axis.y, 0f), Mathf.Min(axis.z, 0f)) - Vector3.one * radius;
            var highest = new Vector3(Mathf.Max(axis.x, 0f), Mathf.Max(axis.y, 0f), Mathf.Max(axis.z, 0f)) + Vector3.one * radius;
            float nearest = maxDistance;
            bool found = false;
            foreach (var box in BoxCollider.Solid(layerMask))
            {
                var bounds = box.WorldBounds;
                if (Enter(point1, dir, bounds.min - highest, bounds.max - lowest, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    found = true;
                    var middle = (point1 + point2) * 0.5f + dir * distance;
                    hitInfo.point = new Vector3(Mathf.Clamp(middle.x, bounds.min.x, bounds.max.x),
                        Mathf.Clamp(middle.y, bounds.min.y, bounds.max.y), Mathf.Clamp(middle.z, bounds.min.z, bounds.max.z));
                    hitInfo.collider = box;
                }
            }
            return found;
        }

        // The distance along the ray at which it enters the box; false if it misses or starts inside.
        private static bool Enter(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float distance)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            Slab(origin.x, dir.x, min.x, max.x, ref near, ref far);
            Slab(origin.y, dir.y, min.y, max.y, ref near, ref far);
            Slab(origin.z, dir.z, min.z, max.z, ref near, ref far);
            distance = near;
            return near >= 0f && near <= far;
        }

        // Narrows the stretch of the ray inside the box to where it lies between the box's faces across one axis.
        private static void Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (dir == 0f)
            {
                far = origin < min || origin > max ? float.NegativeInfinity : far;
                return;
            }
            float t1 = (min - origin) / dir;
            float t2 = (max - origin) / dir;
            near = Mathf.Max(near, Mathf.Min(t1, t2));
            far = Mathf.Min(far, Mathf.Max(t1, t2));
        }
    }
}
