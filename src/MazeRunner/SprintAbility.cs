/*
 * Implements a tap-driven sprint as a chargeable outfit ability whose charge acts as stamina. Each
 * accepted tap raises an extra runner speed and restarts a short sprint timer. While that timer
 * runs, stamina drains; once it expires, the extra speed ramps back to zero and stamina refills at
 * the character's recharge rate. Tuning values come from a settings hashtable that the factory
 * loads from BoostSettings.json, with defaults for absent keys.
 */
using System.Collections;
using System.Linq;
using Boosts;
using Hippo;
using P31RestKit;
using Player;
using Sticky.Util.BiDirectionalLocalization;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Store;
using UnityEngine;

namespace MazeRunner
{
	public class SprintAbility : ChargableOutfitAbilityBoost
	{
		public SprintAbility(GameService game, PlayerService player, GlobalEvents globalEvents, SwipeManager swipeManager, PartyService partyService, CutsceneRunnerService cutsceneService, CoroutineService coroutineService, Hashtable settings)
			: base(game, player, globalEvents, partyService, coroutineService)
		{
			this.game = game;
			this.player = player;
			this.cutsceneService = cutsceneService;
			this.settings = settings;

			this.swipeManager = swipeManager;

			// Taps reach OnTapDetected for as long as this object lives; the finalizer removes the
			// handler.
			this.swipeManager.onTapDetected += OnTapDetected;
		}

		~SprintAbility()
		{
			this.swipeManager.onTapDetected -= OnTapDetected;
		}

		public float SprintMaxSpeedIncrease
		{
			get
			{
				return settings.GetFloat("sprintMaxSpeedIncrease", 0.8f);
			}
		}

		public float SprintSpeedIncrease
		{
			get
			{
				return settings.GetFloat("sprintSpeedIncrease", 0.1f);
			}
		}

		public float SprintSpeedMinInterval
		{
			get
			{
				return settings.GetFloat("sprintSpeedMinInterval", 0.8f);
			}
		}

		public float SprintSpeedRampdown
		{
			get
			{
				return settings.GetFloat("sprintSpeedRampdown", 1f);
			}
		}

		public float StaminaDepletionSpeed
		{
			get
			{
				return settings.GetFloat("staminaDepletionSpeed", 0.25f);
			}
		}

		public float StaminaRegenerationMinimum
		{
			get
			{
				return settings.GetFloat("staminaRegenerationMinimum", 0.2f);
			}
		}

		public override bool AbilityActive
		{
			// Counts as active only while the extra speed is above 0.01, so the tail of the
			// ramp-down near zero reads as inactive.
			get { return AdditiveRunnerSpeed > 0.01f; }
		}

		public bool Exhausted
		{
			// With the default minimum of 0.2, taps are refused once charge drops below 0.2 and
			// accepted again once it refills to at least 0.2.
			get { return ChargeAmount < StaminaRegenerationMinimum; }
		}

		public float AdditiveRunnerSpeed
		{
			// Reads zero whenever the boost is deactivated, whatever value the field holds.
			get { return this.boostActive ? this.additiveRunnerSpeed : 0f; }
		}

		public float? OverrideRechargeSpeed { get; set; }

		public override CommodityType AbilityCommodity { get { return Commodities.AbilitySprint; } }

		public override void Activate()
		{
			this.boostActive = true;
			this.additiveRunnerSpeed = 0.0f;
		}

		public override void Deactivate()
		{
			this.boostActive = false;
			this.additiveRunnerSpeed = 0.0f;
		}

		public void DepleteStamina()
		{
			// Consumes 1.0, the amount GameStarted fills, which empties the bar.
			this.ConsumeCharge(1.0f);
		}

		protected override void GameStarted()
		{
			base.GameStarted();

			// Fill ability bar
			this.SetChargeForAll(1.0f);
		}

		protected override void Respawn()
		{
			// Do not refresh the bar when we respawn.
		}

		public override void Update()
		{
			base.Update();

			// While no runner is spawned or the current one is dead, stamina neither drains nor
			// refills.
			if (!player.IsSpawned || !player.CurrentCharacter.IsAlive)
			{
				return;
			}

			// The space key acts as a tap and passes no swipe handle.
			if (Input.GetKeyDown(KeyCode.Space))
			{
				OnTapDetected(null);
			}

			if (this.sprintTimer.expired)
			{
				// With the default rampdown of 1 per second, a full 0.8 speed bonus falls to zero
				// in 0.8 seconds.
				this.additiveRunnerSpeed = Mathf.MoveTowards(this.additiveRunnerSpeed, 0.0f, this.SprintSpeedRampdown * Time.deltaTime);

				// When OverrideRechargeSpeed is set, it replaces the character's recharge stat.
				float sprintSpeedRate = OverrideRechargeSpeed ?? player.CurrentCharacter.GetStat(Commodities.SprintRechargeSpeed);
				this.Charge(sprintSpeedRate * Time.deltaTime);
			}
			else
			{
				// At the default 0.25 per second, sprinting without a break drains a full bar in 4
				// seconds.
				this.ConsumeCharge(this.StaminaDepletionSpeed * Time.deltaTime);
			}
		}

		private void OnTapDetected(SwipeManager.SwipeHandle handle)
		{
			// Taps are refused during the cooldown, outside interactive play, during cutscenes,
			// when time is nearly paused, and when exhausted.
			if (!this.cooldownTimer.expired)
			{
				return;
			}

			if (!game.IsInteractive)
			{
				return;
			}

			if (cutsceneService.IsAnyCutsceneRunning())
			{
				return;
			}

			if (Time.timeScale <= 0.1f)
			{
				return;
			}

			if (Exhausted)
			{
				return;
			}

			// With the defaults, each tap adds 0.1 up to a cap of 0.8, so eight taps reach the
			// cap; each tap also restarts the 0.8-second sprint timer.
			this.additiveRunnerSpeed = Mathf.Min(this.additiveRunnerSpeed + this.SprintSpeedIncrease, this.SprintMaxSpeedIncrease);
			this.sprintTimer = new Timer(this.SprintSpeedMinInterval);
			// IsActive is handed to the base class's depletion monitoring as a predicate that
			// holds while stamina is not exhausted.
			this.MonitorForDepletion(IsActive);
		}

		protected override void SelectedRunnerChanged()
		{
			base.SelectedRunnerChanged();
			// Taps are ignored for 0.5 seconds after the selected runner changes.
			cooldownTimer = new Timer(0.5f);
		}

		private bool IsActive()
		{
			return !Exhausted;
		}

		private readonly GameService game;
		private readonly PlayerService player;
		private readonly CutsceneRunnerService cutsceneService;

		private readonly Hashtable settings;
		private readonly SwipeManager swipeManager;

		private bool boostActive;

		private float additiveRunnerSpeed;
		private Timer sprintTimer;
		private Timer cooldownTimer;
	}

	public class SprintAbilityFactory : IServiceFactory<SprintAbility>
	{
		public SprintAbility Construct(IServiceLocator serviceLocator)
		{
			var game = serviceLocator.Get<GameService>();
			var player = serviceLocator.Get<PlayerService>();
			var globalEvents = serviceLocator.Get<GlobalEvents>();
			var swipeManager = serviceLocator.Get<SwipeManager>();
			var partyService = serviceLocator.Get<PartyService>();
			var cutsceneService = serviceLocator.Get<CutsceneRunnerService>();
			var coroutineService = serviceLocator.Get<CoroutineService>();

			var dataManager = serviceLocator.Get<ConfigDataManager>();
			// Every tuning getter reads this hashtable on each access, so changes to it are picked
			// up.
			var settings = dataManager.GetHashtableForFileName("BoostSettings.json");

			return new SprintAbility(game, player, globalEvents, swipeManager, partyService, cutsceneService, coroutineService, settings);
		}
	}
}
