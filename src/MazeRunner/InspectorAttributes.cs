/*
 * Inspector hints of the game, read by the editor only: a picker of UIElement ids and one of music
 * tags.
 */
using UnityEngine;

namespace MazeRunner
{
	public class UIElementIDAttribute : PropertyAttribute
	{
	}

	public class MusicTagDropdownAttribute : PropertyAttribute
	{
	}
}
