using System;
using System.Collections.Generic;
using MazeRunner;
using Sticky.Utils.Data;
using Store;
using UnityEngine;
using SLinq;
using Sticky.Utils;

namespace MazeRunner
{
	public class Character : ILiving
	{
        public struct HealthMark
        {
            public readonly int Time;
            public readonly float Health;

            public HealthMark(int time, float health)
            {
                this.Time = time;
                this.Health = health;
            }
        }

		private CommodityInstance characterData;
		private CommodityInstance outfitData;
        private LocalDataManager localDataManager;

        private GalvaVik.PaletteService palette;

        public const string OUTFIT_DATA = "outfit";

        public event Action<Character, CommodityInstance> OnOutfitAssigned = (a, b) => {};

        public Character (Wallet wallet, CommodityInstance characterData, LocalDataManager localDataManager, IDefaultOutfitProvider defaultOutfitProvider, GalvaVik.PaletteService palette)
        {
            this.characterData = characterData;
            this.localDataManager = localDataManager;
            this.palette = palette;

            // Get the outfit, or default outfit, and assign it.
            string instance = characterData.CustomData.GetString(OUTFIT_DATA, string.Empty);
            if (string.IsNullOrEmpty(instance))
            {
                outfitData = null;
                defaultOutfitProvider.GetOutfitFor(this);
            } 
            else
            {
                outfitData = wallet.GetCommodityInstanceByID (instance);
            }
        }

		/// <summary>
		/// Returns the Commodity Type of the character.
		/// </summary>
		public CommodityType CharacterIdentifier { get { return characterData.CommodityType; } }

        /// <summary>
        /// Returns the Commodity Type of the current outfit, or the default outfit if none is worn.
        /// </summary>
        public CommodityType OutfitIdentifier { get { return outfitData == null ? Commodities.OutfitDefault : outfitData.CommodityType; } }

        public string CharacterInstanceIdentifier { get { return characterData.InstanceIdentifier; } }
        /// <summary>
        /// Returns the instance ID of the current wearing outfit.
        /// </summary>
        public string OutfitInstanceIdentifier { get { return outfitData == null ? null : outfitData.InstanceIdentifier; } }

        public CommodityInstance Instance { get { return this.characterData; } }
        public CommodityInstance OutfitInstance { get { return this.outfitData; } }

        /// <summary>
        /// Returns true if the character is alive.
        /// </summary>
        public bool IsAlive { get; private set; }

        /// <summary>
        /// Returns true if the instance is the character instance.
        /// </summary>
        /// <param name="instance"> The instance to compare to. </param>
        public bool CompareTo(CommodityInstance instance)
        {
            return this.characterData == instance;
        }

        /// <summary>
        /// Sets the character's IsAlive value to false.
        /// </summary>
        public void Kill(DamageReason reason)
        {
            IsAlive = false;
        }

        /// <summary>
        /// Returns the value of a stat from this item.
        /// </summary>
        public float GetStat(CommodityType stat)
        {
            if (!stat.HasTag(Tags.StatTag) && !stat.HasTag(Tags.HiddenStatTag))
            {
                Debug.LogError ("Getting stat that doesn't have Stat tag!");
            }
            return characterData.GetStat(stat).Quantity + (outfitData == null ? 0 : outfitData.GetStat (stat).Quantity);
        }

        public GalvaVik.PaletteService.PaletteColor GetOutfitColor() {
            return palette.GetOutfitColor(this);
        }

        /// <summary>
        /// Returns the value of an ability from this item.
        /// </summary>
        public bool HasAbility(CommodityType stat)
        {
            if (!stat.HasTag(Tags.AbilityTag))
            {
                Debug.LogError ("Getting stat that doesn't have Ability tag!");
            }
            return characterData.GetStat(stat).Quantity + (outfitData == null ? 0 : outfitData.GetStat (stat).Quantity) > 0;
        }

        public IEnumerable<CommodityType> GetAbilities() {
            if (outfitData == null)
                return new CommodityType[0];
            return outfitData.GetStats(Tags.AbilityTag).Select(t => t.Type).ToArray();
        }
		
		/// <summary>
		/// Resurrects the character.
		/// </summary>
        public void Resurrect()
        {
            IsAlive = true;
        }

        /// <summary>
        /// Changes the currently assigned Outfit for that character.
        /// </summary>
        public void AssignOutfit(CommodityInstance outfit) {
            characterData.CustomData.Set(OUTFIT_DATA, outfit.InstanceIdentifier);
            this.outfitData = outfit;
            localDataManager.Save();
            OnOutfitAssigned(this, outfit);
        }

        public override int GetHashCode()
        {
            return characterData.GetHashCode();
        }

        public override bool Equals (object obj)
        {
            if (obj == null)
                return false;

            if (obj is Character)
                return this.characterData == ((Character) obj).characterData;

            return false;
        }

        public static bool operator ==(Character a, Character b)
        {
            if (System.Object.ReferenceEquals(a, null) || System.Object.ReferenceEquals(b, null))
                return System.Object.ReferenceEquals(a, null) && System.Object.ReferenceEquals(b, null);

            return a.characterData == b.characterData;
        }

        public static bool operator !=(Character a, Character b)
        {
            return !(a == b);
        }
	}
}
