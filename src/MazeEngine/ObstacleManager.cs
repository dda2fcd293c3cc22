/*
 * Collects obstacle data registered at runtime and exposes the collection for enumeration.
 * ResetObstacles walks every registered obstacle, clearing its runtime data and then resetting
 * each of its resettable parts. In the editor, gizmos mark each obstacle's segment position in red
 * and its point on the connected path in green.
 */
using UnityEngine;
using System.Collections;
using SLinq;
using System.Collections.Generic;

namespace MazeEngine {
    public class ObstacleManager : MonoBehaviour, IEnumerable<ObstacleData> {

        private List<ObstacleData> _obstacles = new List<ObstacleData>();

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public IEnumerable<ObstacleData> obstacles {
            get { return _obstacles; }
        }

        public IEnumerator<ObstacleData> GetEnumerator() {
            return obstacles.GetEnumerator();
        }

        /// <summary>
        /// The obstacle is added without a duplicate check, so one registered twice is also reset
        /// twice.
        /// </summary>
        public void RegisterObstacle(ObstacleData obstacle) {
            _obstacles.Add(obstacle);
        }

        public void ResetObstacles() {
            foreach(var obstacle in obstacles) {
                obstacle.data.ResetRuntimeData();

                foreach(var resettable in obstacle.resettables) {
                    resettable.Reset();
                }
            }
        }

        void OnDrawGizmos() {
            foreach(var obstacle in obstacles) {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(obstacle.segment.Position, 5f);
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(obstacle.connectedPath.GetPosition(obstacle.curveTime), 2f);
            }
        }
    }
}
