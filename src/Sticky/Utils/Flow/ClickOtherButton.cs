using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sticky.Utils;
using GalvaVik;

namespace Sticky.Utils.Flow
{
	public class ClickOtherButton : MonoBehaviour
	{
		[SerializeField]
		private Button button;
		[SerializeField]
		private Button otherButton;
		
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
			// Create and fill the event data structure
			var eventData = new PointerEventData(EventSystem.current);
			
			// Invoke the event handle on the target object
			ExecuteEvents.Execute(otherButton.gameObject, eventData, ExecuteEvents.pointerClickHandler);
		}
	}
}
