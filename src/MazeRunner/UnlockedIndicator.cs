/*
 * Toggles a set of indicator objects for one commodity that is unlocked but unseen. It marks the
 * commodity seen once it is shown, so the next Render hides them.
 */
using Store;
using UnityEngine;

namespace MazeRunner
{
    public class UnlockedIndicator
    {
        private CommodityType? unlockCommodityType;
        private GameObject[] indicators;
        private UnlocksService unlocksService;
        private bool isUnlockableType;

        public UnlockedIndicator(CommodityType? unlockCommodityType, GameObject[] indicators)
        {
            this.unlockCommodityType = unlockCommodityType;
            this.indicators = indicators;
            unlocksService = Sticky.Utils.Services.ServiceLocator.Instance.Get<UnlocksService>();

            // A null type, or one without the unlock tag, keeps every indicator inactive; this
            // check also guards the Value reads in Render.
            isUnlockableType = unlockCommodityType != null && unlockCommodityType.Value.HasTag(Tags.UnlockTag);
        }

        public void Render()
        {
            bool active = isUnlockableType && unlocksService.IsUnlocked(unlockCommodityType.Value) && !unlocksService.IsUnlockSeen(unlockCommodityType.Value);
            foreach (var indicator in indicators)
            {
                indicator.SetActive(active);
            }
            if (active)
            {
                unlocksService.MarkUnlockAsSeen(unlockCommodityType.Value);
            }
        }
    }
}
