/*
 * Destroys its game object a set delay after Run is called.
 */
using UnityEngine;

namespace Sticky.Utils
{
	public class WaitAndDestroy : MonoBehaviour
	{
		[SerializeField]
		private float delay = 1f;

		public void Run()
		{
			Destroy(gameObject, delay);
		}
	}
}
