/*
 * Empty marker event; StartReviveLayerOnLoseAction switches to the game-over layer when it is
 * raised.
 */
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
    public class TutorialFinishLineEvent : IEvent
    {
    }
}
