/*
 * On enable, collects the quantities of configured pickup types from the checkpoint service, waits
 * startAnimationDelay, then asks AnimateSpritesToPosition to fly that many sprites for each type.
 * While waiting, quantity-change events can only raise an entry's amount. Each entry's amount is
 * cleared once it has been animated.
 */
using System;
using System.Collections;
using Store;
using Sticky.Utils.Services;
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
	public class TriggerLootAnimation : MonoBehaviour
	{
		protected void Awake()
		{
			this.commoditySpriteLibrary = ServiceLocator.Instance.Get<CommoditySpriteLibrary>();
			this.checkpointService = ServiceLocator.Instance.Get<CheckpointService>();
		}

		protected void OnEnable()
		{
			this.checkpointService.CommodityQuantityChangedEvent += this.OnCommodityChanged;
			for (int i = 0; i < this.animationSettings.Length; i++)
			{
				// Seeds each entry from the current checkpoint quantity, so pickups made before
				// enabling are animated too.
				this.animationSettings[i].Amount = this.checkpointService.GetCommodityQuantity(new CommodityType(this.animationSettings[i].PickupType, new Tag[0])).Quantity;
			}
			this.timer = new Timer(this.startAnimationDelay);
			base.StartCoroutine("CheckEmission");
		}

		protected void OnDisable()
		{
			this.checkpointService.CommodityQuantityChangedEvent -= this.OnCommodityChanged;
		}

		protected IEnumerator CheckEmission()
		{
			// Polls the timer each frame and stops if the object is deactivated before it expires.
			while (base.gameObject.activeInHierarchy)
			{
				if (this.timer.expired)
				{
					base.StartCoroutine("Emit");
					yield break;
				}
				yield return null;
			}
			yield break;
		}

		private void OnCommodityChanged(Inventory instance, CommodityType type, float oldValue, float newValue, Tier tier)
		{
			for (int i = 0; i < this.animationSettings.Length; i++)
			{
				if (type.Identifier == this.animationSettings[i].PickupType)
				{
					// Only the first entry with a matching pickup type is updated, and the amount
					// never drops: an old value of 30 and a new value of 12 keep 30.
					this.animationSettings[i].Amount = Mathf.Max(this.animationSettings[i].Amount, newValue);
					break;
				}
			}
		}

		private IEnumerator Emit()
		{
			for (int i = 0; i < this.animationSettings.Length; i++)
			{
				int amount = Mathf.FloorToInt(this.animationSettings[i].Amount);
				// Soft currency is always shown with at least 20 sprites, even when the amount is
				// 0; other types with 0 are skipped.
				if (amount < 20)
				{
					if (this.animationSettings[i].PickupType == Commodities.SoftCurrency.Identifier)
					{
						amount = 20;
					}
				}
				if (amount > 0)
				{
					Sprite sprite = this.commoditySpriteLibrary.GetSprite(this.animationSettings[i].PickupType, string.Empty);
					this.spriteAnimator.AnimateSprites(sprite, amount, this.animationSettings[i].From, this.animationSettings[i].To);
					this.animationSettings[i].Amount = 0f;
				}
				// Yields between entries, so each pickup type starts one frame after the previous
				// one.
				yield return null;
			}
			yield break;
		}

		[SerializeField]
		private AnimateSpritesToPosition spriteAnimator;

		[SerializeField]
		private TriggerLootAnimation.SpriteAnimationSettings[] animationSettings;

		[SerializeField]
		private float startAnimationDelay;

		private Timer timer;

		private CheckpointService checkpointService;

		private CommoditySpriteLibrary commoditySpriteLibrary;

		[Serializable]
		private class SpriteAnimationSettings
		{
			[SerializeField]
			public Transform From;

			[SerializeField]
			public Transform To;

			[CommodityDropdown("pickup")]
			public string PickupType;

			[NonSerialized]
			public float Amount;
		}
	}
}
