/*
 * Creates Character objects from wallet instances and caches them by instance, so repeated
 * requests for one instance return the same object and share its alive and outfit state. It is
 * also the default outfit provider: a Character with no stored outfit calls GetOutfitFor from its
 * constructor, which buys the catalog's default outfit and assigns it.
 */
using System.Collections.Generic;
using MazeRunner;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
    /// <summary>
    /// Character factory. Will always return a singleton character.
    /// </summary>
    public class CharacterCreationService : IDefaultOutfitProvider, IService
    {
        private Wallet wallet;
        private Catalog catalog;
        /// <summary>
        /// Keyed by instance, and entries are never removed, so each Character lives as long as
        /// this service.
        /// </summary>
        private Dictionary<CommodityInstance, Character> charLookup = new Dictionary<CommodityInstance, Character>();
        private GalvaVik.PaletteService palette;
        private LocalDataManager localDataManager;

        public CharacterCreationService (Wallet wallet, Catalog catalog, LocalDataManager localDataManager, GalvaVik.PaletteService palette) {
            this.wallet = wallet;
            this.localDataManager = localDataManager;
            this.catalog = catalog;
            this.palette = palette;
        }

        public Character CreateCharacter (CommodityInstance characterData) {
            if (!charLookup.ContainsKey(characterData))
                charLookup.Add(characterData, new Character(wallet, characterData, localDataManager, this, palette));
            return charLookup[characterData];
        }

        public void GetOutfitFor(Character character) {
            // Grab the default outfit, as all characters should have a default.
            Transaction outfitTransaction = catalog.FindTransaction(Tags.OutfitTag, Tags.DefaultTag);

            // Buy said outfit.
            wallet.AttemptBuyNewInstance(outfitTransaction, (inv, tr, err) => {
                // On a failed purchase the character keeps no outfit instance, and its outfit type
                // then reads as the default outfit.
                if (err.HasErrors) {
                    UnityEngine.Debug.LogError("Could not buy default outfit for character: " + err);
                    return;
                }
                character.AssignOutfit((CommodityInstance) inv);
            }, true);
        }
    }
}
