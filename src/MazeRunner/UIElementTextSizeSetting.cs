/*
 * Setting that takes an int and uses it as the font size of the required LocalizedText on this
 * object.
 */
using Sticky.Utils;
using Sticky.Utils.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	[RequireComponent(typeof(LocalizedText))]
	public class UIElementTextSizeSetting : MonoBehaviour , IUIElementSetting , IUIElementSetting<int>
	{
		[SerializeField]
		private string id = "textSize";
		
		public string Id { get { return id; } }
		
		
		public void SetData(int data)
		{
			SetFontSize(data);
		}
		
		public void SetFontSize(int fontSize)
		{
			GetComponent<LocalizedText>().fontSize = fontSize;
		}
	}
}
