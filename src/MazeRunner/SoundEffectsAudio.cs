/*
 * Plays one-shot sound effects in response to game events. Awake pulls the event bus, checkpoint
 * service and character collection from the service locator, OnEnable attaches a handler to each
 * event source, and OnDisable detaches the same set. Each handler picks a configured AudioAsset
 * and passes it to TryPlay. Unity runs Awake before OnEnable on the same component, so the
 * services are set before anything subscribes.
 */
namespace MazeRunner
{
	using UnityEngine;
	
	using Sticky.Utils;
	using Sticky.Utils.Services;
	using Store;
	using GalvaVik;
	using System;
	using SLinq;

	public class SoundEffectsAudio : ChanneledAudio
	{
		[SerializeField] AudioAsset reachCampAsset;
		[SerializeField] AudioAsset reachCheckpointAsset;
		[SerializeField] AudioAsset craftOutfitAsset;
		[SerializeField] AudioAsset equipOutfitAsset;
		/// <summary>
		/// Searched in array order on each obstacle entry, so if two entries list the same
		/// CollidableType, the earlier entry's sound is the one played.
		/// </summary>
		[SerializeField] ObstacleSoundAsset[] obstacleSoundAssets = new ObstacleSoundAsset[0];
		[SerializeField] AudioAsset abilityChargedAsset;
		[SerializeField] AudioAsset abilityDepletedAsset;

		GlobalEvents globalEvents;
		CheckpointService checkPointService;
		CharacterCollection characterCollection;

		bool sprintHitCharged;
		bool sprintHitDepleted;

		protected override void Awake()
		{
			base.Awake();
			
			this.globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
			this.checkPointService = ServiceLocator.Instance.Get<CheckpointService>();
			this.characterCollection = ServiceLocator.Instance.Get<CharacterCollection>();
		}

		protected void OnEnable()
		{
			this.globalEvents.Subscribe<RunnerEndEvent>(OnRunnerEndEvent);
			this.globalEvents.Subscribe<TransactionSuccesfulEvent>(OnTransactionSuccesfulEvent);
			this.globalEvents.Subscribe<CollidableObstacleEvent>(OnObstacleDetectedEvent);
			this.globalEvents.Subscribe<CutsceneEvent>(OnCutsceneEvent);
			this.globalEvents.Subscribe<AbilityChargedEvent>(OnAbilityChargedEvent);
			this.globalEvents.Subscribe<AbilityDepletedEvent>(OnAbilityDepletedEvent);
			this.checkPointService.CheckpointReached += OnCheckpointReached;
			// Handlers attach only to characters in the collection at this moment, and the loop in
			// OnDisable must walk the same characters to detach them all.
			foreach (var character in this.characterCollection)
				character.OnOutfitAssigned += OnOutfitAssignEvent;
		}

		protected void OnDisable()
		{
			// Mirrors every subscription in OnEnable, so no handler keeps firing while this
			// component is disabled.
			this.globalEvents.Unsubscribe<RunnerEndEvent>(OnRunnerEndEvent);
			this.globalEvents.Unsubscribe<TransactionSuccesfulEvent>(OnTransactionSuccesfulEvent);
			this.globalEvents.Unsubscribe<CollidableObstacleEvent>(OnObstacleDetectedEvent);
			this.globalEvents.Unsubscribe<CutsceneEvent>(OnCutsceneEvent);
			this.globalEvents.Unsubscribe<AbilityChargedEvent>(OnAbilityChargedEvent);
			this.globalEvents.Unsubscribe<AbilityDepletedEvent>(OnAbilityDepletedEvent);
			this.checkPointService.CheckpointReached -= OnCheckpointReached;
			foreach (var character in this.characterCollection)
				character.OnOutfitAssigned -= OnOutfitAssignEvent;
		}

		[Serializable]
		public class ObstacleSoundAsset
		{
			[SerializeField] public CollidableType[] types;
			[SerializeField] public AudioAsset audioAsset;
		}

		void OnRunnerEndEvent(RunnerEndEvent e)
		{
			if (e.result == RunnerEndEvent.Result.WIN)
				TryPlay(reachCampAsset);
		}

		void OnTransactionSuccesfulEvent(TransactionSuccesfulEvent e)
		{
		}

		void OnObstacleDetectedEvent(CollidableObstacleEvent e)
		{
			// Only events with entered set play a sound. The loop stops at the first entry whose
			// types include e.type, and nothing plays when no entry matches.
			if (!e.entered)
				return;

			foreach (var o in obstacleSoundAssets)
				if (o.types.Any(t => t == e.type))
				{
					TryPlay(o.audioAsset);
					break;
				}
		}

		void OnCutsceneEvent(CutsceneEvent e)
		{
		}

		void OnAbilityChargedEvent(AbilityChargedEvent e)
		{
			// Sprint abilities are excluded: charging any other ability plays abilityChargedAsset,
			// while a sprint charging stays silent. Depletion below follows the same rule.
			var sprintCharged = e.Boost is SprintAbility;
			if (!sprintCharged)
				TryPlay(abilityChargedAsset);
		}

		void OnAbilityDepletedEvent(AbilityDepletedEvent e)
		{
			var sprintDepleted = e.Boost is SprintAbility;
			if (!sprintDepleted)
				TryPlay(abilityDepletedAsset);
		}

		void OnCheckpointReached(CheckpointService.ActivationData e)
		{
			TryPlay(reachCheckpointAsset);
		}

		void OnOutfitAssignEvent(Character arg1, CommodityInstance arg2)
		{
			TryPlay(equipOutfitAsset);
		}
	}
}
