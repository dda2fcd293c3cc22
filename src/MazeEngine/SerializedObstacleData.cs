/*
 * Describes one placed obstacle: its prefab's name, position, rotation, scale, an id, an extra
 * identifier and its behaviour data. The prefab itself is not stored. Prefab loads it from
 * Resources by name on every read, and ReassignPrefab only swaps that name. Constructors build
 * either from another record, or from a prefab plus transform values with given behaviour data or
 * defaults taken from the prefab.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MazeEngine
{
    [Serializable]
    public class SerializedObstacleData
    {
        [SerializeField]
        private string _prefabName;

        [SerializeField]
        private Vector3 _position;

        [SerializeField]
        private Quaternion _rotation;

        [SerializeField]
        private Vector3 _scale = new Vector3(1, 1, 1);

        [SerializeField]
        private int _id;

        [SerializeField]
        private ObstacleBehaviourData _behaviourData;

        [SerializeField]
        private int obstacleSpecificIdentifier;

        /// <summary>
        /// Copies every field except _id, which stays 0, and builds a new ObstacleBehaviourData
        /// from the source's data. Clone then copies the id.
        /// </summary>
        public SerializedObstacleData(SerializedObstacleData data)
        {
            _prefabName = data._prefabName;
            _position = data._position;
            _rotation = data._rotation;
            _scale = data._scale;
            _behaviourData = new ObstacleBehaviourData(data._behaviourData);
            obstacleSpecificIdentifier = data.obstacleSpecificIdentifier;
        }

        public SerializedObstacleData(GameObject prefab, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            _prefabName = prefab.name;
            _position = position;
            _rotation = rotation;
            _scale = scale;
            // Behaviour data starts from the defaults the prefab's behaviours declare. _id and
            // obstacleSpecificIdentifier keep 0.
            _behaviourData = new ObstacleBehaviourData(prefab);
        }

        public SerializedObstacleData(GameObject prefab,
                                      Vector3 position,
                                      Quaternion rotation,
                                      Vector3 scale,
                                      ObstacleBehaviourData data)
        {
            PrefabName = prefab.name;
            _position = position;
            _rotation = rotation;
            _scale = scale;
            // The given behaviour data is stored as passed, not copied.
            _behaviourData = data;
        }

        /// <summary>
        /// Returns null when no GameObject with that name is found under a Resources folder.
        /// </summary>
        public GameObject Prefab
        {
            get { return Resources.Load<GameObject>(PrefabName); }
            private set { _prefabName = value.name; }
        }

        public string PrefabName
        {
            get { return _prefabName; }
            set { _prefabName = value; }
        }

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public Quaternion Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public Vector3 Scale
        {
            get
            {
                // An all-zero scale, within Mathf.Approximately, reads as (1, 1, 1) so the
                // obstacle does not collapse to nothing.
                if (Mathf.Approximately(_scale.x, 0) && Mathf.Approximately(_scale.y, 0) && Mathf.Approximately(_scale.z, 0))
                    return Vector3.one;

                return _scale;
            }
            set { _scale = value; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public ObstacleBehaviourData behaviourData
        {
            get { return _behaviourData; }
            set { _behaviourData = value; }
        }

        public int ObstacleSpecificIdentifier
        {
            get { return obstacleSpecificIdentifier; }
            set { obstacleSpecificIdentifier = value; }
        }

        public SerializedObstacleData Clone()
        {
            return new SerializedObstacleData(this)
            {
                _id = _id
            };
        }

        public void ReassignPrefab(GameObject prefab)
        {
            PrefabName = prefab.name;
        }
    }
}
