/*
 * Extends SegmentPath with a change point and an input direction; Segment uses the direction to
 * order paths left, main, right. The first constructor copies an existing path and keeps its uid,
 * while the second builds a new path with a fresh uid.
 */
using UnityEngine;
using Sticky.Utils.Curves;
using System;
using MazeEngine;

namespace MazeRuntime {
    [Serializable]
    public class SideSegmentPath : SegmentPath {

        [SerializeField]
        private float _changePoint;
        [SerializeField]
        private CornerInputDirection _inputDirection;

        public SideSegmentPath(float changePoint, CornerInputDirection inputDirection, SegmentPath path)
            :base(path) {
            this.changePoint = changePoint;
            this.inputDirection = inputDirection;
        }

        public SideSegmentPath(float changePoint, CornerInputDirection inputDirection, Transform referenceTransform, CompoundCurve curve, bool deadEnd)
            : base(referenceTransform, curve, deadEnd) {

            this.changePoint = changePoint;
            this.inputDirection = inputDirection;
        }

        /// <summary>
        /// Read as progress along the main path when marking the branch position.
        /// </summary>
        public float changePoint {
            get { return _changePoint; }
            private set { _changePoint = value; }
        }
        public CornerInputDirection inputDirection {
            get { return _inputDirection; }
            private set { _inputDirection = value; }
        }
    }
}
