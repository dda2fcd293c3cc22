/*
 * Shows the reached checkpoint's number, one above data.Number, as digit sprites in up to three
 * images. It subscribes in Awake and unsubscribes only in OnDestroy, so the number updates even
 * while the object is disabled. numberSprites is indexed by digit value and needs sprites for 0
 * through 9.
 */
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{

	public class CheckpointNumberDisplayer : MonoBehaviour
	{

		[SerializeField] private Sprite[] numberSprites;

		[SerializeField] private Image firstNumber;

		[SerializeField] private Image secondNumber;

		[SerializeField] private Image thirdNumber;

		private HorizontalLayoutGroup layoutComponent;

		private CheckpointService checkpointService;

		#region Built-In State Overrides

		/// <summary>
		/// Called when the script instance is being loaded.
		/// </summary>
		protected void Awake()
		{
			IServiceLocator serviceLocator = ServiceLocator.Instance;

			this.checkpointService = serviceLocator.Get<CheckpointService>();
			this.checkpointService.CheckpointReached += this.OnCheckpointActivated;

			this.layoutComponent = this.gameObject.GetComponent<HorizontalLayoutGroup>();
		}

		/// <summary>
		/// Called when the MonoBehaviour will be destroyed.
		/// </summary>
		protected void OnDestroy()
		{
			this.checkpointService.CheckpointReached -= this.OnCheckpointActivated;
		}

		#endregion

		private void OnCheckpointActivated(CheckpointService.ActivationData data)
		{
			int num = data.Number + 1;

			if (num < 100)
			{
				// Two-digit padding splits 7 into 0 and 7, and both are drawn; the third image is
				// hidden and the layout spacing is set for two digits.
				int firstDigit = int.Parse(num.ToString("00")[0].ToString());
				int secondDigit = int.Parse(num.ToString("00")[1].ToString());

				this.firstNumber.sprite = this.numberSprites[firstDigit];
				this.secondNumber.sprite = this.numberSprites[secondDigit];
				this.thirdNumber.gameObject.SetActive(false);
				this.layoutComponent.spacing = -180f;
			}
			else
			{
				// From 100 up, three digits are used; for example, 123 gives 1, 2 and 3. At 1000
				// or more the string has four characters and only the first three are shown.
				int firstDigit = int.Parse(num.ToString("000")[0].ToString());
				int secondDigit = int.Parse(num.ToString("000")[1].ToString());
				int thirdDigit = int.Parse(num.ToString("000")[2].ToString());

				this.firstNumber.sprite = this.numberSprites[firstDigit];
				this.secondNumber.sprite = this.numberSprites[secondDigit];
				this.thirdNumber.gameObject.SetActive(true);
				this.thirdNumber.sprite = this.numberSprites[thirdDigit];
				this.layoutComponent.spacing = 0f;
			}
		}

	}

}
