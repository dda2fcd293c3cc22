/*
 * Forwards a click from one button to the StickyButton inside another UIElement. It sends a
 * synthetic pointer click through the current event system, so the target reacts as if it had been
 * clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MazeRunner;

namespace Sticky.Utils.Flow
{
	public class ClickOtherUIElementButton : MonoBehaviour
	{
		[SerializeField]
		private Button button;
		[SerializeField]
		private UIElement otherButton;
		
		protected void Start()
		{
			if(button != null)
			{
				button.onClick.AddListener(OnClick);
			}
		}
		
		protected void OnDestroy()
		{
			if(button != null)
			{
				button.onClick.RemoveListener(OnClick);
			}
		}
		
		private void OnClick()
		{
			// The target is resolved at click time, not cached in Start.
			var target = otherButton.Get<StickyButton>();
			var eventData = new PointerEventData(EventSystem.current);
			ExecuteEvents.Execute(target.gameObject, eventData, ExecuteEvents.pointerClickHandler);
		}
	}
}
