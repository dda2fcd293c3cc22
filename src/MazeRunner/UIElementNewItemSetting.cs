/*
 * Shows a count: a number above zero reveals graphicRoot, and the number goes into the required
 * LocalizedText.
 */
using Sticky.Utils;
using Sticky.Utils.Localization;
using UnityEngine;

namespace MazeRunner
{
	[RequireComponent(typeof(LocalizedText))]
	public class UIElementNewItemSetting : MonoBehaviour , IUIElementSetting , IUIElementSetting<int>
	{
		[SerializeField]
		private GameObject graphicRoot;
		
		[SerializeField]
		private string id = "text";
		
		/// <summary>
		/// One text item is reused and changed in place on every call.
		/// </summary>
		private UnlocalizedStringItem text = new UnlocalizedStringItem(string.Empty);
		
		
		public string Id { get { return id; } }
		
		
		public void SetData(int number)
		{
			// Zero or less hides the graphic, but the text is still written, e.g. 0 shows "0".
			graphicRoot.SetActive(number > 0);
			
			text.text = number.ToString("N0");
			GetComponent<LocalizedText>().UpdateText(text);
		}
	}
}
