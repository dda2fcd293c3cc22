/*
 * Declares an empty MonoBehaviour component with no fields, methods or behaviour of its own.
 */
using UnityEngine;

namespace MazeEngine
{
    public class ObstacleInspectorObject : MonoBehaviour
    {
    }
}
