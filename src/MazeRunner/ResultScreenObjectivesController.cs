/*
 * Chooses the exit buttons from whether the last run progressed a stage. After progress only
 * level-up is shown; otherwise main menu and retry are shown. A level-up click sends ToLevelUp
 * through the registered channel.
 */
using UnityEngine;

using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.UI;
using Sticky.GameServices;

namespace MazeRunner {
	public class ResultScreenObjectivesController : MonoBehaviour, ICommunicant {
		
		// --- SERIALIZED FIELDS
		
		[SerializeField] UIElement tolevelUpButton;
		[SerializeField] UIElement toMainMenuButton;
		[SerializeField] UIElement retryButton;
		
		// --- PRIVATE FIELDS
		
		private StageService stageService;

		private IEventDispatcher communicationChannel;
		
		// -- PUBLIC METHODS

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
			this.communicationChannel = communicationChannel;
		}
		
		// -- UNITY LIFECYCLE
		
		private void Awake () {
			stageService = ServiceLocator.Instance.Get<StageService>();

			tolevelUpButton.Get<StickyButton>().onClick.AddListener(
				() => {					
					// The channel is read at click time, not in Awake. Registering it after Awake
					// works, but it must be set before the first click.
					communicationChannel.Invoke(new ToLevelUp());
				}
			);
			
			bool progressedLastRun = stageService.ProgressedLastRun;
			tolevelUpButton.gameObject.SetActive(progressedLastRun);
			toMainMenuButton.gameObject.SetActive(!progressedLastRun);
			retryButton.gameObject.SetActive(!progressedLastRun);
		}
	}
}
