/*
 * Builds the ShieldAbility from located services plus an effect prefab and a character material
 * loaded from Resources. It throws if either asset is missing, so the service is never built
 * without them.
 */
using Boosts;
using MazeRunner;
using Player;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class ShieldAbilityFactory : IServiceFactory<ShieldAbility>
	{
		private const string EFFECT_PREFAB_PATH = "Effects/ShieldEffect";
		private const string EFFECT_MATERIAL_PATH = "Effects/Materials/Mat_ShieldCharacterMaterial";

		public ShieldAbility Construct(IServiceLocator serviceLocator)
		{
			var game = serviceLocator.Get<GameService>();
			var player = serviceLocator.Get<PlayerService>();
			var coroutines = serviceLocator.Get<CoroutineService>();
			var globalEvents = serviceLocator.Get<GlobalEvents>();
			var partyService = serviceLocator.Get<PartyService>();
			var swipeManager = serviceLocator.Get<SwipeManager>();

			// Each Resources.Load returns null when nothing of that type is at the path, and the
			// checks below turn that null into an exception naming the path.
			var prefab = Resources.Load<GameObject>(EFFECT_PREFAB_PATH);
			if (prefab == null)
			{
				throw new System.Exception("[ShieldAbilityFactory] No prefab found at " + EFFECT_PREFAB_PATH);
			}

			var standardMaterial = Resources.Load<Material>(EFFECT_MATERIAL_PATH);
			if (standardMaterial == null)
			{
				throw new System.Exception("[ShieldAbilityFactory] No material found at " + EFFECT_MATERIAL_PATH);
			}
			// new Material(source) makes a copy, so changes made to the ability's material leave
			// the loaded asset untouched.
			var clonedMaterial = new Material(standardMaterial);

			return new ShieldAbility(game, player, coroutines, globalEvents, partyService, prefab, clonedMaterial, swipeManager);
		}
	}
}
