/*
 * Computes the run score as distance times baseScorePerMeter, then passes it through one instance
 * of each ScoreModifier type found by reflection: checkpoint and sprint bonuses add to it and the
 * stage multiplier scales it. ScoreTrackerService resets every modifier on Start. On each
 * DistanceRunEvent it adds the distance and publishes a ScoreUpdateEvent carrying the new score
 * and the change. The modifiers apply in the HashSet's enumeration order, and because one
 * multiplies while the others add, that order affects the total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Services;
using Store;
using SLinq;

using UnityEngine;

using Commodities = Store.Commodities;
using PlayerService = Player.PlayerService;



namespace MazeRunner
{

	public abstract class ScoreModifier
	{
		/// <summary>
		/// Every subclass needs a public constructor taking IServiceLocator, because the tracker
		/// creates them with Activator.CreateInstance(type, locator).
		/// </summary>
		public ScoreModifier(IServiceLocator locator) {}

		public abstract float ModifyScore(float score);

		public virtual void Reset() {}
	}



	public class CheckpointScoreBonus : ScoreModifier, IDisposable
	{
		private readonly CheckpointService checkpointService;
		private readonly Hashtable settings;
		
		
		
		public CheckpointScoreBonus(IServiceLocator locator) : base(locator)
		{
			this.checkpointService = locator.Get<CheckpointService>();

			this.settings = locator.Get<ConfigDataManager>().GetHashtableForFileName("GameSettings.json");

			// Stays subscribed until Dispose, so bonuses can accumulate across runs unless Reset
			// is called.
			this.checkpointService.CheckpointReached += this.OnCheckpointActivated;
		}



		public float CurrentBonus { get; private set; }



		public override void Reset() {
			base.Reset();

			this.CurrentBonus = 0F;
		}

		public override float ModifyScore(float score) {
			return score + this.CurrentBonus;
		}

		public void Dispose() {
			if (this.checkpointService != null) {
				this.checkpointService.CheckpointReached -= this.OnCheckpointActivated;
			}
		}


		private void OnCheckpointActivated(CheckpointService.ActivationData data)
		{
			// Adds the value mapped to this checkpoint number in checkpointScoreBonusMapping, or
			// 10 when none is mapped; two unmapped checkpoints add 20.
			this.CurrentBonus += (float)this.settings
				.GetTable("checkpointScoreBonusMapping")
				.GetMapped("checkpoint", data.Number, 10F);
		}
	}



	public class SprintScoreBonus : ScoreModifier, IDisposable
	{
		private readonly GlobalEvents globalEvents;
		private readonly SprintAbility sprintAbility;
		private readonly PlayerService playerService;


		
		public SprintScoreBonus(IServiceLocator locator) : base(locator)
		{
			this.globalEvents = locator.Get<GlobalEvents>();
			this.sprintAbility = locator.Get<SprintAbility>();
			this.playerService = locator.Get<PlayerService>();

			// Subscribes at construction, independently of the tracker's Start and Stop.
			this.globalEvents.Subscribe<DistanceRunEvent>(this.OnDistanceRun);
		}



		public float CurrentBonus { get; private set; }

		public bool IsActive {
			get { return this.sprintAbility.AbilityActive; }
		}



		public override void Reset() {
			base.Reset();

			this.CurrentBonus = 0F;
		}

		public override float ModifyScore(float score) {
			return score + this.CurrentBonus;
		}

		public void Dispose() {
			this.globalEvents.Unsubscribe<DistanceRunEvent>(this.OnDistanceRun);
		}


		private void OnDistanceRun(DistanceRunEvent evt)
		{
			if (this.sprintAbility.AbilityActive) {
				// Adds only the part above 1x: moving 4 m with a multiplier of 1.5 adds 4 × 0.5 =
				// 2 directly to the score, without scaling by baseScorePerMeter.
				this.CurrentBonus += evt.distanceSinceLastUpdate *
					(this.playerService.CurrentCharacter.GetStat(Commodities.SprintScoreMultiplier) - 1);
			}
		}
	}
		
	
	
	public class StageScoreMultiplier : ScoreModifier
	{
		private readonly StageService stageService;
		private readonly Hashtable mapping;
		private readonly System.Text.RegularExpressions.Regex stagePattern;

		private object entry;
		/// <summary>
		/// Starts at -2, so the first call with any other stage index performs the lookup.
		/// </summary>
		private int lastCache = -2;



		public StageScoreMultiplier(IServiceLocator locator) : base(locator)
		{
			this.stageService = locator.Get<StageService>();

			Hashtable settings = locator.Get<ConfigDataManager>().GetHashtableForFileName("GameSettings.json");
			this.mapping = settings.GetTable("stageScoreMultiplierMapping");

			this.stagePattern = new System.Text.RegularExpressions.Regex(@"^stage_([0-9]+)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}



		public float CurrentMultiplier {
			get { return this.GetMultiplier(this.stageService.CurrentStage); }
		}



		public override float ModifyScore(float score) {
			return score * this.CurrentMultiplier;
		}


		private float GetMultiplier(ChapterService.Stage stage)
		{
			// Only the last stage's entry is cached, so the mapping is searched again only when
			// the stage index changes.
			if (this.lastCache != stage.StageIndex) {
				this.lastCache = stage.StageIndex;
				// An unmapped stage yields the default of 1.
				this.entry = this.mapping.GetMapped(this.stagePattern, stage.StageIndex, 1F);
			}

			// A null entry also falls back to a multiplier of 1.
			if (this.entry != null) {
				return (float)this.entry;
			}
			return 1F;
		}
	}


	
	public class ScoreTrackerService : BasicRunnableService
	{
		public float Score {
			get {
				float result = this.BaseScore;
				foreach (ScoreModifier modifier in this.scoreModifiers) {
					result = modifier.ModifyScore(result);
				}
				return result;
			}
		}

		public float BaseScore {
			// For example, 35 m at the default of 10 per meter gives a base score of 350.
			get { return this.distanceRun * this.settings.GetFloat("baseScorePerMeter", 10F); }
		}
		
		
		private readonly Wallet wallet;
		private readonly GlobalEvents globalEvents;
		private readonly Hashtable settings;

        private readonly HashSet<ScoreModifier> scoreModifiers;

		private float distanceRun;



		public ScoreTrackerService(IServiceLocator locator, GlobalEvents globalEvents, Hashtable settings) {
			this.globalEvents = globalEvents;
			this.settings = settings;

            // Builds one instance for each type that Reflect.AllTypesFrom returns, passing each
            // the locator.
            this.scoreModifiers = new HashSet<ScoreModifier>(Reflect.AllTypesFrom<ScoreModifier>()
                .Select(type => (ScoreModifier) Activator.CreateInstance(type, locator)));
		}



		public T GetScoreModifier<T>() where T : ScoreModifier {
            // Returns the first modifier of type T, or null when none matches.
            return this.scoreModifiers.Where(sm => sm is T).FirstOrDefault() as T;
		}



		public override void Start() {
			base.Start();

			this.ResetScore();
			// Resets before subscribing, so the first event of a run starts from zero.
			this.globalEvents.Subscribe<DistanceRunEvent>(this.OnDistanceRun);
		}

		public override void Stop() {
			base.Stop();

			this.globalEvents.Unsubscribe<DistanceRunEvent>(this.OnDistanceRun);
		}


		private void ResetScore()
		{
			foreach (ScoreModifier modifier in this.scoreModifiers) {
				modifier.Reset();
			}

			this.distanceRun = 0F;
		}

		private void OnDistanceRun(DistanceRunEvent evt)
		{
			// The change is measured around the distance update; 2 m at 10 per meter with no bonus
			// and a multiplier of 1 gives a change of 20.
			float prevScore = this.Score;
			this.distanceRun += evt.distanceSinceLastUpdate;

			this.globalEvents.Invoke(new ScoreUpdateEvent(this.Score, this.Score - prevScore));
		}
	}



	public class ScoreTrackingServiceFactory : IServiceFactory<ScoreTrackerService>
	{
		public ScoreTrackerService Construct (IServiceLocator serviceLocator)
		{
			GlobalEvents events = serviceLocator.Get<GlobalEvents>();
			Hashtable settings = serviceLocator.Get<ConfigDataManager>().GetHashtableForFileName("GameSettings.json");
			return new ScoreTrackerService(serviceLocator, events, settings);
		}
	}
}
