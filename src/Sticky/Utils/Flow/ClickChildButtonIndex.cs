/*
 * Turns a click on one button into a click on the StickyButton of a chosen UIElementPrefab under a
 * parent transform. The target is picked by index among the prefabs found, and receives synthetic
 * click and pointer-down events.
 */
using MazeRunner;
using Sticky.Utils.Accessibility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Sticky.Utils.Flow
{
	public class ClickChildButtonIndex : MonoBehaviour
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
				this.button.onClick.RemoveListener(new UnityAction(this.OnClick));
			}
		}

		private void OnClick()
		{
			if (this.buttonToClickParent == null)
			{
				return;
			}
			// GetComponentsInChildren also checks the parent itself and, by default, skips
			// inactive objects, so the index counts only active prefabs.
			UIElementPrefab[] componentsInChildren = this.buttonToClickParent.GetComponentsInChildren<UIElementPrefab>();
			if (componentsInChildren.Length == 0)
			{
				return;
			}
			// An index past the end falls back to the last prefab: index 5 with three prefabs uses
			// index 2.
			UIElementPrefab uielementPrefab = componentsInChildren[Mathf.Min(this.buttonIndex, componentsInChildren.Length - 1)];
			if (uielementPrefab != null)
			{
				Button button = uielementPrefab.Get<StickyButton>(null);
				if (button != null)
				{
					PointerEventData eventData = new PointerEventData(EventSystem.current);
					ExecuteEvents.Execute<IPointerClickHandler>(button.gameObject, eventData, ExecuteEvents.pointerClickHandler);
					ExecuteEvents.Execute<IPointerDownHandler>(button.gameObject, eventData, ExecuteEvents.pointerDownHandler);
				}
			}
		}

		[SerializeField]
		private Button button;

		[SerializeField]
		private Transform buttonToClickParent;

		[SerializeField]
		private int buttonIndex;
	}
}
