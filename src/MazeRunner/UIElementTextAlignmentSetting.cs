/*
 * Setting that takes a TextAnchor and applies it as the alignment of the required Text component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	[RequireComponent(typeof(Text))]
	public class UIElementTextAlignmentSetting : MonoBehaviour , IUIElementSetting , IUIElementSetting<TextAnchor>
	{
		[SerializeField]
		private string id = "alignment";
		
		public string Id { get { return id; } }
		
		public void SetData(TextAnchor data)
		{
			GetComponent<Text>().alignment = data;
		}
	}
}
