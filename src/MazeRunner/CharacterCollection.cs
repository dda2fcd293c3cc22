/*
 * Builds the list of owned characters on each read: for each catalog transaction tagged as a
 * character, it takes the first wallet instance of that type and turns it into a Character through
 * the creation service, which returns the same Character for the same instance. Plain enumeration
 * and AvailableCharacters yield every owned character, party members included. NonPartyCharacters
 * filters that list against the party.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils;
using Store;
using System.Linq;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class CharacterCollection : IEnumerable<Character>, IService
    {   
        private PartyService party;
        private Wallet wallet;
        private Catalog catalog;
        private CharacterCreationService characterCreation;
        
        public CharacterCollection(CharacterCreationService characterCreation, PartyService party, Wallet wallet, Catalog catalog)
        {
            this.characterCreation = characterCreation;
            this.party = party;
            this.catalog = catalog;
            this.wallet = wallet;
        }

        /// <summary>
        /// Rebuilt on every access, so each caller gets a new list. Character types with no
        /// instance in the wallet are skipped, and only the first instance of a type is used.
        /// </summary>
        private List<Character> allCharacters {
            get {
                List<Character> characters = new List<Character>();
                foreach (Transaction transaction in catalog.FindTransactions(Tags.CharacterTag))
                {
                    var instance = this.wallet.GetCommodityInstanceByType(transaction.Identifier)
                        .FirstOrDefault();
                    if (instance != null)
                        characters.Add(characterCreation.CreateCharacter(instance));
                }
                
                return characters;
            }
        }

        /// <summary>
        /// Lazily filters a freshly built list, so party changes made before the sequence is walked
        /// are still seen.
        /// </summary>
        private IEnumerable<Character> characters {
            get {
                return this.allCharacters.Where(c => !this.party.Contains(c));
            }
        }

        /// <summary>
        /// Returns an enumerator rather than a sequence, so the result can be walked only once.
        /// </summary>
        public IEnumerator<Character> NonPartyCharacters { get { return this.characters.GetEnumerator(); } }
        public IEnumerable<Character> PartyCharacters { get { return this.party; } } 
        public IEnumerable<Character> AvailableCharacters { get { return this.allCharacters; } }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
        {
            return GetEnumerator();
        }

        public IEnumerator<Character> GetEnumerator ()
        {
            return this.allCharacters.GetEnumerator();
        }
    }
}
