/*
 * Adds double-tap activation on top of the per-runner charge tracking in
 * ChargableOutfitAbilityBoost. Once the charge is full, two mouse-button presses within 0.2
 * seconds start the ability and publish an AbilityActivatedEvent; StartAbilityWithEvent does the
 * same without the taps. Subclasses set activeTimer in their StartAbility override before calling
 * this base version, which hands IsActive to the depletion monitor.
 */
using MazeRunner;
using Player;
using GalvaVik;
using Sticky.Utils;
using UnityEngine;

namespace Boosts
{
	public abstract class ActivatedOutfitAbilityBoost : ChargableOutfitAbilityBoost
	{
		private const float MAX_DOUBLETAP_INTERVAL = .2f;

		protected Timer activeTimer;

		protected SwipeManager swipeManager;
		private GlobalEvents globalEvents;

		private float lastTapTimestamp;
		private bool timerWasRunning;

		public ActivatedOutfitAbilityBoost(GameService gameService, PlayerService playerService, GlobalEvents globalEvents, PartyService partyService, SwipeManager swipeManager, CoroutineService coroutineService)
			: base(gameService, playerService, globalEvents, partyService, coroutineService)
		{
			this.globalEvents = globalEvents;
			this.swipeManager = swipeManager;
			swipeManager.onTapDetected += OnTapDetected;
		}

		private void OnTapDetected(SwipeManager.SwipeHandle handle)
		{
		}

		public override void Update()
		{
			base.Update();

			if (FullyCharged && Input.GetKeyDown(KeyCode.Mouse0))
			{
				// Example: presses at 5.00 s and 5.15 s are 0.15 s apart, so the second press
				// starts the ability. Presses are only timed while fully charged.
				if (Time.time - lastTapTimestamp <= MAX_DOUBLETAP_INTERVAL)
				{
					StartAbility();
					globalEvents.Invoke(new AbilityActivatedEvent(this));
				}

				lastTapTimestamp = Time.time;
			}
		}

		public void StartAbilityWithEvent()
		{
			if (FullyCharged)
			{
				StartAbility();
				globalEvents.Invoke(new AbilityActivatedEvent(this));
			}
		}

		private void OnDestroy()
		{
			swipeManager.onTapDetected -= OnTapDetected;
		}

		protected virtual void StartAbility()
		{
			MonitorForDepletion(IsActive);
		}

		/// <summary>
		/// The depletion monitor polls this each frame and stops once the timer's bool conversion
		/// turns false.
		/// </summary>
		private bool IsActive()
		{
			return (bool)activeTimer;
		}
	}
}
