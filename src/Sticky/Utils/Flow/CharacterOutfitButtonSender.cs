using Sticky.Utils.Miscellaneous;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Flow
{
	using MazeRunner;

    /// <summary>
    /// Sends events to put the player into the overview menu with a given character on the podium.
    /// </summary>
    public class CharacterOutfitButtonSender : ButtonEventSender
    {
        #region Serialized Fields
        [SerializeField]
        private int characterIdentifier = 0;
        #endregion

        private PartyService partyData;

        #region Built-In State Overrides
        private void OnEnable()
        {
            this.partyData = ServiceLocator.Instance.Get<PartyService>();
        }

        protected override void OnEvent()
        {
            this.partyData.CurrentSelection = this.partyData[this.characterIdentifier];

            base.OnEvent();
        }
        #endregion
    }
}
