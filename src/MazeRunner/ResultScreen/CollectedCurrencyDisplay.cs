/*
 * Result-screen slide that counts the soft and hard currency gathered, as reported by
 * CommodityTrackerService, up from zero. Awake fetches the service and zeroes both fields.
 * DoDisplayRoutine animates both totals at once, and DisplayEnd snaps both fields straight to
 * their final values.
 */
using System.Collections;
using Sticky.Utils;
using Store;

namespace MazeRunner.ResultScreen
{
	public class CollectedCurrencyDisplay : ResultScreenSlide
	{
		private const float COUNT_UP_TIME = 1.0f;

		private CommodityTrackerService commodityTrackerService;

		[UnityEngine.SerializeField] private UIElement softCurrencyField;
		[UnityEngine.SerializeField] private UIElement hardCurrencyField;

		public override void OnInitialize()
		{
			commodityTrackerService = Sticky.Utils.Services.ServiceLocator.Instance.Get<CommodityTrackerService>();
			SetDisplayStartValues();
		}

		protected override IEnumerator DoDisplayRoutine()
		{
			// Started without a yield, so the soft count runs alongside the hard one. Both use the
			// same duration, so waiting on the hard count covers both.
			StartCoroutine(
				AnimateCurrencyFieldFromTo(
					softCurrencyField.Get<CommodityQuantityField>(),
					new CommodityQuantity(Commodities.SoftCurrency, 0),
					GetGatheredQuantity(Commodities.SoftCurrency)
				)
			);
			yield return StartCoroutine(
				AnimateCurrencyFieldFromTo(
					hardCurrencyField.Get<CommodityQuantityField>(),
					new CommodityQuantity(Commodities.HardCurrency, 0),
					GetGatheredQuantity(Commodities.HardCurrency)
				)
			);
		}

		protected override void DisplayEnd()
		{
			softCurrencyField.Get<CommodityQuantityField>().SetData(GetGatheredQuantity(Commodities.SoftCurrency));
			hardCurrencyField.Get<CommodityQuantityField>().SetData(GetGatheredQuantity(Commodities.HardCurrency));
		}

		protected override void Awake()
		{
			base.Awake();
			OnInitialize();
		}

		private void SetDisplayStartValues()
		{
			softCurrencyField.Get<CommodityQuantityField>().SetData(new CommodityQuantity(Commodities.SoftCurrency, 0));
			hardCurrencyField.Get<CommodityQuantityField>().SetData(new CommodityQuantity(Commodities.HardCurrency, 0));
		}
		
		private IEnumerator AnimateCurrencyFieldFromTo(CommodityQuantityField targetField, CommodityQuantity startQuantity, CommodityQuantity endQuantity)
		{
			Timer t = new Timer(CalculateCountDuration(startQuantity, endQuantity), true);
			CommodityQuantity currentQuantity = startQuantity;
			
			// Sends the count duration with the ProgressCounterStart audio event.
			globalEvents.Invoke<UIAudioEvent>(new UIAudioEvent(UIAudioType.ProgressCounterStart, t.duration));
			
			while (t)
			{
				// Eases the count so it slows near the end. At progress 0.5, EaseOutCubic gives 1
				// - 0.5^3 = 0.875, so a total of 40 shows about 35.
				float frac = Easing.EaseOutCubic(0, 1, t.progress);
				currentQuantity = Math.Lerp(startQuantity, endQuantity, frac);

				targetField.SetData(currentQuantity);
				yield return null;
			}
			
			// Sets the exact total after the loop, because the last eased frame can stop short of
			// it.
			targetField.SetData(endQuantity);
		}

		private float CalculateCountDuration(CommodityQuantity startQuantity, CommodityQuantity endQuantity)
		{
			// Both quantities are ignored, so every count-up lasts COUNT_UP_TIME, one second,
			// whatever the amount.
			return COUNT_UP_TIME;
		}

		private CommodityQuantity GetGatheredQuantity(CommodityType type)
		{
			int gatheredQuantity = commodityTrackerService.GetCount(type);
			return new CommodityQuantity(type, gatheredQuantity);
		}
	}
}
