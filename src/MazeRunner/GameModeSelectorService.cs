/*
 * Keeps at most one active game mode controller. ActivateGameMode resolves the controller type
 * from the service locator and activates it, and refuses while another mode is active.
 * DeactivateGameMode disposes and clears the active mode. Every game stop deactivates it, so a new
 * mode can be activated after each game ends.
 */
using UnityEngine;
using System;
using Sticky.Utils.Developer;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class GameModeSelectorService : IService
	{
		private IServiceLocator serviceLocator;

		public GameModeSelectorService(IServiceLocator serviceLocator, GameService gameService)
		{
			this.serviceLocator = serviceLocator;
			gameService.GameStopped += OnGameStopped;
		}
		
		public IGameModeController CurrentGameMode { get; private set; }
		
		public void ActivateGameMode<T>() where T : IGameModeController
		{
			if(CurrentGameMode != null)
			{
				throw new Exception("[GameModeSelectorService] There's allready a GameMode active");
			}
			
			// The mode is stored before Activate runs, so if Activate throws it still counts as
			// active until it is deactivated.
			CurrentGameMode = serviceLocator.Get<T>();
			CurrentGameMode.Activate();
		}
		
		public void DeactivateGameMode()
		{
			// Does nothing when no mode is active, so repeated calls and stops without a mode have
			// no effect.
			if(CurrentGameMode != null)
			{
				CurrentGameMode.Dispose();
				CurrentGameMode = null;
			}
		}
		
		private void OnGameStopped(RunnerEndEvent.Result? result)
		{
			DeactivateGameMode();
		}
	}
	
	public class GameModeSelectorServiceFactory : IServiceFactory<GameModeSelectorService>
	{
		public GameModeSelectorService Construct(IServiceLocator serviceLocator)
		{
			GameService gameService = serviceLocator.Get<GameService>();

			return new GameModeSelectorService(serviceLocator, gameService);
		}
	}
}
