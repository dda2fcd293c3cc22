/*
 * On Start, fills a text variable with the name of the first character that the player lacks and
 * can currently afford. The choice comes from a TutorialCanPurchaseRunner that this component
 * creates and evaluates once, with no tutorial flow involved.
 */
using MazeRunner;
using Sticky.Utils.Services;
using Store;
using UnityEngine;

namespace GalvaVik
{
	public class ApplyPurchasableCharacterName : MonoBehaviour
	{
		protected void Start()
		{
			if (this.element == null)
			{
				return;
			}
			UIElementTextSetting uielementTextSetting = this.element.Get<UIElementTextSetting>(null);
			if (uielementTextSetting == null)
			{
				return;
			}
			TutorialCanPurchaseRunner tutorialCanPurchaseRunner = new TutorialCanPurchaseRunner();
			tutorialCanPurchaseRunner.Initalize(this);
			// When no such character exists, the variable keeps whatever text it already had.
			if (tutorialCanPurchaseRunner.IsValid)
			{
				CommodityDescriptionLibrary commodityDescriptionLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
				uielementTextSetting.SetVariable(this.key, commodityDescriptionLibrary.GetCommodityName(tutorialCanPurchaseRunner.AvailableCharacter));
			}
		}

		[SerializeField]
		private UIElement element;

		[SerializeField]
		private string key = "value";
	}
}
