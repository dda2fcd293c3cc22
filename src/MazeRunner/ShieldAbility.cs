/*
 * Shield outfit ability. While its timer runs, it appends a shield material to the player's
 * materials, shows a child effect object and drains charge with the timer; otherwise it removes
 * both and recharges over time. A death during the active period is absorbed: the screen fades to
 * white, the game respawns, the charge is emptied and the timer reset, then the screen fades back.
 */
using System.Collections;
using Boosts;
using MazeRunner;
using Player;
using Sticky.Utils;
using Store;
using UnityEngine;

namespace MazeRunner
{
	public class ShieldAbility : ActivatedOutfitAbilityBoost
	{
		private const float MIN_DODGE_DELAY = .2f;

		private readonly GameService game;
		private readonly PlayerService player;
		private readonly CoroutineService coroutineService;
		private readonly GlobalEvents globalEvents;
		private readonly GameObject effectPrefab;
		private readonly Material effectMaterial;

		private bool abilityActive;
		/// <summary>
		/// Set for the length of FadeAndRespawn so that further death events do not start a second
		/// sequence.
		/// </summary>
		private bool respawning;
		private GameObject effectInstance;
		private Timer dodgeCooldown;
		private bool boostActive;
		/// <summary>
		/// Tracks whether effectMaterial is in the player's material list, so it is added and
		/// removed once per active period.
		/// </summary>
		private bool addedMaterial;

		public override bool AbilityActive { get { return abilityActive; } }
		public override CommodityType AbilityCommodity { get { return Commodities.AbilityShield; } }

		public ShieldAbility(GameService game, PlayerService player, CoroutineService coroutineService, GlobalEvents globalEvents, PartyService partyService, GameObject effectPrefab, Material effectMaterial, SwipeManager swipeManager)
			: base(game, player, globalEvents, partyService, swipeManager, coroutineService)
		{
			this.game = game;
			this.player = player;
			this.coroutineService = coroutineService;
			this.globalEvents = globalEvents;
			this.effectPrefab = effectPrefab;
			this.effectMaterial = effectMaterial;
		}

		public override void Activate()
		{
			if (!boostActive)
			{
				globalEvents.Subscribe<RunnerDiedEvent>(OnDeathEvent, false);
				boostActive = true;
			}
		}

		public override void Update()
		{
			base.Update();

			if (!player.IsSpawned || !player.CurrentCharacter.IsAlive)
			{
				return;
			}

			// Refreshed only on frames where the runner is spawned and alive. After a death, it
			// keeps the value from the last live frame, and OnDeathEvent reads that value.
			abilityActive = !activeTimer.expired;
			if (AbilityActive)
			{
				if (!addedMaterial)
				{
					player.PlayerGraphics.Materials.AddMaterialToEnd(effectMaterial);
					addedMaterial = true;
				}

				if (effectInstance == null)
				{
					effectInstance = Object.Instantiate(effectPrefab);
					effectInstance.transform.SetParent(player.PlayerGameObject.transform, false);
				}

				// Same drain as the coin magnet: a charge of 1 at progress 0.4 consumes 0.4 and
				// leaves 0.6.
				ConsumeCharge(Mathf.Max(0, ChargeAmount - (1 - activeTimer.progress)));
			}
			else
			{
				if (addedMaterial)
				{
					player.PlayerGraphics.Materials.RemoveMaterial(effectMaterial);
					addedMaterial = false;
				}

				if (effectInstance != null)
				{
					Object.Destroy(effectInstance);
					effectInstance = null;
				}

				var rechargeRate = player.CurrentCharacter.GetStat(Commodities.ShieldRechargeSpeed);
				// Example: a recharge stat of 1 over a 0.02 s frame adds 0.002.
				Charge(rechargeRate * Time.deltaTime / 10);
			}
		}

		public override void Deactivate()
		{
			if (boostActive)
			{
				globalEvents.Unsubscribe<ObstacleDetectionEvent>(OnDodgeDetected);
				globalEvents.Unsubscribe<RunnerDiedEvent>(OnDeathEvent);
				boostActive = false;
				activeTimer = new Timer(0);
			}
		}

		protected override void StartAbility()
		{
			var activeTime = player.CurrentCharacter.GetStat(Commodities.ShieldActiveTime);
			activeTimer = new Timer(activeTime);
			base.StartAbility();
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

		private void OnDodgeDetected(ObstacleDetectionEvent evt)
		{
			if (AbilityActive)
			{
				return;
			}

			if (dodgeCooldown)
			{
				return;
			}

			dodgeCooldown = new Timer(MIN_DODGE_DELAY);
			var rechargePerDodge = player.CurrentCharacter.GetStat(Commodities.ShieldRechargeSpeed);
			Charge(1 / rechargePerDodge);
		}

		private void OnDeathEvent(RunnerDiedEvent evt)
		{
			if (AbilityActive && !respawning)
			{
				coroutineService.StartCoroutine(FadeAndRespawn(), this);
			}
		}

		private IEnumerator FadeAndRespawn()
		{
			Debug.Log("RESPAWN1");
			respawning = true;

			// Waits on a 0.25 s fade of the game camera to white before respawning.
			yield return CameraFader.Fade(CameraFader.Type.Game, Color.white, .25f, this);
			Debug.Log("RESPAWN2");

			game.Respawn(false);
			// Spends the whole remaining charge on the saved death.
			ConsumeCharge(1);

			// clearing timer to go back to charged but not currently active mode
			activeTimer = new Timer(0);

			respawning = false;

			// Fades back over another 0.25 s after the flag is cleared.
			yield return CameraFader.Fade(CameraFader.Type.Game, 0, .25f, this);
			Debug.Log("RESPAWN3");
		}
	}
}
