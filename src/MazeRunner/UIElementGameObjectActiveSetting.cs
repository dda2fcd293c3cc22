/*
 * Setting that takes a bool and shows or hides its own GameObject.
 */
using UnityEngine;

namespace MazeRunner
{
	public class UIElementGameObjectActiveSetting : MonoBehaviour , IUIElementSetting , IUIElementSetting<bool>
	{
		[SerializeField]
		private string id = "gameObject active";
		
		public string Id { get { return id; } }
		
		
		public void SetData(bool active)
		{
			gameObject.SetActive(active);
		}
	}
}
