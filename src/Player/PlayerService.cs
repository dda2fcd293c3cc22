/*
 * Owns the runner in play, a service. Spawning makes a new runner from the runner prefab on a
 * segment, dressed in the graphics of its character and configured with the game settings, in place
 * of any runner still standing; it runs as the party's selected runner unless the spawn keeps the
 * current one (a respawn after the shield saved it) or a cutscene blocks switching runners, and the
 * abilities of its outfit are switched on through the boost service. Cutscenes can also take the
 * runner out of play for a while.
 */
using System.Collections;
using System.Collections.Generic;
using Boosts;
using MazeMovement;
using MazeRunner;
using MazeRuntime;
using Objectives;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Services;
using UnityEngine;

namespace Player
{
	public class PlayerService : IService
	{
		private readonly GameObject runnerPrefab;
		private readonly PartyService party;
		private readonly CommodityGraphicLibrary graphicLibrary;
		private readonly Hashtable settings;
		private readonly GlobalEvents globalEvents;
		private readonly HashSet<object> switchBlockers = new HashSet<object>();

		public PlayerService(GameObject runnerPrefab, PartyService party, CommodityGraphicLibrary graphicLibrary, Hashtable settings, GlobalEvents globalEvents)
		{
			this.runnerPrefab = runnerPrefab;
			this.party = party;
			this.graphicLibrary = graphicLibrary;
			this.settings = settings;
			this.globalEvents = globalEvents;
		}

		public bool IsSpawned
		{
			get { return PlayerGameObject != null; }
		}

		public Character CurrentCharacter { get; private set; }
		public GameObject PlayerGameObject { get; private set; }
		public RunnerConfiguration PlayerConfiguration { get; private set; }
		public CharacterControllerMazePhysics PlayerController { get; private set; }
		public MazeView PlayerMazeView { get; private set; }

		public RunnerGraphics PlayerGraphics
		{
			get { return PlayerConfiguration.Graphics; }
		}

		public GameObject PlayerTraveller
		{
			get { return PlayerGameObject; }
		}

		public void SpawnPlayer(Segment segment, bool allowCharacterSwitch)
		{
			DestroyPlayer();
			if (CurrentCharacter == null || allowCharacterSwitch && switchBlockers.Count == 0)
			{
				CurrentCharacter = party.CurrentSelection;
			}

			PlayerGameObject = Object.Instantiate(runnerPrefab);
			PlayerConfiguration = PlayerGameObject.GetComponent<RunnerConfiguration>();
			PlayerController = PlayerGameObject.GetComponent<CharacterControllerMazePhysics>();
			PlayerMazeView = PlayerGameObject.GetComponent<MazeView>();
			PlayerConfiguration.Configure(segment, graphicLibrary.InstantiateGraphicsForCharacter(CurrentCharacter), settings, CurrentCharacter);
			ServiceLocator.Instance.Get<BoostControllerService>().ActivateAbilities(CurrentCharacter);

			globalEvents.Invoke(new RunnerSpawnedEvent(PlayerGameObject));
			globalEvents.Invoke(new RunnerBeginEvent());
		}

		public void DestroyPlayer()
		{
			if (IsSpawned)
			{
				Object.Destroy(PlayerGameObject);
			}
			PlayerGameObject = null;
		}

		public void DisablePlayer()
		{
			PlayerGameObject.SetActive(false);
		}

		public void EnablePlayer()
		{
			PlayerGameObject.SetActive(true);
		}

		public void BlockCharacterSwitching(object context)
		{
			switchBlockers.Add(context);
		}

		public void ReleaseCharacterSwitchingBlock(object context)
		{
			switchBlockers.Remove(context);
		}
	}

	public class PlayerServiceFactory : IServiceFactory<PlayerService>
	{
		private const string RUNNER_PREFAB_PATH = "Runner";

		public PlayerService Construct(IServiceLocator serviceLocator)
		{
			return new PlayerService(Resources.Load<GameObject>(RUNNER_PREFAB_PATH), serviceLocator.Get<PartyService>(),
				serviceLocator.Get<CommodityGraphicLibrary>(), serviceLocator.Get<ConfigDataManager>().GetHashtableForFileName("GameSettings.json"),
				serviceLocator.Get<GlobalEvents>());
		}
	}
}
