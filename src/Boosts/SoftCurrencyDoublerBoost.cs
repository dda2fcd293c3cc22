using MazeRunner;
using Pickups;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using UnityEngine;

namespace Boosts
{
	public class SoftCurrencyDoublerBoost : IBoost
	{
		public bool Valid
		{
			get { return true; }
		}

		public SoftCurrencyDoublerBoost(GameService gameService)
		{
			this.gameService = gameService;
		}

		public void Activate()
		{
			// when the buff is activated, all coins that are currently spawned will be respawned so that they are automatically doubled
			RespawnAllCurrentCoins();
		}

		public void Update()
		{
			// no need to update anything; as soon as Pickup Controllers are refreshed, they check whether they need to double the soft currency amount
		}

		public void Deactivate()
		{
			// no need to cancel any effect when buff is lost; as soon as Pickup Controllers are refreshed, they check whether they need to double the soft currency amount
		}

		private void RespawnAllCurrentCoins()
		{
			foreach (GameObject trail in gameService.mazeCreator.AllObstacles)
			{
				var pickupControllers = trail.GetComponentsInChildren<PickupSpawner>();
				foreach (var controller in pickupControllers)
				{
					if (controller.IsSoftCurrencyPickup)
					{
						controller.RespawnPickup();
					}
				}
			}
		}

		private readonly GameService gameService;
	}

	/// <summary>
	/// Factory class for SoftCurrencyDoublerBoost.
	/// </summary>
	public class SoftCurrencyDoublerBoostFactory : IServiceFactory<SoftCurrencyDoublerBoost>
	{
		public SoftCurrencyDoublerBoost Construct(IServiceLocator serviceLocator)
		{
			var gameService = serviceLocator.Get<GameService>();
			return new SoftCurrencyDoublerBoost(gameService);
		}
	}
}
