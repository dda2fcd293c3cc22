/*
 * Declares a class with no members.
 */
using UnityEngine;

namespace MazeRunner
{
    public class OutfitStats
    {
    }
}
