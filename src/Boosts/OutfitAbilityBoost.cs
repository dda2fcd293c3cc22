/*
 * Base class for outfit abilities. Its constructor binds the subclass GameStarted and Respawn
 * overrides to the GameService events, and validity is judged from the current character.
 */
using MazeRunner;
using Store;
using Player;
using Sticky.Utils.Services;

namespace Boosts
{
	public abstract class OutfitAbilityBoost : IBoost, IService
	{
		private readonly PlayerService playerService;

		public abstract bool AbilityActive { get; }
		public abstract CommodityType AbilityCommodity { get; }

		protected abstract void GameStarted();
		protected abstract void Respawn();

		public abstract void Update();
		public abstract void Activate();
		public abstract void Deactivate();

		public OutfitAbilityBoost(GameService gameService, PlayerService playerService)
		{
			this.playerService = playerService;

			gameService.GameStarted += GameStarted;
			gameService.GameRespawn += Respawn;
		}

		public bool ForceValid { get; set; }

		public bool HasAbility
		{
			get
			{
				if (playerService.CurrentCharacter == null)
				{
					return false;
				}

				return playerService.CurrentCharacter.HasAbility(AbilityCommodity);
			}
		}

		public bool Valid
		{
			get
			{
				// Valid if the current character owns the ability commodity, if the ability is
				// still running, or if ForceValid is set. With no character, only the last two
				// count.
				return HasAbility || AbilityActive || ForceValid;
			}
		}
	}
}
