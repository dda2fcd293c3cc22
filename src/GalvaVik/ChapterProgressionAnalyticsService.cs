/*
 * Turns each completed stage into a one-time "funnel.c<chapter>" analytics event. The constructor
 * subscribes to the stage service's completion event. Each completion is reduced to one integer
 * key and checked against PlayerPrefs, then marked and only then reported, so a stage replayed on
 * the same device is reported once. The factory wires in the Amazon analytics service and the
 * stage service.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Analytics;
using Sticky.Utils.Services;
using UnityEngine;
using System.Collections.Generic;

namespace GalvaVik
{
	public class ChapterProgressionAnalyticsService : BasicRunnableService
	{
		private readonly IAnalyticsService analytics;
		private readonly MazeRunner.CheckpointService checkpointService;
		private readonly MazeRunner.GameService gameService;
		
		private readonly MazeRunner.StageService stageService;

		/// <summary>
		/// Only the analytics sink is stored; the stage service is used just to subscribe, and
		/// nothing here unsubscribes the handler.
		/// </summary>
		public ChapterProgressionAnalyticsService(IAnalyticsService analytics, MazeRunner.StageService stageService)
		{
			this.analytics = analytics;
			
			stageService.OnStageCompleted += StageCompleted;
		}
		
		private void StageCompleted (MazeRunner.ChapterService.Chapter chapter, MazeRunner.ChapterService.Stage stage)
		{
			// Key = chapter × 100 + stage, e.g. chapter 3, stage 7 gives 307 and the PlayerPrefs
			// key "CP_307"; keys stay distinct per chapter and stage only while stage numbers are
			// below 100.
			int progress = 0;
			progress += chapter.ChapterNumber * 100;
			progress += stage.StageNumber;
			// A key of zero or less, such as chapter 0 stage 0, is neither filed nor reported.
			if (progress > 0 && !WasFiled(progress))
			{
				// Filing happens before sending, so the mark is already set even if the send
				// throws.
				File(progress);
				SendAnalyticsEvent(chapter.ChapterNumber, stage.StageNumber);
			}
		}
		
		private void SendAnalyticsEvent(int chapter, int stage)
		{
			string stageStr = stage.ToString();
			// The chapter goes into the event name and the stage, as a string, into the single
			// "progression" parameter; chapter 3 stage 7 sends "funnel.c3" with progression "7".
			var paramsDict = new Dictionary<string, IConvertible>() { {"progression", stageStr} };
			Debug.Log("<color=blue>Progression Analytics></color> <color=green>" + ("funnel.c" + chapter) + " " + stageStr + "</color>");
			analytics.SendEvent("funnel.c" + chapter, paramsDict);
		}
		
		private bool WasFiled(int chapterProgress)
		{
			// Only the key's presence matters; the stored value is never read.
			return PlayerPrefs.HasKey("CP_" + chapterProgress);
		}
		
		private void File(int chapterProgress)
		{
			PlayerPrefs.SetInt("CP_" + chapterProgress, 1);
		}
	}
	
	public class ChapterProgressionAnalyticsServiceFactory : IServiceFactory<ChapterProgressionAnalyticsService>
	{
		public ChapterProgressionAnalyticsService Construct(IServiceLocator serviceLocator)
		{
			// The Amazon service is resolved by its concrete type and passed in as the generic
			// analytics interface.
			IAnalyticsService analytics = serviceLocator.Get<AmazonAnalyticsService>();
			
			MazeRunner.StageService stageService = serviceLocator.Get<MazeRunner.StageService>();
			
			return new ChapterProgressionAnalyticsService(analytics, stageService);
		}
	}
}
