/*
 * Estimates the player's progress toward the next checkpoint on stage levels, as a fraction of the
 * stage's checkpoint spacing. Distance run is summed from DistanceRunEvent. When checkpoint
 * triggers are registered, progress comes from the straight-line distance to the nearest one and
 * the running sum is reset. Otherwise it comes from the running sum. Reading
 * ProgressToNextCheckpoint caches its result and may reset that sum.
 */
using System;
using UnityEngine;
using Sticky.Utils.Services;
using Player;
using Sticky.Utils;
using MazeEngine;

namespace MazeRunner
{
	public class DistanceToCheckpointService : IService
	{
		private CheckpointRegistrationService registrationService;
		private StageSelectorService selectorService;
		private PlayerService playerService;
		/// <summary>
		/// Distance run since the last read that found a registered checkpoint.
		/// </summary>
		private float distanceAdded;
		
		private float lastDistance;
		/// <summary>
		/// Last value returned; given again when the player is not spawned.
		/// </summary>
		private float lastProgress;

		public DistanceToCheckpointService(CheckpointRegistrationService registrationService, StageSelectorService selectorService, PlayerService playerService, GameService gameService, GlobalEvents globalEvents)
		{
			this.registrationService = registrationService;
			this.selectorService = selectorService;
			this.playerService = playerService;
			globalEvents.Subscribe<DistanceRunEvent>(OnDistanceRun, true);
		}
		
		protected void OnDistanceRun(DistanceRunEvent evt)
		{
			distanceAdded += evt.distanceSinceLastUpdate;
		}
		
		/// <summary>
		/// Nothing clamps the result to 0..1: a nearest checkpoint farther than the spacing gives a
		/// negative value, and running past the spacing with none registered gives more than 1.
		/// </summary>
		public float ProgressToNextCheckpoint
		{
			get
			{
				var level = selectorService.GetSelectedLevel();
				var stageLevel = level as StageLevel;

				if (stageLevel == null)
				{
					// Non-stage levels report 0 and also reset the cached value.
					return (lastProgress = 0);
				}

				if (registrationService.Count > 0 && playerService.IsSpawned)
				{
				  // While any checkpoint is registered the running sum is discarded, so the
				  // fallback branch counts only distance run since checkpoints were last present.
				  distanceAdded = 0;
					float closest = float.PositiveInfinity;

					foreach (var checkpoint in registrationService)
					{
						float distance = Vector3.Distance(playerService.PlayerTraveller.transform.position, checkpoint.transform.position);
						closest = Mathf.Min(distance, closest);
					}

					// E.g. spacing 200 and nearest checkpoint 50 away give 1 − 50/200 = 0.75.
					return (lastProgress = 1 - closest / stageLevel.DistanceBetweenCheckpoints);
				}
				else if (playerService.IsSpawned)
				{
					// E.g. 80 units run with spacing 200 gives 0.4.
					return (lastProgress = distanceAdded / stageLevel.DistanceBetweenCheckpoints);
				}

				return (lastProgress);
			}
		}
	}
	
	public class DistanceToCheckpointServiceFactory : IServiceFactory<DistanceToCheckpointService>
	{
		public DistanceToCheckpointService Construct(IServiceLocator serviceLocator)
		{
			CheckpointRegistrationService registrationService = serviceLocator.Get<CheckpointRegistrationService>();
			StageSelectorService levelService = serviceLocator.Get<StageSelectorService>();
			GameService gameService = serviceLocator.Get<GameService>();
			PlayerService playerService = serviceLocator.Get<PlayerService>();
			GlobalEvents globalEvents = serviceLocator.Get<GlobalEvents>();

			return new DistanceToCheckpointService(registrationService, levelService, playerService, gameService, globalEvents);
		}
	}
}
