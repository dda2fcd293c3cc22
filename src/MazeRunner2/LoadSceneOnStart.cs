/*
 * MonoBehaviour with only an empty constructor; it loads nothing and has no Unity callbacks.
 */
using UnityEngine;

namespace MazeRunner2
{
	public class LoadSceneOnStart : MonoBehaviour
	{
		public LoadSceneOnStart()
		{

		}
	}
}
