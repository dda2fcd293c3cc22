/*
 * Resolves the coin magnet's services from the locator, loads its effect prefab from Resources and
 * its settings from the BoostSettings.json config table, and constructs the ability. A missing
 * prefab stops the service from being built.
 */
using System.Collections;
using Boosts;
using MazeRunner;
using Player;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class CoinMagnetAbilityFactory : IServiceFactory<CoinMagnetAbility>
	{
		private const string EFFECT_PREFAB_PATH = "Effects/CoinMagnetEffect";

		public CoinMagnetAbility Construct(IServiceLocator serviceLocator)
		{
			var game = serviceLocator.Get<GameService>();
			var player = serviceLocator.Get<PlayerService>();
			var globalEvents = serviceLocator.Get<GlobalEvents>();
			var partyService = serviceLocator.Get<PartyService>();
			var swipeManager = serviceLocator.Get<SwipeManager>();
			var coroutineService = serviceLocator.Get<CoroutineService>();

			var prefab = Resources.Load<GameObject>(EFFECT_PREFAB_PATH);
			// Resources.Load returns null when no asset of that type is at the path, and this
			// check turns that into an exception naming the path.
			if (prefab == null)
			{
				throw new System.Exception("[CoinMagnetAbilityFactory] No prefab found at " + EFFECT_PREFAB_PATH);
			}

			Hashtable settings = serviceLocator.Get<ConfigDataManager>().GetHashtableForFileName("BoostSettings.json");

			return new CoinMagnetAbility(game, player, globalEvents, partyService, prefab, settings, swipeManager, coroutineService);
		}
	}
}
