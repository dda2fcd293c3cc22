/*
 * On Start, writes the display name of one living party member into a text variable on a UI
 * element. The member is chosen by its zero-based position in the party's living characters, and
 * its name is looked up by character identifier.
 */
using MazeRunner;
using Sticky.Utils.Services;
using Store;
using UnityEngine;

namespace GalvaVik
{
	public class ApplyPartyMemberName : MonoBehaviour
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
			PartyService partyService = ServiceLocator.Instance.Get<PartyService>();
			CommodityDescriptionLibrary commodityDescriptionLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
			int num = 0;
			foreach (Character character in partyService.LivingCharacters())
			{
				// The post-increment compares before counting, so memberIndex 0 matches the first
				// character. A negative index, or one past the end, never matches and leaves the
				// variable unset.
				if (num++ == this.memberIndex)
				{
					uielementTextSetting.SetVariable(this.key, commodityDescriptionLibrary.GetCommodityName(character.CharacterIdentifier));
					break;
				}
			}
		}

		[SerializeField]
		private UIElement element;

		[SerializeField]
		private int memberIndex;

		[SerializeField]
		private string key = "value";
	}
}
