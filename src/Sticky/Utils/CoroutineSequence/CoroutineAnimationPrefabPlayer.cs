/*
 * Spawns the prefab under this object, plays an Animation, then destroys the spawned copy once
 * playback ends.
 */
using UnityEngine;
using System.Collections;

namespace Sticky.Utils.CoroutineSequence
{
	public class CoroutineAnimationPrefabPlayer : CoroutineSequenceElement
	{
		[SerializeField] private GameObject prefab;

		public override IEnumerator RunImpl()
		{
			var loadedObject = Instantiate(prefab);
			loadedObject.transform.parent = transform;
			loadedObject.transform.Reset();
			loadedObject.transform.position = Vector3.up*1000;
			
			// Searches the spawned copy and all its children.
			var player = loadedObject.GetComponentInChildren<Animation>();
			if(player != null)
			{
				player.Play();
				// Waits one frame at a time until the default clip stops or reaches normalized
				// time 1.
				while(player != null && (player.isPlaying && player[player.clip.name].normalizedTime < 1.0f))
					yield return null;
			}
			
			Destroy(loadedObject);
		}
	}
}
