/*
 * Tracks the boosts that are active in a run and ticks each one every frame. Each boost type is
 * resolved through the service locator, and the list holds at most one entry per instance. The
 * first activation starts two endless coroutines on the coroutine service: one calls Update on
 * each active boost, and the other removes any boost whose Valid has turned false. A boost leaves
 * the list either by becoming invalid or when the game stops, and in both cases BoostEndedEvent is
 * raised before Deactivate is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MazeRunner;
using Pickups;
using Sticky.Util.BiDirectionalLocalization;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Store;
using UnityEngine;

namespace Boosts
{
	public class BoostControllerService : IService
	{
		public IEnumerable<IBoost> ActiveBoosts
		{
			get
			{
				return this.activeBoosts;
			}
		}

		public BoostControllerService(IServiceLocator serviceLocator, CoroutineService coroutineService, GameService gameService)
		{
			this.locator = serviceLocator;
			this.coroutineService = coroutineService;

			gameService.GameStopped += OnGameStopped;
		}

		public void ActivateBoost<T>() where T : IBoost
		{
			this.ActivateBoost(typeof(T));
		}

		public void ActivateBoost(Type type)
		{
			if (!this.initialized)
			{
				this.Initialize();
			}

			var boost = this.locator.Get(type) as IBoost;

			// Activate runs on every call, even when the boost is already listed; the Contains
			// check only keeps duplicates out of the list.
			if (!activeBoosts.Contains(boost))
			{
				this.activeBoosts.Add(boost);
			}

			boost.Activate();
		}

		public void ActivateAbilities(Character character)
		{
			var abilities = new List<CommodityType>(character.GetAbilities());
			// AbilityTypes holds the concrete OutfitAbilityBoost subclasses, and each one whose
			// commodity appears among the character's abilities is activated.
			foreach (var type in AbilityTypes)
			{
				if (abilities.Contains(((OutfitAbilityBoost)this.locator.Get(type)).AbilityCommodity))
				{
					this.ActivateBoost(type);
				}
			}
		}

		public bool IsBoostActive<T>() where T : IBoost
		{
			return this.IsBoostActive(typeof(T));
		}

		public bool IsBoostActive(Type type)
		{
			foreach (var boost in this.activeBoosts)
			{
				// Matches the exact runtime type, so asking about a base class such as
				// OutfitAbilityBoost returns false.
				if (boost.GetType() == type)
				{
					return true;
				}
			}

			return false;
		}

		private void Initialize()
		{
			// Both routines loop forever, and the initialized flag keeps them from being started a
			// second time.
			this.coroutineService.StartCoroutine(UpdateBoostsRoutine(), this);
			this.coroutineService.StartCoroutine(StopInvalidBoostsRoutine(), this);
			this.initialized = true;
		}

		private void OnGameStopped(RunnerEndEvent.Result? result)
		{
			this.StopAllBoosts();
		}

		private IEnumerator UpdateBoostsRoutine()
		{
			while (true)
			{
				foreach (var boost in this.activeBoosts)
				{
					boost.Update();
				}

				yield return null;
			}
		}

		private void DeactivateBoost(IBoost boost)
		{
			ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new BoostEndedEvent(boost));
			boost.Deactivate();
		}

		private IEnumerator StopInvalidBoostsRoutine()
		{
			while (true)
			{
				// Walks backwards so that RemoveAt never shifts an unvisited entry into the index
				// just checked.
				for (var i = this.activeBoosts.Count - 1; i >= 0; --i)
				{
					if (!this.activeBoosts[i].Valid)
					{
						this.DeactivateBoost(this.activeBoosts[i]);
						this.activeBoosts.RemoveAt(i);
					}
				}

				yield return null;
			}
		}

		private void StopAllBoosts()
		{
			// Each boost raises its ended event and is deactivated before the list is cleared; the
			// update routines keep running afterwards on the empty list.
			foreach (var boost in this.activeBoosts)
			{
				DeactivateBoost(boost);
			}

			this.activeBoosts.Clear();
		}

		// The outfit abilities, found once rather than at every spawn.
		private static readonly Type[] AbilityTypes = Array.FindAll(typeof(OutfitAbilityBoost).Assembly.GetTypes(),
			type => type.IsSubclassOf(typeof(OutfitAbilityBoost)) && !type.IsAbstract);

		private readonly IServiceLocator locator;
		private readonly CoroutineService coroutineService;

		private bool initialized;
		private List<IBoost> activeBoosts = new List<IBoost>();
	}

	public class BoostControllerServiceFactory : IServiceFactory<BoostControllerService>
	{
		public BoostControllerService Construct(IServiceLocator serviceLocator)
		{
			var coroutineService = serviceLocator.Get<CoroutineService>();
			var gameService = serviceLocator.Get<GameService>();

			return new BoostControllerService(serviceLocator, coroutineService, gameService);
		}
	}
}
