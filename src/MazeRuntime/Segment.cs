/*
 * Represents one maze segment in the world. It ties together a path container holding a main path
 * and side paths, an obstacle manager, a lane range, local-space bounds and spawn data. Position
 * and Direction read the main path's start point and start direction; setting them moves or turns
 * the transform so the main path starts there. Exits and CalculateAllPaths list paths in the order
 * left side paths, main path, right side paths, and Exits drops dead ends. RuntimeLength follows
 * connected segments to find the longest route, and gizmos show obstacles, direction, exits and
 * bounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Curves;
using Sticky.Utils.Services;
using MazeEngine;
using MazeRuntime;

namespace MazeRuntime {
    public class Segment : MonoBehaviour {

        [SerializeField]
        private SegmentPathContainer _pathContainer;
        [SerializeField]
        private ObstacleManager _obstacleManager;
        [SerializeField]
        private LaneRange _laneRange;
        [SerializeField]
        private bool respawnInThisSeg;
        [SerializeField]
        private Bounds _bounds;
        [SerializeField]
        private Transform defaultSpawnLocation;

        private SegmentPath[] _exits;

        /// <summary>
        /// Caches the transform lookup made by the Trans property.
        /// </summary>
        private Transform _trans;

        public Transform Trans {
            get {
                if (_trans == null) {
                    _trans = transform;
                }
                return _trans;
            }
        }

        public SegmentPathContainer PathContainer {
            get {
                return _pathContainer;
            }
            set {
                _pathContainer = value;
            }
        }

        public ObstacleManager ObstacleManager {
            get {
                return _obstacleManager;
            }
            set {
                _obstacleManager = value;
            }
        }

        public LaneRange LaneRange {
            get {
                return _laneRange;
            }
            set {
                _laneRange = value;
            }
        }

        public MazeTheme Theme { get; set; }
        public float Difficulty { get; set; }

        public Vector3 Position {
            get {
                return PathContainer.mainPath.beginPoint;
            }
            set {
                // Moves the transform by the difference between target and current start. For
                // example, a start at (1,0,0) and a target of (4,0,2) shift the transform by
                // (3,0,2).
                Trans.position += value - Position;
            }
        }

        public Vector3 Direction {
            get {
                return PathContainer.mainPath.GetDirection(0f);
            }
            set {
                // Turns only about world up through the start point, by the signed angle between
                // the flattened current and target directions. Any vertical part of the value is
                // therefore ignored.
                Trans.RotateAround(Position, Vector3.up, Sticky.Utils.Math.SignedAngle(Sticky.Utils.Math.FlattenY(Direction), Sticky.Utils.Math.FlattenY(value), Vector3.up));
            }
        }

        public bool RespawnInThisSeg {
            get { return respawnInThisSeg; }
        }

        public Transform DefaultSpawnLocation {
            get { return defaultSpawnLocation; }
        }

        public SegmentSpawnData SpawnData { get; set; }

        public int RuntimeID { get; set; }
        public string RuntimeHazardIdentifier { get; set; }
        public int RuntimeNodeIdentifier { get; set; }

        public float EntryDistance { get; set; }

        public Bounds Bounds {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public IEnumerable<SegmentPath> Exits {
            get {
                // In play mode the list is computed once and then cached, so later changes to
                // paths or dead-end flags are not picked up. In the editor it is rebuilt on every
                // read.
                if (_exits == null || !Application.isPlaying) {
                    _exits = new List<SegmentPath>(CalculateExits()).ToArray();
                }

                return _exits;
            }
        }

        public Vector3 GetSpawnPosition() {
            // SpawnData holds a position local to this transform and must be assigned before this
            // call.
            return Trans.TransformPoint(SpawnData.localPosition);
        }

        public bool Contains(Vector3 position) {
            var local = Trans.InverseTransformPoint(position);
            // Forcing y to the bounds' centre height makes this a horizontal test in local space,
            // so height never fails it.
            local.y = Bounds.center.y;
            return Bounds.Contains(local);
        }

        public float DistanceToCenter(Vector3 position) {
            var local = Trans.InverseTransformPoint(position);
            local.y = Bounds.center.y;
            // Like Contains, this ignores height, and the distance is measured in local units, so
            // the transform's scale affects it.
            return Vector3.Distance(Bounds.center, local);
        }

        public Vector3 ClampInsideBounds(Vector3 position) {
            // Each axis, including y, is clamped to the local bounds and the result is converted
            // back to world space. A point already inside comes back unchanged.
            var local = Trans.InverseTransformPoint(position);

            var localOut = local;
            if (localOut.x < Bounds.min.x) {
                localOut.x = Bounds.min.x;
            }
            if (localOut.y < Bounds.min.y) {
                localOut.y = Bounds.min.y;
            }
            if (localOut.z < Bounds.min.z) {
                localOut.z = Bounds.min.z;
            }

            if (localOut.x > Bounds.max.x) {
                localOut.x = Bounds.max.x;
            }
            if (localOut.y > Bounds.max.y) {
                localOut.y = Bounds.max.y;
            }
            if (localOut.z > Bounds.max.z) {
                localOut.z = Bounds.max.z;
            }

            return Trans.TransformPoint(localOut);
        }

        public SegmentPath GetPathById(string uid) {
            // Only exits are searched, so dead-end paths and unknown ids give null.
            foreach (var path in Exits) {
                if (path.uid == uid) {
                    return path;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the closest path. Assumes that <paramref name="pos"/> is inside the hazard.
        /// </summary>
        public SegmentPath GetClosestPath(Vector3 pos) {
            // Check if the object is within the influence of multiple paths
            // In that case, the closest path is the most likely next path
            float closestDistanceSqr = Mathf.Infinity;
            SegmentPath closestPath = null;

            foreach (var path in CalculateAllPaths()) {

                var referencePoint = path.GetPosition(pos);
                var distanceToPathSqr = (referencePoint - pos).sqrMagnitude;

                // Give main path priority over side paths
                if (path == PathContainer.mainPath) {
                    // The bias applies to squared distance. For example, main at 1.05 becomes 0.95
                    // and beats a side path at 1.0.
                    distanceToPathSqr -= 0.1f;
                }

                // The comparison is strict, so on a tie the earlier path in left, main, right
                // order wins.
                if (distanceToPathSqr < closestDistanceSqr) {
                    closestDistanceSqr = distanceToPathSqr;
                    closestPath = path;
                }
            }
            return closestPath;
        }

        /// <summary>
        /// Unlike Exits, this includes dead ends. Side paths whose direction is neither Left nor
        /// Right are never yielded.
        /// </summary>
        public IEnumerable<SegmentPath> CalculateAllPaths() {
            foreach (var sidePath in PathContainer.sidePaths) {
                if (sidePath.inputDirection == CornerInputDirection.Left) {
                    yield return sidePath;
                }
            }

            yield return PathContainer.mainPath;

            foreach (var sidePath in PathContainer.sidePaths) {
                if (sidePath.inputDirection == CornerInputDirection.Right) {
                    yield return sidePath;
                }
            }
        }

        /// <summary>
        /// Returns the longest exit length plus the length reached through each exit's connected
        /// segment. For example, an exit of 10 leading to a segment of length 5 gives 15, which
        /// beats a lone exit of 12. With no exits the result is 0.
        /// </summary>
        public float RuntimeLength() {
            float length = 0f;
            foreach (var path in CalculateExits()) {
                float pathLength = path.length;
                if (path.connectedSegment != null) {
                    pathLength += path.connectedSegment.RuntimeLength();
                }
                length = Mathf.Max(pathLength, length);
            }
            return length;
        }

        private IEnumerable<SegmentPath> CalculateExits() {
            foreach (var sidePath in PathContainer.sidePaths) {
                if (sidePath.inputDirection == CornerInputDirection.Left && !sidePath.deadEnd) {
                    yield return sidePath;
                }
            }

            if (!PathContainer.mainPath.deadEnd) {
                yield return PathContainer.mainPath;
            }

            foreach (var sidePath in PathContainer.sidePaths) {
                if (sidePath.inputDirection == CornerInputDirection.Right && !sidePath.deadEnd) {
                    yield return sidePath;
                }
            }
        }

        #region Mesh Combine Methods
        [ContextMenu("Meshcombine all children")]
        private void MeshCombine() {
        }

        [ContextMenu("Meshcombine all children (Preserve lightmap)")]
        private void MeshCombinePreserveLightmap() {
        }

        [ContextMenu("Enable child-renderers")]
        private void EnableRenderers() {
            // GetComponentsInChildren without includeInactive skips inactive children, so their
            // renderers stay as they are.
            foreach (var childRenderer in GetComponentsInChildren<Renderer>()) {
                childRenderer.enabled = true;
            }
        }

        #endregion

        /// <summary>
        /// A random colour is picked once per instance, so each segment keeps the same gizmo colour
        /// across redraws.
        /// </summary>
        private Color? color;

        void OnDrawGizmos() {
            if (!color.HasValue) {
                color = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1f);
            }
            Gizmos.color = color.Value;
            foreach (var obstacle in ObstacleManager) {
                // Obstacle positions are stored relative to this segment and converted to world
                // space before the line is drawn.
                Gizmos.DrawLine(Position, transform.TransformPoint(obstacle.serializedData.Position));
            }

            Gizmos.color = Color.red;
            Gizmos.DrawRay(Position, Direction);

            foreach (var exit in CalculateExits()) {
                Gizmos.color = Color.white;
                Gizmos.DrawRay(exit.endPoint, exit.endDirection);
            }

            // The bounds are local, so the cube is drawn under the segment's matrix, and the
            // matrix is then reset to identity.
            Gizmos.matrix = Trans.localToWorldMatrix;
            Gizmos.color = new Color(0, 1, 0, 0.2f);
            Gizmos.DrawCube(Bounds.center, Bounds.size);
            Gizmos.matrix = Matrix4x4.identity;
        }
    }
}
