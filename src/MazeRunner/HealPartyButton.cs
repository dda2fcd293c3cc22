/*
 * Declares an empty MonoBehaviour with no fields or behavior of its own.
 */
using Sticky.Utils;
using UnityEngine;

namespace MazeRunner
{
	public class HealPartyButton : MonoBehaviour {
	}
}
