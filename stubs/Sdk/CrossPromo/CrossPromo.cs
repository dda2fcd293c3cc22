/*
 * Stand-in for the cross-promotion SDK's widget: no other games are fetched or shown; the widget is
 * shown while its object is active. Pause hides it, Resume shows it again.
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
