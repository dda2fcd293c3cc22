/*
 * Counts run distance only while the party's current selection matches a character read from the
 * custom save data, which defaults to Thomas.
 */
using Sticky.Utils.Services;
using Store;

namespace Objectives
{
	public class RunDistanceWithCharacterObjective : RunDistanceObjective
	{
		private MazeRunner.PartyService partyService;
		private CommodityType characterID;
		
		protected override void TrackObjective ()
		{
			base.TrackObjective();
			
			partyService = ServiceLocator.Instance.Get<MazeRunner.PartyService>();
			
			var identifier = SaveData.Custom.GetString("character", Commodities.Thomas.Identifier);
			characterID = new CommodityType(identifier);
			// An identifier without the character tag is only logged, and tracking continues with
			// that id.
			if (!characterID.HasTag(Tags.CharacterTag))
			{
				UnityEngine.Debug.LogError("Value '" + identifier + "' is not a Character Type!");
			}
		}

        protected override void OnDistance(DistanceRunEvent evt)
        {
			if (partyService.CurrentSelection.CharacterIdentifier == characterID)
			{
				base.OnDistance(evt);
			}
        }
	}
}
