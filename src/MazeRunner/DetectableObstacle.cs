/*
 * Marks a scene object as an obstacle with one Type and an array of Types, both set in the Unity
 * inspector and exposed read-only.
 */
using System;
using UnityEngine;

namespace MazeRunner
{
	public class DetectableObstacle : MonoBehaviour
	{
		public enum Type
		{
			CAR,
			PIPE,
			PLATFORM,
			WALL,
			DOOR,
			ROADBLOCK,
			METRO_BUFFER,
			METRO,
			CONTAINER,
			HIGHWAY_PILLAR,
			PUMPJACK,
			BUILDING,
			FALLING_DEBRIS,
			CRANK,
		}
		
		[SerializeField] private Type type;
		[SerializeField] private Type[] types;

		public Type ObstacleType { get { return type; } }
		/// <summary>
		/// Returns the serialized array itself, so a caller that changes its elements changes the
		/// component's data.
		/// </summary>
		public Type[] ObstacleTypes { get { return types; } }
	}
}
