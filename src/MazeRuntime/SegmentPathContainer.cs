/*
 * Holds a segment's main path and its side paths. The sidePaths setter copies the given sequence
 * into a new array. Its editor gizmo pass draws every path and a blue marker at each side path's
 * change point on the main path. The same pass gives a new Guid to any empty uid or any uid that
 * clashes with another path in the container.
 */
using UnityEngine;
using SLinq;
using System;
using System.Collections.Generic;
using MazeEngine;

namespace MazeRuntime {
    public class SegmentPathContainer : MonoBehaviour {

        [SerializeField]
        private SegmentPath _mainPath;
        [SerializeField]
        private SideSegmentPath[] _sidePaths;

        public SegmentPath mainPath {
            get {
                return _mainPath;
            }
            set {
                _mainPath = value;
            }
        }

        public IEnumerable<SideSegmentPath> sidePaths {
            get {
                return _sidePaths;
            }
            set {
                // Enumerates the value once into a new array, so later changes to the source
                // sequence do not affect it.
                _sidePaths = new List<SideSegmentPath>(value).ToArray();
            }
        }

        void OnDrawGizmos() {
            mainPath.DrawGizmos(Color.yellow);

            if (string.IsNullOrEmpty(mainPath.uid)) {
                mainPath.uid = Guid.NewGuid().ToString();
            }

            foreach (var path in sidePaths) {
                if (string.IsNullOrEmpty(path.uid)) {
                    path.uid = Guid.NewGuid().ToString();
                }
                // If two side paths share a uid, the first one checked gets a new one. After that
                // the second no longer collides and keeps its uid.
                if (path.uid == mainPath.uid || sidePaths.Any(sgp => sgp != path && sgp.uid == path.uid)) {
                    path.uid = Guid.NewGuid().ToString();
                }

                var oldColor = Gizmos.color;
                Gizmos.color = Color.blue;
                if (mainPath != null && path != null) {
                    // changePoint is used as progress along the main path, which marks where the
                    // side path branches off.
                    Gizmos.DrawSphere(mainPath.GetPosition(path.changePoint), 0.5f);
                }
                Gizmos.color = oldColor;
                if (path != null) {
                    path.DrawGizmos(null);
                }
            }
        }
    }
}
