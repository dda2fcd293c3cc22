/*
 * Shows a short-lived popup with a commodity icon and amount. Create loads or takes a prefab,
 * instantiates it under a parent at a local position, and calls Initialize, which starts a Timer
 * with activeTime and fills the sprite and quantity text. Update then fades the group in and out
 * from the timer's progress and destroys the object once the timer is done.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using Store;
using UnityEngine.UI;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class CommodityFloater : MonoBehaviour
    {
        private const string PREFAB_RESOURCE_PATH = "UI/CommodityFloater";
        private const float FADE_TIME = 0.2f;

        public float TimeRemaining
        {
            get { return activeTimer.remaining; }
        }

        [SerializeField] private CanvasGroup group;
        [SerializeField] private LocalizedText label;
        [SerializeField] private Image image;

        private Timer activeTimer;

        protected void Update()
        {
            if (activeTimer.expired) {
                group.alpha = 0;
            }

            // Fades in while progress is under FADE_TIME and fades out past 0.8, easing over
            // FADE_TIME; e.g. progress 0.1 gives EaseInOutQuad(0, 1, 0.5) and 0.9 gives
            // EaseInOutQuad(1, 0, 0.5).
            if (activeTimer.progress < FADE_TIME) {
                group.alpha = Easing.EaseInOutQuad(0, 1, activeTimer.progress/FADE_TIME);
            } else if (activeTimer.progress > 0.8f) {
                group.alpha = Easing.EaseInOutQuad(1, 0, (activeTimer.progress - 0.8f)/FADE_TIME);
            } else {
                group.alpha = 1;
            }


            // Timer converts to bool; once it reads false the floater removes its own GameObject.
            if (!activeTimer) {
                Destroy();
            }
        }

        public void Initialize(CommodityQuantity commodity, float activeTime)
        {
            activeTimer = new Timer(activeTime);
            IServiceLocator serviceLocator = ServiceLocator.Instance;
            CommoditySpriteLibrary commoditySpriteLibrary = serviceLocator.Get<CommoditySpriteLibrary>();
            image.sprite = commoditySpriteLibrary.GetSprite(commodity.Type);

            // The "quantity" variable is filled with the number formatted with the "0" pattern, so
            // no decimal places appear.
            label.SetVariable("quantity", new UnlocalizedStringItem(commodity.Quantity.ToString("0")));
        }

        public void Destroy()
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        public static CommodityFloater Create(CommodityQuantity commodity, Transform parent, Vector2 position, float activeTime = 2)
        {
            GameObject loadPath = Resources.Load<GameObject>(PREFAB_RESOURCE_PATH);
            // Resources.Load returns null for a missing prefab, so this fails loudly instead of
            // instantiating nothing.
            if (loadPath == null)
            {
                throw new Exception("[CommodityFloater] No prefab found at path: " + PREFAB_RESOURCE_PATH);   
            }
            return Create(loadPath, commodity, parent, position, activeTime);
        }

        public static CommodityFloater Create(GameObject prefab, CommodityQuantity commodity, Transform parent, Vector2 position, float activeTime = 2)
        {
            if (prefab == null)
            {
                throw new ArgumentException("[CommodityFloater] Prefab is null.");
            }

            GameObject floater = GameObject.Instantiate(prefab);
            floater.transform.SetParent(parent);
            floater.transform.localPosition = position;
            // Resetting the local scale to one makes the parent's scale alone decide the displayed
            // size.
            floater.transform.localScale = Vector3.one;

            CommodityFloater commodityFloater = floater.GetComponent<CommodityFloater>();
            if (commodityFloater == null)
            {
                throw new ArgumentException("[CommodityFloater] Prefab is missing a 'CommodityFloater' component.");
            }

            commodityFloater.Initialize(commodity, activeTime);

            return commodityFloater;
        }
    }
}
