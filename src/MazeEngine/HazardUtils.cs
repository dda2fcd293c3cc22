/*
 * Extends segment data with a lazy depth-first walk of the segment tree.
 */
using System.Collections.Generic;

namespace MazeEngine
{
    public static class HazardUtils
    {
        /// <summary>
        /// Yields the segment itself first, then its descendants in the same stack order as
        /// Hazard's enumerator. A null segment yields nothing.
        /// </summary>
        public static IEnumerable<SerializedSegmentData> GetChildren(this SerializedSegmentData segment)
        {
            var nodesToCheck = new Stack<SerializedSegmentData>();

            if (segment != null)
            {
                nodesToCheck.Push(segment);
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
    }
}
