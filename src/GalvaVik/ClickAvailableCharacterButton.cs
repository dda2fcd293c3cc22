/*
 * Forwards a click on one button to the roster button of a character that the player lacks and can
 * afford. The purchasable character is worked out again on every click, so it reflects the wallet
 * at that moment.
 */
using MazeRunner;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalvaVik
{
	public class ClickAvailableCharacterButton : MonoBehaviour
	{
		protected void Start()
		{
			if (this.button != null)
			{
				this.button.onClick.AddListener(new UnityAction(this.OnClick));
			}
		}

		protected void OnDestroy()
		{
			if (this.button != null)
			{
				// A new UnityAction for the same instance method compares equal to the one added
				// in Start, so this removes the original listener.
				this.button.onClick.RemoveListener(new UnityAction(this.OnClick));
			}
		}

		private void OnClick()
		{
			TutorialCanPurchaseRunner tutorialCanPurchaseRunner = new TutorialCanPurchaseRunner();
			tutorialCanPurchaseRunner.Initalize(this);
			if (tutorialCanPurchaseRunner.IsValid)
			{
				Button characterButton = this.runnerOverview.GetCharacterButton(tutorialCanPurchaseRunner.AvailableCharacter);
				// Sends synthetic click and then pointer-down events straight to the character
				// button's GameObject, without the pointer input that would normally produce them.
				// Both events share one event-data object.
				PointerEventData eventData = new PointerEventData(EventSystem.current);
				ExecuteEvents.Execute<IPointerClickHandler>(characterButton.gameObject, eventData, ExecuteEvents.pointerClickHandler);
				ExecuteEvents.Execute<IPointerDownHandler>(characterButton.gameObject, eventData, ExecuteEvents.pointerDownHandler);
			}
		}

		[SerializeField]
		private Button button;

		[SerializeField]
		private RunnerOverview runnerOverview;
	}
}
