/*
 * Holds what an overview render should show: character type, outfit type and outfit colour, plus a
 * party slot. It raises ChangedEvent after each single change. SetRenderFromCharacter copies all
 * three from a character, so listeners get three events in a row. With a null character it only
 * sets IsNullCharacter true and IsNullColor false, keeps the previous values and raises nothing.
 * CurrentSlot has a public setter that raises no event.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;

using S = GalvaVik;

namespace MazeRunner
{
    public class OverviewRendererService : IService
    {
        public event Action ChangedEvent;

        public CommodityType CurrentCharacter { get; private set; }      
        public CommodityType CurrentOutfitType { get; private set; }  
        public S.PaletteService.PaletteColor CurrentOutfitColor { get; private set; }  
        public PartyService.Slots CurrentSlot { get; set; }    

        public bool IsNullCharacter { get; private set; }
        public bool IsNullColor { get; private set; }

        public OverviewRendererService(Character defaultCharacter) 
        {
            SetRenderFromCharacter(defaultCharacter);
        }

        public void SetRenderFromCharacter(Character character) 
        {
            // For a non-null character, IsNullColor is set true here only until SelectColor below
            // sets it false.
            IsNullCharacter = character == null;
            IsNullColor = !IsNullCharacter;
            if (!IsNullCharacter)
            {
                SelectCharacter(character.CharacterIdentifier);
                SelectOutfit(character.OutfitIdentifier);
                SelectColor(character.GetOutfitColor(), false);
            }
        }

        public void SelectCharacter(CommodityType character)
        {
            IsNullCharacter = false;
            CurrentCharacter = character;
            InvokeChange();
        }

        public void SelectOutfit(CommodityType outfit)
        {
            CurrentOutfitType = outfit;
            InvokeChange();
        }

        public void SelectColor(S.PaletteService.PaletteColor newColor, bool isNull)
        {
            IsNullColor = isNull;
            CurrentOutfitColor = newColor;
            InvokeChange();
        }

        private void InvokeChange()
        {
            if (ChangedEvent != null)
                ChangedEvent();
        }
    }
}
