/*
 * Lays a floating UI element out to one side of the point it is placed at: Left puts the element's
 * right edge on the point so it extends to the left, Right puts its left edge there.
 */
using UnityEngine;

namespace MazeRunner
{
	[RequireComponent(typeof(RectTransform))]
	public class UIElementFloatingLayoutSetting : MonoBehaviour , IUIElementSetting , IUIElementSetting<UIElementFloatingLayoutSetting.Setting>
	{
		public enum Setting
		{
			Left,
			Right
		}
		
		[SerializeField]
		private string id = "floatinglayout";
		
		public string Id { get { return id; } }
		
		
		public void SetData(Setting setting)
		{
			var transform = GetComponent<RectTransform>();
			transform.pivot = new Vector2(setting == Setting.Left ? 1f : 0f , transform.pivot.y);
		}
	}
}
