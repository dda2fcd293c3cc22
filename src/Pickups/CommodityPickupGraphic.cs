/*
 * Each time it is enabled, sets the sprite for the sibling CommodityPickup's commodity type,
 * fetched from CommoditySpriteLibrary.
 */
using UnityEngine;
using Store;
using Sticky.Utils.Services;

namespace Pickups
{
    [RequireComponent(typeof(CommodityPickup))]
    public class CommodityPickupGraphic : MonoBehaviour
    {
        #region [serializable data]
        [SerializeField]
        private SpriteRenderer pickupRenderer;
        #endregion

        #region [unity hooks]
        protected void OnEnable()
        {
            IServiceLocator locator = ServiceLocator.Instance;

            CommoditySpriteLibrary spriteLibrary = locator.Get<CommoditySpriteLibrary>();
            CommodityPickup commodityPickup = GetComponent<CommodityPickup>();

            // Throws if the sibling's identifier does not name a commodity type.
            pickupRenderer.sprite = spriteLibrary.GetSprite(commodityPickup.CommodityType, string.Empty);
        }
        #endregion
    }
}
