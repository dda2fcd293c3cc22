using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.CoroutineSequence;
using Sticky.Utils.Services;
using Store;
using UnityEngine;

namespace MazeRunner
{

	/// <summary>
	/// Provides feedback for activated checkpoints to the player.
	/// This feedback is context specific to the capabilitites of the current level and chapter.
	/// </summary>
	public class CheckpointFeedback : MonoBehaviour
	{
		[SerializeField] private UIElement difficultyIncreasedMessage = null;
		[SerializeField] private float duration = 2.0f;
		[SerializeField] private Transform floaterParent = null;
		[SerializeField] private CoroutineSequenceElement coroutineSequence = null;
		private CheckpointService checkpointService;

		#region Built-In State Overrides

		/// <summary>
		/// Called when the script instance is being loaded.
		/// </summary>
		protected void Awake()
		{
			IServiceLocator serviceLocator = ServiceLocator.Instance;

			this.checkpointService = serviceLocator.Get<CheckpointService>();

			if (this.difficultyIncreasedMessage != null)
			{
				this.difficultyIncreasedMessage.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Called when the object becomes enabled and active.
		/// </summary>
		protected void OnEnable()
		{
			this.checkpointService.CheckpointReached += this.OnCheckpointActivated;
		}

		/// <summary>
		/// Called when the behaviour becomes disabled or inactive.
		/// </summary>
		protected void OnDisable()
		{
			this.checkpointService.CheckpointReached -= this.OnCheckpointActivated;
		}

		#endregion

		private void OnCheckpointActivated(CheckpointService.ActivationData data)
		{
			this.coroutineSequence.Run();

			this.StopCoroutine("ShowMessage");
			this.StartCoroutine("ShowMessage", data.DifficultyIncreased);

			this.StopCoroutine("ShowRewards");
			this.StartCoroutine("ShowRewards", data.Rewards);
		}

		private IEnumerator ShowMessage(bool difficultyIncreased)
		{
			if (difficultyIncreased && this.difficultyIncreasedMessage != null)
			{
				// Wait a moment to coincide with gameplay event (currently player death)
				yield return new WaitForSeconds(0.5f);

				this.difficultyIncreasedMessage.gameObject.SetActive(true);
				yield return this.difficultyIncreasedMessage.Get<UIElementAnimationSetting>().Play();
				this.difficultyIncreasedMessage.gameObject.SetActive(false);
			}
		}

		private IEnumerator ShowRewards(IEnumerable<CommodityQuantity> rewards)
		{
			foreach (CommodityQuantity quantity in rewards)
			{
				CommodityFloater.Create(quantity, this.floaterParent, Vector2.zero, this.duration);
				yield return new WaitForSeconds(1.0f);
			}
		}

	}
}
