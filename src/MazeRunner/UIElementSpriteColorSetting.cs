/*
 * Sets the color of the required Image, either directly or from stored data holding an RGBA float
 * array.
 */
using Sticky.Utils.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	[RequireComponent(typeof(Image))]
	public class UIElementSpriteColorSetting : MonoBehaviour , IUIElementSetting , IUIElementSetting<UIElementSpriteColorSetting.Data>
	{
		public class Data
		{
			[SerializeField , DataTag("color")]
			private float[] color;
			
			public Color SpriteColor
			{
				get
				{
					// Null or fewer than four components gives transparent Color.clear and extra
					// components are ignored; {1,0,0,1} gives opaque red.
					if (color == null || color.Length < 4)
						return Color.clear;
					
					return new Color(color[0] , color[1] , color[2] , color[3]);
				}
			}
			
			public Data()
			{
			}
		}
		
		[SerializeField]
		private string id = "color";
		
		/// <summary>
		/// Last color applied through SetColor.
		/// </summary>
		private Color currentColor;
		
		public string Id { get { return id; } }
		public Color CurrentColor { get { return currentColor; } }
		
		
		public void SetData(Data data)
		{
			SetColor(data.SpriteColor);
		}
		
		public void SetColor(Color color)
		{
			currentColor = color;
			GetComponent<Image>().color = color;
		}
	}
}
