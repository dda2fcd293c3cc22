/*
 * Holds three inspector-set flags, one per rotation axis, and exposes them read-only through
 * properties. This class does nothing with them itself.
 */
using UnityEngine;

namespace MazeEngine
{
    public class HazardObstacleSnapSettings : MonoBehaviour
    {
        [SerializeField]
        private bool lockXRotation;

        [SerializeField]
        private bool lockYRotation;

        [SerializeField]
        private bool lockZRotation;

        public bool LockXRotation
        {
            get { return lockXRotation; }
        }

        public bool LockYRotation
        {
            get { return lockYRotation; }
        }

        public bool LockZRotation
        {
            get { return lockZRotation; }
        }
    }
}
