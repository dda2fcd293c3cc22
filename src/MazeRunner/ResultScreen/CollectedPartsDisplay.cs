/*
 * Builds one quantity field per currency and per part available in the current chapter, starts
 * them at zero, then wobbles them in turn and counts each nonzero tracked amount up from zero.
 * Awake runs initialization, the display routine waits for the fade before animating, and
 * DisplayEnd snaps every field to its tracked count. The typesToFields dictionary, filled once,
 * ties building, animating and ending together.
 */
using UnityEngine;
using System.Collections;
using Sticky.Utils.Services;
using System.Collections.Generic;
using Store;
using Sticky;
using SLinq;
using Sticky.Utils;

namespace MazeRunner.ResultScreen
{
    public class CollectedPartsDisplay : ResultScreenSlide
    {
        private const float COUNT_UP_TIME = 0.5f;

        private CommodityTrackerService commodityTrackerService;

        private PartsAvailabilityService partsService;

        private UIElementBuilderService builderService;

        [SerializeField]
        private Transform partsDisplayRoot;

        [UIElementID]
        [SerializeField]
        private string partsDisplayPrefab;

        [SerializeField]
        private Vector2 elementSize = new Vector2(200, 50);

        private Dictionary<CommodityType, CommodityQuantityField> typesToFields;

        /// <summary>
        /// Keeps SpawnPartsDisplays from running twice, which would spawn a second set of fields
        /// and replace the dictionary.
        /// </summary>
        private bool initialized = false;

        public override void OnInitialize ()
        {
            IServiceLocator locator = ServiceLocator.Instance;
            commodityTrackerService = locator.Get<CommodityTrackerService>();
            partsService = locator.Get<PartsAvailabilityService>();
            builderService = locator.Get<UIElementBuilderService>();

            SpawnPartsDisplays();
            SetDisplayStartValues();
        }

        protected override IEnumerator DoDisplayRoutine ()
        {
            // wait until canvas group has faded in
            while (Animating) {
            	    yield return null;
            }
            // The wobble is started but not awaited, so it runs alongside the count-up, and only
            // AnimateAllDisplays decides when this routine finishes.
            StartCoroutine("WobbleDisplays");
            yield return StartCoroutine("AnimateAllDisplays");
        }

        protected override void DisplayEnd ()
        {
            // Sets final values directly without animating, so ending early still leaves every
            // field showing its full tracked count.
            foreach (CommodityType type in typesToFields.Keys)
            {
                float count = commodityTrackerService.GetCount(type);
                CommodityQuantity q = new CommodityQuantity(type, count);
                typesToFields[type].SetData(q);
            }
        }

        protected override void Awake ()
        {
            base.Awake();
            OnInitialize();
        }

        private void SpawnPartsDisplays()
        {
            if (initialized) {
            	    return;
            }

            typesToFields = new Dictionary<CommodityType, CommodityQuantityField>();

            // Currencies go first, soft then hard, followed by parts in the order the service
            // returns them, and this order is the layout order. A type listed twice would make the
            // dictionary Add throw.
            List<CommodityType> types = partsService.GetAvailablePartsInCurrentChapter().ToList();
            // add in the currencies
            types.Insert(0, Commodities.SoftCurrency);
            types.Insert(1, Commodities.HardCurrency);

            foreach (CommodityType type in types) {

                CommodityQuantity quantity = new CommodityQuantity(type, 0);

                UIElementPrefab instantiated = builderService.Build(partsDisplayPrefab, partsDisplayRoot.transform);
                instantiated.Get<UIElementTransformSetting>().SetSize(elementSize, true);
                CommodityQuantityField display = instantiated.Get<CommodityQuantityField>();
                display.SetData(quantity);

                typesToFields.Add(type, display);
            }

            initialized = true;
        }

        private void SetDisplayStartValues()
        {
            foreach (CommodityType type in typesToFields.Keys) {

                CommodityQuantity quantity = new CommodityQuantity(type, 0);
                typesToFields[type].SetData(quantity);
            }
        }

        private IEnumerator WobbleDisplays()
        {
            Animation[] animations = partsDisplayRoot.GetComponentsInChildren<Animation>();
            foreach(Animation ani in animations) {
                ani.Play();
                // The loop yields while the timer converts to true, which staggers the wobbles by
                // about 0.07 seconds, so with ten fields the last one starts about 0.63 seconds
                // after the first.
                Timer t = new Timer(0.07f, true);
                while (t) {
                    yield return null;
                }
            }

        }

        private IEnumerator AnimateAllDisplays()
        {
            foreach (KeyValuePair<CommodityType, CommodityQuantityField> entry in typesToFields)
            {
                CommodityType type = entry.Key;
                CommodityQuantityField field = entry.Value;

                int numberfound = commodityTrackerService.GetCount(type);
                // Zero counts are skipped and keep the zero set at start. Nonzero fields count one
                // after another, so three of them take about 1.5 seconds in all.
                if (numberfound > 0) {
                    CommodityQuantity startQuantity = new CommodityQuantity(type, 0);
                    CommodityQuantity endQuantity = new CommodityQuantity(type, numberfound);
                    yield return StartCoroutine(AnimateCurrencyFieldFromTo(field, startQuantity, endQuantity));
                }
            }
        }

        private IEnumerator AnimateCurrencyFieldFromTo(CommodityQuantityField targetField, CommodityQuantity startQuantity, CommodityQuantity endQuantity)
        {
            Timer t = new Timer(CalculateCountDuration (startQuantity, endQuantity), true);
            CommodityQuantity currentQuantity = startQuantity;
            // The eased fraction makes the count climb quickly and slow near the end. Frames
            // rarely land exactly on the end, so the final value is set once more after the loop.
            while (t) {
                float frac = Easing.EaseOutCubic (0, 1, t.progress);
                currentQuantity = Sticky.Utils.Math.Lerp(startQuantity, endQuantity, frac);
                targetField.SetData (currentQuantity);
                yield return null;
            }
            // just to make sure the end is where we want it
            targetField.SetData (endQuantity);
        }

        private float CalculateCountDuration(CommodityQuantity startQuantity, CommodityQuantity endQuantity)
        {
            // The quantities are ignored, so every field counts up in the same 0.5 seconds whether
            // it ends at 1 or 1000.
            return COUNT_UP_TIME;
        }

        private CommodityQuantity GetGatheredQuantity(CommodityType type) {
            return new CommodityQuantity(type, commodityTrackerService.GetCount(type));
        }
    }
}
