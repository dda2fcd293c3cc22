/*
 * Holds a hazard asset: a tree of serialized segments under one root segment, plus difficulty,
 * entry and exit themes, and a validity flag. Enumerating the hazard walks that tree depth-first
 * from the root, and the obstacle count, exit IDs and obstacle sorting all build on that walk.
 * Conversion to runtime segment data passes on the root segment, exit theme, difficulty and asset
 * name. The start distance is zero unless ConvertWithTime is called directly.
 */
using System.Collections;
using System.Collections.Generic;
using MazeEngine.EditorStuff;
using MazeRuntime;
using UnityEngine;

namespace MazeEngine
{
    public class Hazard : ConvertibleScriptableObject<RuntimeSegmentData>, IEnumerable<SerializedSegmentData>
    {
        [SerializeField]
        private bool _validated;

        [SerializeField]
        private float _difficulty;

        [SerializeField]
        private SerializedSegmentData _segment;

        [SerializeField]
        private MazeTheme _entryTheme;

        [SerializeField]
        private MazeTheme _exitTheme;

        [SerializeField]
        private MazeThemeLabel _themeLabel;

        /// <summary>
        /// Private; code builds instances through Create.
        /// </summary>
        private Hazard()
        {
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool validated
        {
            get { return _validated; }
        }

        public float Difficulty
        {
            get { return _difficulty; }
            set { _difficulty = value; }
        }

        public SerializedSegmentData SerializedSegment
        {
            get { return _segment; }
            set { _segment = value; }
        }

        public MazeTheme EntryTheme
        {
            get { return _entryTheme; }
            set { _entryTheme = value; }
        }

        public MazeTheme ExitTheme
        {
            get { return _exitTheme; }
            set { _exitTheme = value; }
        }
        public MazeThemeLabel ThemeLabel
        {
            get { return _themeLabel; }
            set { _themeLabel = value; }
        }

        /// <summary>
        /// Returning this goes through Hazard's own implicit operator, the more specific
        /// conversion, so the result comes from ConvertWithTime with a start distance of 0.
        /// </summary>
        public override RuntimeSegmentData Convert()
        {
            return this;
        }

        public void MarkValid()
        {
            _validated = true;
        }

        public void MarkInvalid()
        {
            _validated = false;
        }

        public int GetNumberOfObstaclesOfTypeExact<T>()
        {
            return GetNumberOfObstaclesOfTypeExact(typeof (T));
        }

        /// <summary>
        /// Counts obstacles, not components: an obstacle adds one when its prefab holds the type on
        /// itself or any child, inactive ones included. Obstacles whose prefab fails to load by
        /// name are skipped.
        /// </summary>
        public int GetNumberOfObstaclesOfTypeExact(System.Type type)
        {
            var count = 0;

            foreach (var child in this)
            {
                foreach (var obstacle in child.obstacles)
                {
                    if (obstacle.Prefab != null &&
                        obstacle.Prefab.GetComponentInChildren(type, true) != null)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        public static Hazard Create()
        {
            return CreateInstance<Hazard>();
        }

        /// <summary>
        /// Pre-order walk using a stack: the root comes first, then the most recently pushed child,
        /// so for connections [A, B] node B is visited before A. No visited set is kept.
        /// Connections with no node are open exits and are not followed.
        /// </summary>
        public IEnumerator<SerializedSegmentData> GetEnumerator()
        {
            var nodesToCheck = new Stack<SerializedSegmentData>();

            if (SerializedSegment != null)
            {
                nodesToCheck.Push(SerializedSegment);
            }

            while (nodesToCheck.Count > 0)
            {
                var node = nodesToCheck.Pop();

                yield return node;

                foreach (var connection in node.connections)
                {
                    if (connection.node != null)
                        nodesToCheck.Push(connection.node);
                }
            }
        }

        /// <summary>
        /// Delegates to the root's recursive length, and returns 0 when the hazard has no root
        /// segment.
        /// </summary>
        public float AverageHazardLength()
        {
            if (SerializedSegment == null)
                return 0f;

            return SerializedSegment.GetLengthRecursive();
        }

        /// <summary>
        /// Counts by walking GetExitIDs, so it equals the number of open connections in the tree.
        /// </summary>
        public int ExitCount()
        {
            var count = 0;

            foreach (var id in GetExitIDs())
            {
                count++;
            }

            return count;
        }

        /// <summary>
        /// An exit is any connection whose node is null. Its connectionUid is yielded in the order
        /// the tree walk visits segments.
        /// </summary>
        public IEnumerable<string> GetExitIDs()
        {
            foreach (var segment in this)
            {
                foreach (var connection in segment.connections)
                {
                    if (connection.node == null)
                        yield return connection.connectionUid;
                }
            }
        }

        /// <summary>
        /// The name passed on is the asset name from UnityEngine.Object.
        /// </summary>
        public static RuntimeSegmentData ConvertWithTime(Hazard h, float startDistance)
        {
            return new RuntimeSegmentData(h.SerializedSegment, h.ExitTheme, h.Difficulty, h.name, startDistance);
        }

        /// <summary>
        /// Walks the same tree through HazardUtils.GetChildren, which includes the root, and sorts
        /// each segment's obstacles.
        /// </summary>
        public void SortObstacles()
        {
            if (_segment == null)
                return;

            foreach (var child in _segment.GetChildren())
                child.SortObstacles();
        }

        public static implicit operator RuntimeSegmentData(Hazard h)
        {
            return ConvertWithTime(h, 0f);
        }
    }
}
