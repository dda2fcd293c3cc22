/*
 * Describes world bending over time through two functions of time.
 */
using UnityEngine;
using MazeRunner;

namespace MazeRunner
{
	public interface IWorldBendingAnimation
	{
		//integrated offset at time t 
		Vector2 GetOffset (float time);
		
		//distance of the maze build at time t
		float GetDistance (float time);
	}
}
