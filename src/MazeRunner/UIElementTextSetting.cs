/*
 * Updates the required LocalizedText from a serialized string or a StringItem, and can set named
 * variables on it.
 */
using Sticky.Utils;
using Sticky.Utils.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	[RequireComponent(typeof(LocalizedText))]
	public class UIElementTextSetting : MonoBehaviour , IUIElementSetting , IUIElementSetting<SerializedString>
	{
		[SerializeField]
		private string id = "text";
		
		public string Id { get { return id; } }
		
		
		public void SetData(SerializedString data)
		{
			// The cast routes a stored serialized string to the StringItem overload.
			SetData((StringItem) data);
		}
		
		public void SetData(StringItem text)
		{
			GetComponent<LocalizedText>().UpdateText(text);
		}
		
		public void SetVariable(string key , StringItem text)
		{
			GetComponent<LocalizedText>().SetVariable(key , text);
		}
	}
}
