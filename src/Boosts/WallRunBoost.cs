using Sticky.Util.BiDirectionalLocalization;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using UnityEngine;
using Player;

namespace Boosts
{
	/// <summary>
	/// WallRunBoost unlocks wall running on the CharacterControllerMazePhysics when a player is spawned.
	/// </summary>
	public class WallRunBoost: IBoost
	{
		public bool Valid
		{
			get { return true; }
		}

		public WallRunBoost(PlayerService playerService)
		{
			this.playerService = playerService;
		}

		public void Activate()
		{
			// If the player isn't spawned, we'll wait for him to be spawned.
			ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerSpawnedEvent>(OnPlayerSpawned);

			// If it's already spawned, then unlock it right away.
			if (playerService.IsSpawned)
			{
				UnlockWallrun(playerService.PlayerGameObject);
			}
		}

		public void Update()
		{
			// no need to update anything: we set the values of the CharacterControllerMazePhysics directly either when its spawned or the boost is activated.
		}

		public void Deactivate()
		{
			ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerSpawnedEvent>(OnPlayerSpawned);
		}


		/// <summary>
		/// Unlocks wall run when a player is spawned.
		/// </summary>
		/// <param name="evt">Evt.</param>
		private void OnPlayerSpawned(RunnerSpawnedEvent evt)
		{
			UnlockWallrun(evt.runner);
		}

		/// <summary>
		/// Unlocks the wall run.
		/// </summary>
		/// <param name="player">Player.</param>
		private void UnlockWallrun(GameObject player)
		{
			var cc = player.GetComponent<MazeMovement.CharacterControllerMazePhysics>();
			cc.WallrunPhysics.Unlock();
		}

		private readonly PlayerService playerService;
	}

	/// <summary>
	/// Factory class for WallRunBoost.
	/// </summary>
	public class WallRunBoostFactory : IServiceFactory<WallRunBoost>
	{
		public WallRunBoost Construct(IServiceLocator serviceLocator)
		{
			var playerService = serviceLocator.Get<PlayerService>();
			return new WallRunBoost(playerService);
		}
	}
}
