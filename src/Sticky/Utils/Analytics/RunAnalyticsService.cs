/*
 * Collects one run's statistics between Start and Stop and reports them as analytics events. Start
 * resets the counters and subscribes to runner end, death, spawn, distance and pickup events,
 * whose handlers update fields. Each death also sends its own RunnerDied event at once. Stop
 * unsubscribes, raises the lasting run and day counters in the play-time data packet, then sends
 * RunEnded and CommoditiesThisRun with the current chapter, stage, wallet and collected counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Sticky.Utils;
using Sticky.Utils.Services;

using MazeRunner;
using Store;
using Sticky.Utils.Data;
using MazeRuntime;

namespace Sticky.Utils.Analytics
{
	public class RunAnalyticsService : BasicRunnableService
	{
		/// <summary>
		/// Keys for the data packet that holds the lifetime run and day totals. NumRunsPlayed and
		/// NumDaysPlayed read them, and UpdateNumOfRunsPlayed writes them.
		/// </summary>
		const string playTimePacketKey = "PlayTimePacketKey";
		const string numRunsPlayedKey = "NumRuns";
		const string numDaysPlayedKey = "NumDays";

		readonly IAnalyticsService analytics;
		readonly CoroutineService coroutineService;
		readonly CommodityTrackerService commodityTracker;
		private float timeOnThisRun;
		private int timesDied = 0;
		private float distanceRun;
		/// <summary>
		/// running and victory together choose RunEnded's endType. running is true from Start until
		/// a RunnerEndEvent arrives, and a spawn sets it true again.
		/// </summary>
		private bool running = false;
		private bool victory = false;
		Dictionary<CommodityType, int> pickups = new Dictionary<CommodityType, int>();
		
		StageService stageService;
		ChapterService chapterService;
		LocalDataManager dataManager;
		GlobalEvents globalEvents;
		
		Wallet wallet;
 
		public RunAnalyticsService(IAnalyticsService analytics,
		                             CoroutineService coroutineService,
		                             CommodityTrackerService commodityTracker,
		                             StageService stageService,
		                             ChapterService chapterService,
		                             LocalDataManager dataManager,
		                             GlobalEvents globalEvents,
		                             Wallet wallet
		                             )
		{
			this.analytics = analytics;
			this.coroutineService = coroutineService;
			this.commodityTracker = commodityTracker;
			
			this.stageService = stageService;
			this.chapterService = chapterService;
			this.dataManager = dataManager;
			this.globalEvents = globalEvents;
			
			this.wallet = wallet;
		}

		/// <summary>
		/// Read fresh from the data packet on each access, defaulting to 0 before any run has been
		/// counted.
		/// </summary>
		public int NumRunsPlayed { get { return dataManager.GetDataPacket(playTimePacketKey, true). GetInt(numRunsPlayedKey, 0) ; } }
		public int NumDaysPlayed { get { return dataManager.GetDataPacket(playTimePacketKey, true).GetInt(numDaysPlayedKey, 0); } }

		public override void Start()
		{
			base.Start();

			this.timeOnThisRun = 0f;
			this.timesDied = 0;
			this.distanceRun = 0f;
			this.running = true;
			this.victory = false;
			// Reset before subscribing, so each Start begins a fresh run.
			this.pickups.Clear();
			globalEvents.Subscribe<RunnerEndEvent>( OnRunnerEnd );
			globalEvents.Subscribe<RunnerDiedEvent>( OnRunnerDied );
			globalEvents.Subscribe<RunnerSpawnedEvent>( OnRunnerSpawned );
			globalEvents.Subscribe<DistanceRunEvent>( OnDistanceRunUpdated );

			globalEvents.Subscribe<CommodityPickupEvent>(OnPickup);

			// Tied to this service as its context so that Stop can end it with StopContext.
			coroutineService.StartCoroutine(UpdateRoutine(), this);
		}

		public override void Stop()
		{
			base.Stop();
			globalEvents.Unsubscribe<RunnerEndEvent>(OnRunnerEnd);
			globalEvents.Unsubscribe<RunnerDiedEvent>(OnRunnerDied);
			globalEvents.Unsubscribe<RunnerSpawnedEvent>(OnRunnerSpawned);
			globalEvents.Unsubscribe<DistanceRunEvent>(OnDistanceRunUpdated);
			globalEvents.Unsubscribe<CommodityPickupEvent>(OnPickup);
			coroutineService.StopContext(this);
			// The counters update before RunEnded is sent, so numRunsTotal already includes this
			// run, and the first run reports 1.
			UpdateNumOfRunsPlayed();
			SendRunEndEvent();
			SendCollectedDuringRunEvent();
		}

		private void SendRunEndEvent()
		{
			// Example: a RunnerEndEvent with WIN gives "win", and one with any other result gives
			// "gameover". Stopping with no end event, or after a respawn, gives "quit".
			string endType = (victory == true) ? "win" : ((this.running == true) ? "quit" : "gameover");
			ChapterService.Chapter highestChapter;
			ChapterService.Stage highestStage;
			stageService.GetHighestStageAndChapter(out highestChapter, out highestStage);

			int numSoftCurrency, numHardCurrency;
			CommodityQuantity wcq = wallet.GetCommodityQuantity(Commodities.SoftCurrency);
			// Wallet quantities are rounded to whole numbers, so 149.6 soft currency reports as
			// 150.
			numSoftCurrency = Mathf.RoundToInt(wcq.Quantity);
			wcq = wallet.GetCommodityQuantity(Commodities.HardCurrency);
			numHardCurrency = Mathf.RoundToInt(wcq.Quantity);

			// All values are pre-formatted strings, so every back end receives the same text.
			analytics.SendEvent("RunEnded",
				new Dictionary<string, IConvertible>{
					{ "endType", endType },
					{ "timeInRun", Mathf.RoundToInt(timeOnThisRun).ToString() },
					{ "distanceTravelled", Mathf.RoundToInt(distanceRun).ToString() },
					{ "timesDied", timesDied.ToString() },
					{ "chapter", chapterService.CurrentChapter.ChapterNumber.ToString() },
					{ "stage", stageService.CurrentStage.StageNumber.ToString() },
					{ "currentSoftCurrency", numSoftCurrency.ToString() },
					{ "currentHardCurrency", numHardCurrency.ToString() },
					{ "numRunsTotal", NumRunsPlayed.ToString() },
					{ "numDaysTotal", NumDaysPlayed.ToString() },
					{ "highestChapter", highestChapter.ChapterNumber.ToString() },
					{ "highestStage", highestStage.ToString() }
				});
		}

		private void SendCollectedDuringRunEvent()
		{
			analytics.SendEvent("CommoditiesThisRun",
				new Dictionary<string, IConvertible>{
					{ "softCurrency", commodityTracker.GetCount(Commodities.SoftCurrency).ToString() },
					{ "hardCurrency", commodityTracker.GetCount(Commodities.HardCurrency).ToString() },
					{ "parts", commodityTracker.GetCount(Tags.PartTag).ToString() },
					{ "chapter", chapterService.CurrentChapter.ChapterNumber.ToString() },
					{ "stage", stageService.CurrentStage.StageNumber.ToString() }
				});
		}

		private void UpdateNumOfRunsPlayed()
		{
			DataPacket dataPacket = dataManager.GetDataPacket(playTimePacketKey, true);
			int numRunsPlayed = dataPacket.GetInt(numRunsPlayedKey, 0);
			dataPacket.Set(numRunsPlayedKey, numRunsPlayed + 1);

			DateTime currentDateTime = System.DateTime.Now;
			// DateAsFiletime holds the moment the last play day was counted. When it is absent it
			// defaults to now, which gives a zero gap.
			long filetimeLastTimePlayed = Convert.ToInt64(dataPacket.GetString("DateAsFiletime", currentDateTime.ToFileTime().ToString()));
			DateTime lastTimePlayed = System.DateTime.FromFileTime(filetimeLastTimePlayed);
			// A day counts once at least 24 hours have passed since the last counted moment, not
			// when the calendar date changes. Playing at 23:00 and again at 01:00 adds nothing,
			// while a 30-hour gap adds one. The first run always counts because NumDays is not yet
			// stored.
			if(currentDateTime.Subtract(lastTimePlayed).Days > 0 || ! dataPacket.ContainsKey(numDaysPlayedKey) )
			{
				// The stamp moves only when a day is counted, so several short sessions can add up
				// to a new day.
				dataPacket.Set("DateAsFiletime", currentDateTime.ToFileTime().ToString());
				int numDaysPlayed = dataPacket.GetInt(numDaysPlayedKey, 0);
				dataPacket.Set(numDaysPlayedKey, numDaysPlayed + 1);
			}
		}

		private void SendDiedEvent(DamageReason reason, Segment segment)
		{
			// Sent at once on each death, with the distance reached so far and the hazard id of
			// the segment where the death happened.
			analytics.SendEvent("RunnerDied",
			                     	new Dictionary<string, IConvertible>{
				{ "hazard", segment.RuntimeHazardIdentifier },
				{ "type", reason.ToString() },
				{ "distanceTravelled", Mathf.RoundToInt(distanceRun).ToString() },
				{ "chapter", chapterService.CurrentChapter.ChapterNumber.ToString() },
				{ "stage", stageService.CurrentStage.StageNumber.ToString() }
			});
		}

		private IEnumerator UpdateRoutine()
		{
			while (this.IsRunning)
			{
				yield return null;
				timeOnThisRun += Time.deltaTime;
			}
		}

		private void OnRunnerEnd( RunnerEndEvent evt ) 
		{
			running = false;
			victory = evt.result == RunnerEndEvent.Result.WIN;
		}

		private void OnRunnerDied( RunnerDiedEvent evt ) 
		{
			timesDied++;
			SendDiedEvent(evt.reason, evt.segment);
		}

		private void OnRunnerSpawned( RunnerSpawnedEvent evt ) 
		{
			running = true;
		}

		private void OnDistanceRunUpdated( DistanceRunEvent evt ) 
		{
			// Overwritten, not summed, because the event carries the current total distance.
			distanceRun = evt.currentDistance;
		}

		private void OnPickup( CommodityPickupEvent evt )
		{
			CommodityType type = evt.type;
			// The first pickup of a type adds an entry at 0, so the increment leaves it at 1.
			if( pickups.ContainsKey( type ) == false )
			{
				pickups.Add( type, 0 );
			}
			pickups[type] += 1;
		}
	}
}
