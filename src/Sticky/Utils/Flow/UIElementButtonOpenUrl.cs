/*
 * Opens the address held in a serialized string when the button is clicked. The value is read at
 * click time.
 */
using Sticky.Utils;
using UnityEngine;
using MazeRunner;

namespace Sticky.Utils.Flow
{
	public class UIElementButtonOpenUrl : MonoBehaviour
	{
		[SerializeField]
		private UIElement button;
		
		[SerializeField]
		private SerializedString locText;
		
		private void Start()
		{
			if(button != null)
			{
				button.Get<StickyButton>().Subscribe(OnClick);
			}
		}
		
		private void OnClick()
		{
			Application.OpenURL(locText.value.Value);
		}
	}
}
