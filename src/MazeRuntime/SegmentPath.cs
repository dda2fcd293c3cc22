/*
 * Describes a path through a segment as a compound curve in a reference transform's local space,
 * plus a dead-end flag, a string uid and a runtime link to the next segment. Each query converts
 * between world and curve space through that transform. When the curve has no curves, queries fall
 * back to zero points, forward directions or time 0. Position and direction by progress first pass
 * the progress through the curve's Reparameterize.
 */
using UnityEngine;
using SLinq;
using Sticky.Utils.Curves;
using System;
using MazeEngine;

namespace MazeRuntime {
    [Serializable]
    public class SegmentPath {

        [SerializeField]
        private Transform _transform;
        [SerializeField]
        private CompoundCurve _curve;
        [SerializeField]
        private bool _deadEnd;
        [SerializeField]
        private string _uid;

        public SegmentPath(Transform referenceTransform, CompoundCurve curve, bool deadEnd)
            : this(referenceTransform, curve, deadEnd, Guid.NewGuid().ToString()) {
        }

        public SegmentPath(Transform referenceTransform, CompoundCurve curve, bool deadEnd, string uid) {
            transform = referenceTransform;
            this.curve = curve;
            this.deadEnd = deadEnd;
            this.uid = uid;
        }

        /// <summary>
        /// This copies transform, curve, dead-end flag and uid, but not connectedSegment.
        /// </summary>
        public SegmentPath(SegmentPath p) {
            transform = p.transform;
            curve = p.curve;
            deadEnd = p.deadEnd;
            uid = p.uid;
        }

        public Transform transform {
            get { return _transform; }
            private set { _transform = value; }
        }
        public CompoundCurve curve {
            get { return _curve; }
            set { _curve = value; }
        }
        public bool deadEnd {
            get { return _deadEnd; }
            private set { _deadEnd = value; }
        }
        public string uid {
            get { return _uid; }
            set { _uid = value; }
        }

        public string name {
            get {
                return curve.name;
            }
        }
        /// <summary>
        /// This auto-property has no SerializeField, so the link is set at runtime rather than
        /// saved with the path.
        /// </summary>
        public Segment connectedSegment { get; set; }

        public Vector3 endPoint {
            get {
                if (!curve.hasCurves) {
                    return Vector3.zero;
                }
                return transform.TransformPoint(curve.destination);
            }
        }

        public Vector3 endDirection {
            get {
                if (!curve.hasCurves) {
                    return Vector3.forward;
                }
                // Uses the curve's derivative at t = 1, turned into a world direction and
                // normalised to unit length.
                return transform.TransformDirection(curve.Derivative(1f)).normalized;
            }
        }

        public Vector3 beginPoint {
            get {
                if (!curve.hasCurves) {
                    return Vector3.zero;
                }
                return transform.TransformPoint(curve.origin);
            }
        }

        public Vector3 beginDirection {
            get {
                if (!curve.hasCurves) {
                    return Vector3.forward;
                }
                return transform.TransformDirection(curve.Derivative(0f)).normalized;
            }
        }

        public float length {
            get {
                // Only this member checks for a null curve, giving 0.
                return curve == null ? 0f : curve.length;
            }
        }

        public Vector3 GetPosition(float progress) {
            if (!curve.hasCurves) {
                return Vector3.forward;
            }
            float t = Reparameterize(progress);
            return transform.TransformPoint(curve.Evaluate(t));
        }

        public Vector3 GetPosition(Vector3 position) {
            if (!curve.hasCurves) {
                return Vector3.forward;
            }
            // The world position is moved into curve space, projected onto the curve, and the
            // closest point is returned in world space.
            var point = curve.ClosestPointOnCurve(transform.InverseTransformPoint(position));
            return transform.TransformPoint(point.curvePosition);
        }

        public Vector3 GetDirection(float progress) {
            if (!curve.hasCurves) {
                return Vector3.forward;
            }
            float t = Reparameterize(progress);
            return transform.TransformDirection(curve.Derivative(t)).normalized;
        }

        public float GetTime(Vector3 pos) {
            if (!curve.hasCurves) {
                return 0f;
            }
            var point = curve.ClosestPointOnCurve(transform.InverseTransformPoint(pos));
            // Returns the time the curve reports for the closest point, not a progress value
            // passed through Reparameterize.
            return point.curveTime;
        }

        private float Reparameterize(float progress) {
            if (!curve.hasCurves) {
                return progress;
            }
            return curve.Reparameterize(progress);
        }

        public void DrawGizmos(Color? color = null) {
            var oldGizmosMatrix = Gizmos.matrix;
            var oldPathColor = Gizmos.color;
            if (color.HasValue) {
                Gizmos.color = color.Value;
            }
            // The transform's matrix is combined with the current gizmo matrix, and the saved
            // matrix and colour are restored afterwards.
            Gizmos.matrix = transform.localToWorldMatrix * oldGizmosMatrix;
            if (curve != null) {
                curve.DrawGizmos();
            }
            Gizmos.matrix = oldGizmosMatrix;
            Gizmos.color = oldPathColor;

            if (!deadEnd) {
                var oldColor = Gizmos.color;
                // Open ends get a marker: a large red sphere if nothing is connected, a small
                // green one if something is.
                Gizmos.color = connectedSegment == null ? Color.red : Color.green;
                Gizmos.DrawSphere(endPoint, connectedSegment == null ? 0.5f : 0.15f);
                Gizmos.color = oldColor;
            }
        }
    }
}
