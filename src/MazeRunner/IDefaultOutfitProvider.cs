/*
 * Handles the default outfit for a given character; the method returns nothing.
 */
using UnityEngine;

namespace MazeRunner
{
	public interface IDefaultOutfitProvider
	{
		void GetOutfitFor (Character character);
	}
}
