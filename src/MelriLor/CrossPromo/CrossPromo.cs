/*
 * The cross-promotion widget, showing the studio's other games while its object is active: Pause
 * hides it, Resume shows it again.
 */
using UnityEngine;

namespace MelriLor.CrossPromo
{
	public class CrossPromo : MonoBehaviour
	{
		public void Pause()
		{
			gameObject.SetActive(false);
		}

		public void Resume()
		{
			gameObject.SetActive(true);
		}
	}
}
