using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
    /// <summary>
    /// Event dispatched when the game ends.
    /// </summary>
    public class GameEndedEvent : IEvent 
    {
    }
}
