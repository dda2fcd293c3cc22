/*
 * The colours of outfits. A colour is a commodity instance whose hidden stats give its red, green
 * and blue; the player collects colours (the catalogue's "color" transactions) and gives one to an
 * outfit, which keeps the colour instance's identifier under "color" in its data. Every colour the
 * player owns fits every outfit. Each runner has a colour of its own: the colour transaction its
 * transaction carries as a tag. A default outfit with no colour given wears the colour of the first
 * runner seen wearing it, which it keeps under "runner" in its data, so that it stays that runner's
 * own when taken off; any other outfit with no colour is grey. The palette selectors of recent
 * purchases are kept, newest on top, for the screens that show what was bought.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MazeRunner;
using Sticky.Utils.Services;
using Store;
using UnityEngine;

namespace GalvaVik
{
    public class PaletteService : IService
    {
        public struct Tint
        {
            public readonly Color Value;

            public Tint(Color value)
            {
                Value = value;
            }

            public static implicit operator Color(Tint tint)
            {
                return tint.Value;
            }
        }

        public class PaletteColor
        {
            public readonly Tint Primary;
            public readonly Tint Secondary;
            public readonly Tint Tertiary;

            public PaletteColor(Color primary, Color secondary, Color tertiary)
            {
                Primary = new Tint(primary);
                Secondary = new Tint(secondary);
                Tertiary = new Tint(tertiary);
            }

            public PaletteColor(Color color) : this(color, color, color)
            {
            }

            public PaletteColor(PaletteColor other) : this(other.Primary, other.Secondary, other.Tertiary)
            {
            }

            public PaletteColor(CommodityInstance colorInstance) : this(FromStats(type => colorInstance.GetStat(type).Quantity))
            {
            }

            public PaletteColor(IEnumerable<CommodityQuantity> stats) : this(FromStats(type => stats.Where(stat => stat.Type == type).Sum(stat => stat.Quantity)))
            {
            }

            private static Color FromStats(Func<CommodityType, float> stat)
            {
                return new Color(stat(Red), stat(Green), stat(Blue), 1f);
            }

            public override bool Equals(object obj)
            {
                PaletteColor other = obj as PaletteColor;
                return other != null && Primary.Value.Equals(other.Primary.Value) && Secondary.Value.Equals(other.Secondary.Value) && Tertiary.Value.Equals(other.Tertiary.Value);
            }

            public override int GetHashCode()
            {
                return Primary.Value.GetHashCode() ^ Secondary.Value.GetHashCode() * 7 ^ Tertiary.Value.GetHashCode() * 13;
            }
        }

        private const string COLOR_DATA = "color";
        private const string RUNNER_DATA = "runner";
        private static readonly Tag ColorTag = new Tag("color");
        private static readonly CommodityType Red = new CommodityType("color_r");
        private static readonly CommodityType Green = new CommodityType("color_g");
        private static readonly CommodityType Blue = new CommodityType("color_b");

        private readonly Wallet wallet;
        private readonly Catalog catalog;
        private readonly Stack<PaletteSelector> recentPalettes = new Stack<PaletteSelector>();

        public PaletteService(Wallet wallet, Catalog catalog)
        {
            this.wallet = wallet;
            this.catalog = catalog;
        }

        public PaletteColor GetOutfitColor(CommodityInstance outfit)
        {
            CommodityInstance color = wallet.GetCommodityInstanceByID(outfit.CustomData.GetString(COLOR_DATA, string.Empty));
            if (color != null)
            {
                return new PaletteColor(color);
            }
            CommodityInstance wearer = wallet.GetCommodityInstanceByTag(Tags.CharacterTag)
                .FirstOrDefault(runner => runner.CustomData.GetString(Character.OUTFIT_DATA, string.Empty) == outfit.InstanceIdentifier);
            if (wearer != null && outfit.CommodityType == Commodities.OutfitDefault && outfit.CustomData.GetString(RUNNER_DATA, string.Empty) == string.Empty)
            {
                outfit.CustomData.Set(RUNNER_DATA, wearer.InstanceIdentifier);
            }
            CommodityInstance runner = wallet.GetCommodityInstanceByID(outfit.CustomData.GetString(RUNNER_DATA, string.Empty));
            return runner == null ? new PaletteColor(Color.grey) : GetDefaultColorForCharacter(runner.AssociatedTransaction);
        }

        public PaletteColor GetOutfitColor(Character character)
        {
            return character.OutfitInstance == null ? GetDefaultColorForCharacter(character.Instance.AssociatedTransaction) : GetOutfitColor(character.OutfitInstance);
        }

        public PaletteColor GetOutfitColor(CommodityType outfitType)
        {
            CommodityInstance color = GetOutfitColorInstances(outfitType).FirstOrDefault();
            return color == null ? new PaletteColor(Color.grey) : new PaletteColor(color);
        }

        public PaletteColor GetDefaultColorForCharacter(Transaction characterTransaction)
        {
            Transaction color = catalog.FindTransactions(ColorTag).FirstOrDefault(t => characterTransaction.HasTags(new Tag(t.Identifier)));
            return color == null ? new PaletteColor(Color.grey) : new PaletteColor(color.GetStats(wallet));
        }

        public List<CommodityInstance> GetOutfitColorInstances(CommodityType outfitType)
        {
            return wallet.GetCommodityInstanceByTag(ColorTag).ToList();
        }

        // The first colour of the catalogue that the player has not collected yet; a runner's own
        // colour is not one to collect.
        public Transaction GetUnownedLockedColor()
        {
            List<Transaction> runners = catalog.FindTransactions(Tags.CharacterTag);
            return catalog.FindTransactions(ColorTag).FirstOrDefault(color => !wallet.GetCommodityInstanceByType(color.Identifier).Any()
                && !runners.Any(runner => runner.HasTags(new Tag(color.Identifier))));
        }

        public void PushRecentPalette(PaletteSelector palette)
        {
            recentPalettes.Push(palette);
        }

        public PaletteSelector PopRecentPalette()
        {
            return recentPalettes.Count == 0 ? null : recentPalettes.Pop();
        }
    }
}
