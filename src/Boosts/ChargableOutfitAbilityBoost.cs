/*
 * Keeps a separate charge record for each party member, keyed by the Character's hash code, and
 * routes the public charge properties to whichever runner is selected. A selection change
 * deactivates the boost and switches the key, and GameStarted empties the table. Update runs once
 * per frame to derive ChargeVelocity from the change since the previous frame and to raise
 * AbilityChargedEvent when the charge first reaches full. MonitorForDepletion polls a subclass
 * check each frame and raises AbilityDepletedEvent once it turns false.
 */
using System.Collections;
using System.Collections.Generic;
using MazeRunner;
using Player;
using GalvaVik;
using Sticky.Utils;
using UnityEngine;

namespace Boosts
{
	public abstract class ChargableOutfitAbilityBoost : OutfitAbilityBoost
	{
		protected delegate bool ActiveValidationDelegate();

		private PartyService partyService;
		private PlayerService playerService;
		private GlobalEvents globalEvents;
		private CoroutineService coroutineService;
		private bool wasFullyCharged;

		/// <summary>
		/// Sized for three entries, matching the three party slots that SetChargeForAll walks.
		/// </summary>
		private Dictionary<int, ChargeSettings> characterChargeLookup;

		private int selectedCharacterUID;

		/// <summary>
		/// A struct, so every property below reads a copy, changes it and writes it back; changing
		/// only the copy would leave the table as it was.
		/// </summary>
		protected struct ChargeSettings
		{
			public float ChargeAmount;
			public float ChargeVelocity;
			public float LastCharge;
		}

		public ChargableOutfitAbilityBoost(GameService gameService, PlayerService playerService, GlobalEvents globalEvents, PartyService partyService, CoroutineService coroutineService)
			: base(gameService, playerService)
		{
			this.partyService = partyService;
			this.playerService = playerService;
			this.globalEvents = globalEvents;
			this.coroutineService = coroutineService;

			characterChargeLookup = new Dictionary<int, ChargeSettings>(3);

			this.partyService.SelectedChangedEvent += SelectedRunnerChanged;
			SelectedRunnerChanged();
		}

		public bool FullyCharged
		{
			get
			{
				// Approximately absorbs float rounding from many small Charge steps, such as 0.05
				// added twenty times.
				return Mathf.Approximately(ChargeAmount, 1.0f);
			}
		}

		public bool Charging
		{
			get
			{
				// Velocity is the per-frame change set in Update, so the 0.001 threshold separates
				// real charging from rounding noise.
				return ChargeVelocity > .001f;
			}
		}

		public bool Depleting
		{
			get
			{
				return ChargeVelocity < -.001f;
			}
		}

		public float ChargeAmount
		{
			get
			{
				InitCharacterStats();
				var chargeSettings = characterChargeLookup[selectedCharacterUID];
				return chargeSettings.ChargeAmount;
			}
			set
			{
				// Unlike the getter, this does not call InitCharacterStats, so the selected
				// runner's entry must already exist. Charge and ConsumeCharge read ChargeAmount
				// first, and that read creates the entry.
				var chargeSettings = characterChargeLookup[selectedCharacterUID];
				chargeSettings.ChargeAmount = value;
				characterChargeLookup[selectedCharacterUID] = chargeSettings;
			}
		}

		public float ChargeVelocity
		{
			get
			{
				InitCharacterStats();
				var chargeSettings = characterChargeLookup[selectedCharacterUID];
				return chargeSettings.ChargeVelocity;
			}
			set
			{
				var chargeSettings = characterChargeLookup[selectedCharacterUID];
				chargeSettings.ChargeVelocity = value;
				characterChargeLookup[selectedCharacterUID] = chargeSettings;
			}
		}

		private float lastCharge
		{
			get
			{
				InitCharacterStats();
				var chargeSettings = characterChargeLookup[selectedCharacterUID];
				return chargeSettings.LastCharge;
			}
			set
			{
				var chargeSettings = characterChargeLookup[selectedCharacterUID];
				chargeSettings.LastCharge = value;
				characterChargeLookup[selectedCharacterUID] = chargeSettings;
			}
		}

		public void SetChargeForCharacter(Character c, float charge)
		{
			InitCharacterStats(c);

			var charID = GetCharacterHash(c);
			var chargeSettings = characterChargeLookup[charID];
			// Storing the old amount as LastCharge makes the next Update report the jump as
			// velocity when this is the selected runner.
			chargeSettings.LastCharge = chargeSettings.ChargeAmount;
			chargeSettings.ChargeAmount = charge;
			characterChargeLookup[charID] = chargeSettings;
		}

		public float GetChargeForCharacter(Character c)
		{
			InitCharacterStats(c);

			var chargeSettings = characterChargeLookup[GetCharacterHash(c)];
			return chargeSettings.ChargeAmount;
		}

		~ChargableOutfitAbilityBoost()
		{
			partyService.SelectedChangedEvent -= SelectedRunnerChanged;
		}

		public override void Update()
		{
			// Fires only on the rising edge: the charge is full now but was not full at the end of
			// the previous Update.
			if (!wasFullyCharged && FullyCharged)
			{
				InvokeCharged();
			}

			// Example: a charge of 0.40 last frame and 0.43 now gives a velocity of 0.03, so
			// Charging is true.
			ChargeVelocity = ChargeAmount - lastCharge;
			lastCharge = ChargeAmount;
			wasFullyCharged = FullyCharged;
		}

		protected override void GameStarted()
		{
			characterChargeLookup.Clear();
		}

		protected void Charge(float amount)
		{
			// Clamp01 keeps the stored charge within 0..1: charging 0.9 by 0.3 stores 1, not 1.2.
			ChargeAmount = Mathf.Clamp01(ChargeAmount + amount);
		}

		protected void ConsumeCharge(float amount)
		{
			ChargeAmount = Mathf.Clamp01(ChargeAmount - amount);
		}

		protected void SetChargeForAll(float amount)
		{
			amount = Mathf.Clamp01(amount);
			for(var index = 0; index < 3; ++index)
			{
				var c = partyService[index];
				if(c != null)
				{
					SetChargeForCharacter(c, amount);
				}
			}
		}

		protected virtual void SelectedRunnerChanged()
		{
			// Deactivate runs before the key changes. With no selection, the key stays on the
			// previous runner.
			if (partyService.CurrentSelection != null)
			{
				Deactivate();
				selectedCharacterUID = GetCharacterHash(partyService.CurrentSelection);
			}
		}

		private int GetCharacterHash(Character c)
		{
			// currently relying on reference equality and that there are only 3 characters
			return c.GetHashCode();
		}

		protected void ResetCharge()
		{
			InitCharacterStats();

			var chargeSettings = characterChargeLookup[selectedCharacterUID];
			chargeSettings.ChargeAmount = 0.0f;
			chargeSettings.ChargeVelocity = 0.0f;
			chargeSettings.LastCharge = 0.0f;
			characterChargeLookup[selectedCharacterUID] = chargeSettings;
		}

		protected void InvokeCharged()
		{
			globalEvents.Invoke(new AbilityChargedEvent(this));
		}

		protected void InvokeDepleted()
		{
			globalEvents.Invoke(new AbilityDepletedEvent(this));
		}

		private void InitCharacterStats(Character c = null)
		{
			// Defaults to the selected runner. A zeroed entry is added only while some runner is
			// selected.
			var charID = selectedCharacterUID;
			if (c != null)
			{
				charID = GetCharacterHash(c);
			}
			if (!characterChargeLookup.ContainsKey(charID) && partyService.CurrentSelection != null)
			{
				var chargeSettings = new ChargeSettings();
				characterChargeLookup[charID] = chargeSettings;
			}
		}

		protected void MonitorForDepletion(ActiveValidationDelegate activeValidationDelegate)
		{
			coroutineService.StopContext(this);
			coroutineService.StartCoroutine(DoMonitorForDepletion(activeValidationDelegate), this);
		}

		private IEnumerator DoMonitorForDepletion(ActiveValidationDelegate activeValidationDelegate)
		{
			while (activeValidationDelegate())
			{
				yield return null;
			}

			// Depletion is reported only if the current character is alive when the check turns
			// false.
			if (playerService.CurrentCharacter.IsAlive)
			{
				InvokeDepleted();
			}
		}
	}
}
