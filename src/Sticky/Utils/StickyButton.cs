/*
 * The game's button, found on UI elements under its id. A click tells GlobalEvents which button
 * was pressed before the click listeners run; a press (pointer down) calls the onPointerPressed
 * handlers, which ClearOnPressedData drops so a reused button can be given new ones.
 */
using MazeRunner;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sticky.Utils
{
	public class StickyButton : Button, IUIElementSetting
	{
		[SerializeField]
		private string id = "button";

		public event OnPressedCallback onPointerPressed;

		public string Id { get { return id; } }

		public void Subscribe(OnClickCallback callback)
		{
			onClick.AddListener(() => callback());
		}

		public void SetInteractive(bool interactive)
		{
			interactable = interactive;
		}

		public void ClearOnPressedData()
		{
			onPointerPressed = null;
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new ButtonPressedEvent(this));
			}
			base.OnPointerClick(eventData);
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
			if (IsActive() && IsInteractable() && onPointerPressed != null)
			{
				onPointerPressed();
			}
		}
	}
}
