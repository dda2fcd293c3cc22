/*
 * Stores an obstacle's configurable values as a list of id-keyed entries, each serialized to bytes
 * by SerializedData, along with per-run timing values that are not serialized. SetData replaces an
 * existing entry with the same id or appends a new one. GetData decodes the first entry with that
 * id into the requested type. The prefab constructor seeds entries from the default value of each
 * dependency declared by the prefab's ObstacleBehaviour components.
 */
using System;
using System.Collections.Generic;
using SLinq;
using UnityEngine;

namespace MazeEngine
{
    [Serializable]
    public class ObstacleBehaviourData : ITimedBehaviourData
    {
        [SerializeField]
        private List<ObstacleBehaviourDataEntry> entries = new List<ObstacleBehaviourDataEntry>();

        public ObstacleBehaviourData()
        {
        }

        public ObstacleBehaviourData(ObstacleBehaviourData data) : this(data.entries)
        {
        }

        public ObstacleBehaviourData(IEnumerable<ObstacleBehaviourDataEntry> entries)
        {
            this.entries = entries.ToList();
        }

        /// <summary>
        /// Inactive children are included. If two behaviours declare the same id, the later one's
        /// default wins because SetData overwrites.
        /// </summary>
        public ObstacleBehaviourData(GameObject prefab)
        {
            var behaviours = prefab.GetComponentsInChildren<ObstacleBehaviour>(true);
            foreach (var behaviour in behaviours)
            {
                foreach (var dependency in behaviour.GetDependencies())
                {
                    SetData(dependency.ID, dependency.DefaultVal);
                }
            }
        }

        /// <summary>
        /// Set by either time-distance setter. Until then both getters return positive infinity, so
        /// a check such as distance &lt; 7 stays false.
        /// </summary>
        public bool TimeDistanceAvailable { get; private set; }

        public float PlayerTimeDistance
        {
            get { return TimeDistanceAvailable ? playerTimeDistance : float.PositiveInfinity; }
            // Setting one distance marks both available. After ResetRuntimeData and
            // PlayerTimeDistance = 3, PlayerTimeDistanceWithoutSprint reads 0, not infinity.
            set
            {
                TimeDistanceAvailable = true;
                playerTimeDistance = value;
            }
        }

        public float PlayerTimeDistanceWithoutSprint
        {
            get { return TimeDistanceAvailable ? playerTimeDistanceWithoutSprint : float.PositiveInfinity; }
            set
            {
                TimeDistanceAvailable = true;
                playerTimeDistanceWithoutSprint = value;
            }
        }

        private float playerTimeDistance;
        private float playerTimeDistanceWithoutSprint;

        public void ResetRuntimeData()
        {
            TimeDistanceAvailable = false;
            playerTimeDistance = 0f;
            playerTimeDistanceWithoutSprint = 0f;
        }

        public IEnumerable<ObstacleBehaviourDataEntry> Entries { get { return entries; } }

        public void SetData(string id, object dataObject)
        {
            // Null is rejected because a value's runtime type decides how it is encoded.
            if (dataObject == null)
                throw new ArgumentException("[ObstacleBehaviourData] 'dataObject' is not allowed to be null!");

            foreach (var entry in entries)
                if (entry.Id == id)
                {
                    entry.SetData(dataObject);
                    return;
                }

            entries.Add(new ObstacleBehaviourDataEntry(id, dataObject));
        }

        public T GetData<T>(string id, T defaultVal)
        {
            var result = GetData(typeof (T), id);

            // A missing id yields null and so defaultVal. An existing entry is decoded and cast to
            // T.
            return result == null ? defaultVal : (T) result;
        }

        public object GetData(Type type, string id)
        {
            foreach (var entry in entries)
                if (entry.Id == id)
                    return entry.GetData(type);

            return null;
        }
    }

    [Serializable]
    public class ObstacleBehaviourDataEntry
    {
        [SerializeField]
        private string id;

        [SerializeField]
        private SerializedData data;

        public ObstacleBehaviourDataEntry(string id, object data)
        {
            this.id = id;
            this.data = new SerializedData();
            this.data.SetData(data);
        }

        public string Id { get { return id; } }

        public void SetData(object dataObject)
        {
            data.SetData(dataObject);
        }

        public T GetData<T>()
        {
            return data.GetData<T>();
        }

        public object GetData(Type type)
        {
            return data.GetData(type);
        }
    }
}
