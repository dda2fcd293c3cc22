/*
 * Shares one instantiated model per character among any number of requesters.
 * RequestCharacterModel builds the model on the first request and only records the caller on later
 * ones. ReturnCharacterModel removes the caller, and the model is destroyed and its entry dropped
 * once no requester is left, so each request should be matched by a return with the same requester
 * object.
 */
using Sticky.Utils.Services;
using System.Collections.Generic;
using UnityEngine;

namespace MazeRunner
{
    public class PartyCharacterDisplayService : IService
    {
		private CommodityGraphicLibrary graphicLibrary;
		private Dictionary<Character, CharacterRequestEntry> characterRequests = new Dictionary<Character, CharacterRequestEntry>();

		public PartyCharacterDisplayService(CommodityGraphicLibrary graphicLibrary)
		{
			this.graphicLibrary = graphicLibrary;
		}

		public GameObject RequestCharacterModel(Character character, object requester)
		{
			GameObject characterObject = null;
			if (characterRequests.ContainsKey(character) == false)
			{
				//instantiate the model
				characterObject = graphicLibrary.InstantiateGraphicsForCharacter(character);
				Animation anim = characterObject.GetComponentInChildren<Animation>();
				//animation starts are randomized
				foreach (AnimationState state in anim) state.normalizedTime = Random.value;
				characterRequests.Add(character, new CharacterRequestEntry(requester, characterObject));
			}
			else
			{
				CharacterRequestEntry entry = characterRequests[character];
				entry.AddRequester(requester);
				characterObject = entry.ObjectInstance;
			}
			return characterObject;
		}

		public void ReturnCharacterModel(Character character, object requester)
		{
			if (characterRequests.ContainsKey(character))
			{
				characterRequests[character].RemoveRequester(requester);
			}
			// Entries are gathered first and removed after the loop because a Dictionary can't be
			// changed while it is enumerated; this sweep drops every empty entry, not only the
			// returned one.
			List<Character> removals = new List<Character>();
			foreach (KeyValuePair<Character, CharacterRequestEntry> entry in characterRequests)
			{
				if (entry.Value.NumRequesters == 0) removals.Add(entry.Key);
			}
			foreach (Character removal in removals)
			{
				characterRequests.Remove(removal);
			}
		}

		/// <summary>
		/// Though this is a struct, copies read from the dictionary share one requesters list, so
		/// adding or removing on a copy still changes the stored entry.
		/// </summary>
		private struct CharacterRequestEntry
		{
			List<object> requesters;
			public int NumRequesters { get { return requesters.Count; } }
			public GameObject ObjectInstance { get; private set; }
			public CharacterRequestEntry(object requester, GameObject objectInstance)
			{
				requesters = new List<object>();
				requesters.Add(requester);
				ObjectInstance = objectInstance;
			}

			public void AddRequester(object requester)
			{
				if (requesters.Contains(requester) == false) requesters.Add(requester);
			}
			public void RemoveRequester(object requester)
			{
				requesters.Remove(requester);
				if (requesters.Count == 0) GameObject.Destroy(ObjectInstance);
			}
		}
	}
}
