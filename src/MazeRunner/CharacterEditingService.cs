/*
 * Holds the character and outfit type currently selected for editing and raises events when either
 * changes. Selecting the value already held does nothing, so listeners fire only on real changes.
 * On a change the specific event fires before the shared ChangedEvent. The outfit type starts from
 * the default character's outfit but is not updated when another character is selected.
 */
using UnityEngine;
using System;

using Sticky.Utils;
using Sticky.Utils.Services;
using MazeRunner;
using Store;

namespace MazeRunner
{
    public class CharacterEditingService : IService   
    {
        public Character CurrentCharacter { get; private set; }
        public CommodityType CurrentOutfitType { get; private set; }

        public event Action<Character> CharacterChangedEvent;
        public event Action<CommodityType> OutfitChangedEvent;
        public event Action ChangedEvent;

        public CharacterEditingService(Character defaultCharacter)
        {
            CurrentCharacter = defaultCharacter;
            CurrentOutfitType = CurrentCharacter.OutfitIdentifier;
        }

        public void SelectCharacter (Character character) {
            if (this.CurrentCharacter == character)
                return;
            this.CurrentCharacter = character;
            if (CharacterChangedEvent != null)
                CharacterChangedEvent(this.CurrentCharacter);
            if (ChangedEvent != null)
                ChangedEvent();
        }

        public void SelectOutfit(CommodityType outfit) {
            if (this.CurrentOutfitType == outfit)
                return;
            this.CurrentOutfitType = outfit;
            if (OutfitChangedEvent != null)
                OutfitChangedEvent(this.CurrentOutfitType);
            if (ChangedEvent != null)
                ChangedEvent();
        }

    }
}
