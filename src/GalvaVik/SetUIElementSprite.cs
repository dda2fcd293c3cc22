/*
 * On Awake, applies the serialized sprite to a sprite setting on this GameObject's UIElement: the
 * default setting when the identifier is null or empty, otherwise the setting looked up by that
 * identifier.
 */
namespace GalvaVik
{
	using UnityEngine;

	public class SetUIElementSprite : MonoBehaviour
	{
		[SerializeField]
		private string identifier;

		[SerializeField]
		private Sprite sprite;

		protected void Awake()
		{
			MazeRunner.UIElementSpriteSetting.Data data = new MazeRunner.UIElementSpriteSetting.Data();
			data.sprite = this.sprite;
			
			MazeRunner.UIElementSpriteSetting currentsetting = string.IsNullOrEmpty(this.identifier) ?
				base.GetComponent<MazeRunner.UIElement>().Get<MazeRunner.UIElementSpriteSetting>() :
				base.GetComponent<MazeRunner.UIElement>().Get<MazeRunner.UIElementSpriteSetting>(this.identifier);

			currentsetting.SetData(data);			
		}
	}


}
