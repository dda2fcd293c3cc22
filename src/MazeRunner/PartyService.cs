/*
 * The player's squad, a service: which owned runner stands in which of the party's slots, and the
 * selected runner, the one who runs next. The party is kept in its data packet as the instance
 * identifiers of the runners in the wallet and saved on every change. Enumerating the party gives
 * the runners slot by slot; when the selected runner leaves the party the first remaining one is
 * selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
	public class PartyService : IService, IEnumerable<Character>
	{
		public enum Slots
		{
			Slot1,
			Slot2,
			Slot3
		}

		private const string SLOT_KEY = "slot";
		private const string SELECTED_KEY = "selected";

		private readonly CharacterCreationService characterCreation;
		private readonly DataPacket data;
		private readonly LocalDataManager localDataManager;
		private readonly Character[] slots = new Character[Enum.GetValues(typeof(Slots)).Length];
		private Character currentSelection;

		public event Action PartyChangedEvent = delegate { };
		public event Action SelectedChangedEvent = delegate { };

		public PartyService(CharacterCreationService characterCreation, DataPacket data, Wallet wallet, LocalDataManager localDataManager)
		{
			this.characterCreation = characterCreation;
			this.data = data;
			this.localDataManager = localDataManager;

			for (int i = 0; i < slots.Length; i++)
			{
				CommodityInstance instance = wallet.GetCommodityInstanceByID(data.GetString(SLOT_KEY + i, string.Empty));
				if (instance != null)
				{
					slots[i] = characterCreation.CreateCharacter(instance);
				}
			}
			currentSelection = this.FirstOrDefault(c => c.CharacterInstanceIdentifier == data.GetString(SELECTED_KEY, string.Empty)) ?? this.FirstOrDefault();
		}

		public int MaxSlots
		{
			get { return slots.Length; }
		}

		public Character this[int index]
		{
			get { return slots[index]; }
		}

		public Character CurrentSelection
		{
			get { return currentSelection; }
			set
			{
				if (value == currentSelection)
				{
					return;
				}
				currentSelection = value;
				Save();
				SelectedChangedEvent();
			}
		}

		public Character GetCharacterAtSlot(Slots slot)
		{
			return slots[(int)slot];
		}

		public Slots GetSlotOfCharacter(Character character)
		{
			return (Slots)Array.IndexOf(slots, character);
		}

		public bool Contains(Character character)
		{
			return this.Any(c => c == character);
		}

		public IEnumerable<Character> LivingCharacters()
		{
			return this.Where(c => c.IsAlive);
		}

		public IEnumerable<Character> Unselected()
		{
			return this.Where(c => c != currentSelection);
		}

		public void AddCharacter(CommodityInstance instance, Slots slot)
		{
			slots[(int)slot] = characterCreation.CreateCharacter(instance);
			OnPartyChanged();
		}

		public void RemoveCharacter(Character character)
		{
			int index = Array.IndexOf(slots, character);
			if (index >= 0)
			{
				slots[index] = null;
				OnPartyChanged();
			}
		}

		public IEnumerator<Character> GetEnumerator()
		{
			return slots.Where(c => c != null).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private void OnPartyChanged()
		{
			Save();
			PartyChangedEvent();
			if (!Contains(currentSelection))
			{
				CurrentSelection = this.FirstOrDefault();
			}
		}

		private void Save()
		{
			for (int i = 0; i < slots.Length; i++)
			{
				data.Set(SLOT_KEY + i, slots[i] == null ? string.Empty : slots[i].CharacterInstanceIdentifier);
			}
			data.Set(SELECTED_KEY, currentSelection == null ? string.Empty : currentSelection.CharacterInstanceIdentifier);
			localDataManager.Save(data);
		}
	}
}
