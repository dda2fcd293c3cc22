/*
 * Sends store, objective and pickup analytics events. Start subscribes to five global events and
 * Stop removes the same five. Each handler clears and refills one shared parameter dictionary,
 * then hands it to the analytics service. Transaction events are reported only when the
 * transaction carries the analysis tag, and PrepareTransactionEvent builds their common
 * parameters. Successful in-app purchases also go to the IAP analytics interface with their
 * purchase metadata.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Analytics;
using Sticky.Utils.Services;
using UnityEngine;
using System.Collections.Generic;
using ErrorHandling;
using Store;
using Objectives;

namespace MazeRunner
{
	public class CommodityAnalyticsService : BasicRunnableService
	{
		private readonly IAnalyticsService analytics;
		private readonly IIAPAnalyticsService iapAnalytics;
		
		private readonly StageService stageService;
		private readonly ChapterService chapterService;
		
		/// <summary>
		/// Shared by all handlers; each clears it before adding, so Add never meets a leftover key,
		/// but the same instance is passed to every SendEvent call.
		/// </summary>
		private readonly Dictionary<string, IConvertible> paramsDict;
		
		private readonly GlobalEvents globaleEvents;
		
		public CommodityAnalyticsService(IAnalyticsService analytics, IIAPAnalyticsService iapAnalytics, GlobalEvents globaleEvents, StageService stageService, ChapterService chapterService)
		{
			this.analytics = analytics;
			this.iapAnalytics = iapAnalytics;
			this.globaleEvents = globaleEvents;
			this.stageService = stageService;
			this.chapterService = chapterService;
			
			paramsDict = new Dictionary<string, IConvertible>();
		}
		
		public override void Start()
		{
			base.Start();
			
			globaleEvents.Subscribe<TransactionSuccesfulEvent>(OnTransactionSuccesfull);
			globaleEvents.Subscribe<TransactionFailedEvent>(OnTransactionFailed);
			globaleEvents.Subscribe<TransactionCancelledEvent>(OnTransactionCancelled);
			globaleEvents.Subscribe<ObjectiveClaimedEvent>(OnObjectiveClaimed);
			globaleEvents.Subscribe<CommodityPickupEvent>(OnPickup);
		}

		public override void Stop()
		{
			base.Stop();
			
			globaleEvents.Unsubscribe<TransactionSuccesfulEvent>(OnTransactionSuccesfull);
			globaleEvents.Unsubscribe<TransactionFailedEvent>(OnTransactionFailed);
			globaleEvents.Unsubscribe<TransactionCancelledEvent>(OnTransactionCancelled);
			globaleEvents.Unsubscribe<ObjectiveClaimedEvent>(OnObjectiveClaimed);
			globaleEvents.Unsubscribe<CommodityPickupEvent>(OnPickup);
		}
		
		private void OnTransactionSuccesfull(TransactionSuccesfulEvent evt)
		{
			// Untagged transactions produce no event of any kind, including no IAP event.
			if(evt.Transaction.HasTags(Store.Tags.AnalyseTag))
			{
				// Builds the common parameters; the success event adds nothing further to them.
				PrepareTransactionEvent(evt);
				
				analytics.SendEvent("TransactionSuccesful", paramsDict);
				
				if(evt.IsIAP)
				{
					// Each piece of purchase metadata is optional; a missing one becomes a
					// placeholder string, or -1 for the price, so the IAP event is still sent.
					var identifierData = evt.Result.GetMetaDataOfType<IAPIdentifierMetaData>();
					string identifier = identifierData == null ? "no-id" : identifierData.Identifier;
					
					var categoryData = evt.Result.GetMetaDataOfType<IAPCategoryMetaData>();
					string category = categoryData == null ? "no-cat" : categoryData.Category;
					var currencyCodeData = evt.Result.GetMetaDataOfType<IAPCurrencyCodeMetaData>();
					string currencyCode = currencyCodeData == null ? "no-code" : currencyCodeData.CurrencyCode;
					var formattedPriceData = evt.Result.GetMetaDataOfType<IAPFormattedPriceMetaData>();
					string formattedPrice = formattedPriceData == null ? "no-format" : formattedPriceData.FormattedPrice;
					var priceData = evt.Result.GetMetaDataOfType<IAPPriceMetaData>();
					float price = priceData == null ? -1f : priceData.Price;
					var receiptData = evt.Result.GetMetaDataOfType<IAPReceiptMetaData>();
					string receipt = receiptData == null ? "no-receipt" : receiptData.Receipt;
					var verifiedData = evt.Result.GetMetaDataOfType<IAPVerifiedMetaData>();
					// Counts as verified only when a receipt is present and the verification
					// metadata says true; a true flag without a receipt reports false.
					bool verified = verifiedData != null && receiptData != null && verifiedData.Verified;
					
					iapAnalytics.SendIAPEvent(identifier, category, price, formattedPrice, currencyCode, verified, receipt);
				}
			}
		}
		
		private void OnTransactionFailed(TransactionFailedEvent evt)
		{
			if(evt.Transaction.HasTags(Store.Tags.AnalyseTag))
			{
				// Must run before the extra key is added, because it clears the dictionary.
				PrepareTransactionEvent(evt);
				paramsDict.Add("errors", evt.error.ToString().ClampIfOver(255));
				analytics.SendEvent("TransactionFailed", paramsDict);
			}
		}
		
		private void OnTransactionCancelled(TransactionCancelledEvent evt)
		{
			if(evt.Transaction.HasTags(Store.Tags.AnalyseTag))
			{
				PrepareTransactionEvent(evt);
				analytics.SendEvent("TransactionCancelled", paramsDict);
			}
		}
		
		private void OnObjectiveClaimed(ObjectiveClaimedEvent evt)
		{
			paramsDict.Clear();
			paramsDict.Add("identifier", evt.Objective.TypeIdentifier);
			paramsDict.Add("rewardType", evt.Objective.SaveData.Reward.Type.Identifier);
			// "0.##" keeps at most two decimals and drops trailing zeros: 3 gives "3", 2.5 gives
			// "2.5", 1.257 gives "1.26".
			paramsDict.Add("rewardValue", evt.Objective.SaveData.Reward.Quantity.ToString("0.##"));
			analytics.SendEvent("ObjectiveClaimed", paramsDict);
		}

		private void OnPickup(CommodityPickupEvent evt)
		{
			paramsDict.Clear();
			// Reports the pickup's runtime class name, so each subclass is reported under its own
			// name.
			paramsDict.Add("type", evt.pickup.GetType().Name);
			analytics.SendEvent("Pickup", paramsDict);
		}

		/// <summary>
		/// Fills the seven parameters shared by transaction events: identifier, tier and IAP flag
		/// from the event, the current chapter and stage, and the highest chapter and stage from
		/// the stage service.
		/// </summary>
		private void PrepareTransactionEvent(TransactionEvent evt)
		{
			ChapterService.Chapter highestChapter;
			ChapterService.Stage highestStage;
			// Fetched before the clear; both out values are dereferenced below, so they must be
			// non-null.
			stageService.GetHighestStageAndChapter(out highestChapter, out highestStage);
			
			paramsDict.Clear();
			
			paramsDict.Add("identifier", evt.Transaction.Identifier.ClampIfOver(255));
			paramsDict.Add("tier", evt.TierIndex.ToString().ClampIfOver(255));
			// TierIndex and IsIAP are recomputed from the transaction on each read.
			paramsDict.Add("iap", evt.IsIAP.ToString().ClampIfOver(255));
			paramsDict.Add("chapter", chapterService.CurrentChapter.ChapterNumber.ToString());
			paramsDict.Add("stage", stageService.CurrentStage.StageNumber.ToString());
			paramsDict.Add("highestChapter", highestChapter.ChapterNumber.ToString());
			paramsDict.Add("highestStage", highestStage.StageNumber.ToString());
		}
	}
	
	public class CommodityAnalyticsServiceFactory : IServiceFactory<CommodityAnalyticsService>
	{
		public CommodityAnalyticsService Construct(IServiceLocator serviceLocator)
		{
			AmazonAnalyticsService analytics = serviceLocator.Get<AmazonAnalyticsService>();
			GlobalEvents globaleEvents = serviceLocator.Get<GlobalEvents>();
			StageService stageService = serviceLocator.Get<StageService>();
			ChapterService chapterService = serviceLocator.Get<ChapterService>();
			
			// The one Amazon service instance fills both the general analytics role and the IAP
			// analytics role.
			return new CommodityAnalyticsService(analytics, analytics, globaleEvents, stageService, chapterService);
		}
	}
}
