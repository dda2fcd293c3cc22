/*
 * The animation of a UI element. Play runs its default clip and, as a coroutine, lasts until the
 * animation stops playing.
 */
using System.Collections;
using UnityEngine;

namespace MazeRunner
{
	[RequireComponent(typeof(Animation))]
	public class UIElementAnimationSetting : MonoBehaviour , IUIElementSetting
	{
		[SerializeField]
		private string id = "animation";
		
		public string Id { get { return id; } }
		public Animation Animation { get { return GetComponent<Animation>(); } }
		
		
		public IEnumerator Play()
		{
			Animation.Play();
			while (Animation.isPlaying)
				yield return null;
		}
	}
}
