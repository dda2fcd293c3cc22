/*
 * Declares a MonoBehaviour, separate from the ErrorScreen types, whose Start callback takes no
 * action.
 */
using Sticky.Game;
using Sticky.Game.GameEvents;
using Sticky.Game.Trackings.EventArgs;
using UnityEngine;

namespace MazeRunner
{
	public class ErrorNoVideoToWatch : MonoBehaviour
	{
		public ErrorNoVideoToWatch () {}
		
		protected void Start ()
		{
		}
	}
}
