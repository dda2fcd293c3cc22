/*
 * Passes Unity's application callbacks on to code that is not a MonoBehaviour.
 */
using System;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils
{
	public class UnityCallbackService : MonoBehaviour, IService
	{
		public event Action<bool> OnApplicationPauseEvent = paused => { };

		private void OnApplicationPause(bool paused)
		{
			OnApplicationPauseEvent(paused);
		}
	}
}
