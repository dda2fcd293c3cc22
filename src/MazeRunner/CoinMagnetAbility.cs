/*
 * Coin-magnet outfit ability. While its timer runs, it keeps a CommodityPickupMagnet pulling soft
 * currency toward the player, shows the device glow and a child effect object, and drains charge
 * in step with the timer. Otherwise it tears these down and recharges over time and from coins
 * picked up. GameStarted zeroes every party member's charge.
 */
using System.Collections;
using Boosts;
using MazeRunner;
using Pickups;
using Player;
using GalvaVik;
using Sticky.Utils;
using Store;
using UnityEngine;

namespace MazeRunner
{
	public class CoinMagnetAbility : ActivatedOutfitAbilityBoost
	{
		private readonly PlayerService player;
		private readonly GlobalEvents globalEvents;
		private readonly GameObject effectPrefab;
		private readonly Hashtable settings;

		private CommodityPickupMagnet magnet;
		private GameObject effectInstance;
		private CoinMagnetDeviceEffect deviceEffect;
		private bool boostActive;

		public override bool AbilityActive { get { return !activeTimer.expired; } }
		public override CommodityType AbilityCommodity { get { return Commodities.AbilityCoinMagnet; } }

		public CoinMagnetAbility(GameService game, PlayerService player, GlobalEvents globalEvents, PartyService partyService, GameObject effectPrefab, Hashtable settings, SwipeManager swipeManager, CoroutineService coroutineService)
			: base(game, player, globalEvents, partyService, swipeManager, coroutineService)
		{
			this.player = player;
			this.globalEvents = globalEvents;
			this.effectPrefab = effectPrefab;
			this.settings = settings;
		}

		public override void Activate()
		{
			// The flag stops repeated Activate calls from subscribing the handlers twice.
			if (!boostActive)
			{
				globalEvents.Subscribe<RunnerDiedEvent>(OnRunnerDied, false);
				globalEvents.Subscribe<CommodityPickupEvent>(OnPickup, false);
				boostActive = true;
			}
		}

		public override void Update()
		{
			base.Update();

			// Nothing happens here, not even recharging, while the runner is unspawned or dead.
			if (!player.IsSpawned || !player.CurrentCharacter.IsAlive)
			{
				return;
			}

			if (deviceEffect == null)
			{
				deviceEffect = player.PlayerGraphics.GetComponentInChildren<CoinMagnetDeviceEffect>();
			}

			if (AbilityActive)
			{
				// A magnet that reports itself invalid is replaced. Range and attract speed are
				// read from the settings table by key, with 10 and 75 supplied alongside each key.
				if (magnet == null || magnet.Valid == false)
				{
					var range = settings.GetFloat("coinmagnet_range", 10f);
					var attractSpeed = settings.GetFloat("coinmagnet_range_attractSpeed", 75f);

					magnet = new CommodityPickupMagnet(new[] { Commodities.SoftCurrency }, player.PlayerGameObject, range, attractSpeed);
				}

				if (deviceEffect != null && deviceEffect.Active == false)
				{
					deviceEffect.Activate();
				}

				if (effectInstance == null)
				{
					effectInstance = Object.Instantiate(effectPrefab);
					// Passing false keeps the prefab's local position, rotation and scale relative
					// to the player.
					effectInstance.transform.SetParent(player.PlayerGameObject.transform, false);
				}

				// Holds the charge at or below 1 minus the timer progress and never adds charge.
				// With charge 1 and progress 0.3, 0.3 is consumed and 0.7 remains.
				ConsumeCharge(Mathf.Max(0, ChargeAmount - (1 - activeTimer.progress)));
			}
			else
			{
				if (magnet != null)
				{
					magnet.Dispose();
					magnet = null;
				}

				if (deviceEffect != null && deviceEffect.Active)
				{
					deviceEffect.Deactivate();
				}

				if (effectInstance != null)
				{
					Object.Destroy(effectInstance);
					effectInstance = null;
				}

				var rechargeRate = player.CurrentCharacter.GetStat(Commodities.CoinMagnetRechargeSpeed);
				// Example: a recharge stat of 2 over a 0.05 s frame adds 0.01.
				Charge(rechargeRate * Time.deltaTime / 10);
			}

			if (magnet != null)
			{
				magnet.Update();
			}
		}

		public override void Deactivate()
		{
			if (boostActive)
			{
				globalEvents.Unsubscribe<RunnerDiedEvent>(OnRunnerDied);
				globalEvents.Unsubscribe<CommodityPickupEvent>(OnPickup);
				boostActive = false;
				activeTimer = new Timer(0);
			}
		}

		protected override void GameStarted()
		{
			base.GameStarted();
			SetChargeForAll(0);

			activeTimer = new Timer(0);
		}

		protected override void Respawn()
		{
		}

		protected override void StartAbility()
		{
			var activeTime = player.CurrentCharacter.GetStat(Commodities.CoinMagnetActiveTime);
			activeTimer = new Timer(activeTime);
			base.StartAbility();
		}

		private void OnPickup(CommodityPickupEvent evt)
		{
			// Coins collected while the magnet runs add no charge.
			if (AbilityActive)
			{
				return;
			}

			if (evt.type == Commodities.SoftCurrency)
			{
				var rechargePerCoin = player.CurrentCharacter.GetStat(Commodities.CoinMagnetRechargeCoins);
				// With a stat of 20, each coin adds 0.05, so twenty coins fill the charge. A stat
				// of 0 gives float infinity, which Clamp01 caps at full.
				Charge(1 / rechargePerCoin);
			}
		}

		private void OnRunnerDied(RunnerDiedEvent evt)
		{
			// Dying during the active period zeroes the selected runner's charge, velocity and
			// last charge.
			if (AbilityActive)
			{
				ResetCharge();
			}
		}
	}
}
