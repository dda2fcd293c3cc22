/*
 * A button that exposes its root transform and its content transform.
 */
using UnityEngine;

namespace MazeRunner2
{
	public interface ILayoutedButton
	{
		Transform RootTransform { get; }
		Transform Content { get; }
	}
}
