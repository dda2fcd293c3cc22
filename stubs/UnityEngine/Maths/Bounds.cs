// Stand-in for Unity's Bounds: an axis-aligned box given by centre and size.
namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        /// <summary>
        /// Read-only in this stub, unlike Unity's Bounds, which also lets size, min and max be set.
        /// </summary>
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        public bool Intersects(Bounds bounds)
        {
            Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        public void Encapsulate(Bounds bounds)
        {
            Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
            Vector3 lo = new Vector3(Mathf.Min(aMin.x, bMin.x), Mathf.Min(aMin.y, bMin.y), Mathf.Min(aMin.z, bMin.z));
            Vector3 hi = new Vector3(Mathf.Max(aMax.x, bMax.x), Mathf.Max(aMax.y, bMax.y), Mathf.Max(aMax.z, bMax.z));
            extents = (hi - lo) * 0.5f;
            center = lo + extents;
        }
    }
}
