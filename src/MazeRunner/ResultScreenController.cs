/*
 * Collects every ResultScreenSlide on this GameObject and initializes all of them. It then plays
 * their display routines one after another from a Start coroutine.
 */
using UnityEngine;
using System.Collections;

using Sticky.GameServices;
using Sticky.Utils;
using Sticky.Utils.UI;

namespace MazeRunner {

	public class ResultScreenController : MonoBehaviour, ICommunicant {
		
		// --- PRIVATE FIELDS
		
		private ResultScreenSlide[] slides;

		protected IEventDispatcher communicationChannel;
		
		// -- PUBLIC METHODS

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
			this.communicationChannel = communicationChannel;
		}
		
		// -- UNITY LIFECYCLE
		
		private void Awake() {
			slides = GetComponents<ResultScreenSlide>();
		}
		
		private IEnumerator Start() {
			foreach (ResultScreenSlide slide in slides) {
				slide.Initialize();
			}

			foreach (ResultScreenSlide slide in slides) {
				// Each slide's routine finishes before the next starts, because Start yields on
				// it.
				yield return slide.RunDisplayRoutine();
			}
		}
	}
}
