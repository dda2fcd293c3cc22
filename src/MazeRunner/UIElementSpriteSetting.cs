/*
 * Assigns the required Image's sprite from a Sprite or a Data wrapper. When values are applied
 * from stored data, the type UIElement.FindSettingType picks decides which overload runs.
 */
using Sticky.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	[RequireComponent(typeof(Image))]
	public class UIElementSpriteSetting : MonoBehaviour , IUIElementSetting , IUIElementSetting<UIElementSpriteSetting.Data> , IUIElementSetting<Sprite>
	{
		public class Data
		{
			public Sprite sprite;
		}
		
		[SerializeField]
		private string id = "image";
		
		public string Id { get { return id; } }
		
		
		public void SetData(Data data)
		{
			SetData(data.sprite);
		}
		
		public void SetData(Sprite sprite)
		{
			GetComponent<Image>().sprite = sprite;
		}
	}
}
