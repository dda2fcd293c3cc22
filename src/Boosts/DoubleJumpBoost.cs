using Sticky.Util.BiDirectionalLocalization;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using UnityEngine;
using Player;

namespace Boosts
{
	/// <summary>
	/// DoubleJumpBoost unlocks double jumping on the CharacterControllerMazePhysics when a player is spawned.
	/// </summary>
	public class DoubleJumpBoost : IBoost
	{
		public bool Valid
		{
			get { return true; }
		}

		public DoubleJumpBoost(PlayerService playerService)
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
				UnlockDoubleJump(playerService.PlayerGameObject);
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
		/// Unlocks double jump when a player is spawned.
		/// </summary>
		/// <param name="evt">Evt.</param>
		private void OnPlayerSpawned(RunnerSpawnedEvent evt)
		{
			UnlockDoubleJump(evt.runner);
		}

		/// <summary>
		/// Unlocks the double jump.
		/// </summary>
		/// <param name="player">Player.</param>
		private void UnlockDoubleJump(GameObject player)
		{
			var cc = player.GetComponent<MazeMovement.CharacterControllerMazePhysics>();
			cc.JumpPhysics.UnlockDoubleJummp();
		}

		private readonly PlayerService playerService;
	}

	/// <summary>
	/// Factory class for DoubleJumpBoost.
	/// </summary>
	public class DoubleJumpBoostFactory : IServiceFactory<DoubleJumpBoost>
	{
		public DoubleJumpBoost Construct(IServiceLocator serviceLocator)
		{
			var playerService = serviceLocator.Get<PlayerService>();
			return new DoubleJumpBoost(playerService);
		}
	}
}
