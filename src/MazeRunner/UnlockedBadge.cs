/*
 * Shows a badge when any of its listed unlocks is unlocked but not yet seen. It is evaluated each
 * time the object is enabled, and it only reads the seen flag without ever setting it.
 */
using Store;
using UnityEngine;

namespace MazeRunner
{
    public class UnlockedBadge : MonoBehaviour
    {
        [CommodityDropdown("unlock")] [SerializeField] private string[] unlocks;
        private UnlocksService unlocksService;
        private UIElementPrefab uiElementPrefab;

        protected void Awake()
        {
            unlocksService = Sticky.Utils.Services.ServiceLocator.Instance.Get<UnlocksService>();
            uiElementPrefab = GetComponent<UIElement>().Instance;
        }
        
        protected void OnEnable()
        {
            bool badgeShouldBeActive = false;
            foreach (string unlock in unlocks)
            {
                bool found;
                // Names that resolve to no commodity are skipped; an empty list leaves the badge
                // hidden.
                CommodityType commodityType = Commodities.GetCommodityTypeByName(unlock, out found);
                if (found && unlocksService.IsUnlocked(commodityType) && !unlocksService.IsUnlockSeen(commodityType))
                {
                    badgeShouldBeActive = true;
                    break;
                }
            }
            uiElementPrefab.Get<UIElementGameObjectActiveSetting>().SetData(badgeShouldBeActive);
        }
    }
}
