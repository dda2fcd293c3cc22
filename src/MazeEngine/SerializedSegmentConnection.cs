/*
 * Links a segment to a child segment in the hazard tree. It carries a path id supplied by the
 * creator and its own connection id.
 */
using System;
using UnityEngine;

namespace MazeEngine
{
    [Serializable]
    public class SerializedSegmentConnection : TreeDrawer<SerializedSegmentData>.TreeNodeConnection
    {
        [SerializeField]
        private SerializedSegmentData _node;

        [SerializeField]
        private string _pathUid;

        [SerializeField]
        private string _connectionUid;

        public SerializedSegmentConnection(string uid)
        {
            pathUid = uid;
            // Each constructed connection gets a fresh GUID that only this class can change.
            // Hazard reads a connection with no node as an open exit identified by this id.
            _connectionUid = Guid.NewGuid().ToString();
        }

        public SerializedSegmentData node
        {
            get { return _node; }
            set { _node = value; }
        }

        public string pathUid
        {
            get { return _pathUid; }
            set { _pathUid = value; }
        }

        public string connectionUid
        {
            get { return _connectionUid; }
            private set { _connectionUid = value; }
        }
    }
}
