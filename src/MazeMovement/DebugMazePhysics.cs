using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;
using MazeRuntime;
using MazeView = MazeMovement.MazeView;

namespace MazeMovement
{
    // Places the object directly at the target position, without any physics.
    public class DebugMazePhysics : MonoBehaviour
    {
        [SerializeField] private PositionProvider targetPosition;

        private void Update()
        {
           var data = targetPosition.Data;
           transform.position = data.position + data.laneOffset;
           transform.forward = data.forward;
        }
    }
}
