/*
 * Sends analytics through the AWS-backed analytics component. Generic events become AnalyticEvent
 * objects with the parameters attached as attributes, and purchases go to a dedicated
 * product-purchase call. The factory builds the GameObject that carries the AWS initializer and
 * the analytics component, and it registers the provider asset loaded from Resources.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using MelriLor.Analytics;
using System.IO;

using Sticky.Utils.Services;

namespace Sticky.Utils.Analytics {

public class AmazonAnalyticsService : BasicRunnableService, IAnalyticsService, IIAPAnalyticsService {
	
	public AmazonAnalyticsService(GameObject awsGameObject) {
		
	}
	
	public void SendEvent(string eventName, Dictionary<string, System.IConvertible> parameters) {			
		AnalyticEvent eventToSend = new AnalyticEvent(eventName);
		eventToSend.Attributes = parameters;
		eventToSend.Send();
	}

	public void SendIAPEvent(string product_id, string category, float price, string localised_price, string currency_code, bool verified, string receipt) {
		MelriLor.Analytics.Analytics.ProductPurchasedEvent(product_id, category, price, localised_price, currency_code, verified, receipt);
	}
}



public class AmazonAnalyticsServiceFactory : IServiceFactory<AmazonAnalyticsService> {

	public AmazonAnalyticsService Construct(IServiceLocator serviceLocator) {
		GameObject awsGameObject = new GameObject("AWSPrefab");
		awsGameObject.AddComponent<Amazon.UnityInitializer>();
		var analytics = awsGameObject.AddComponent<MelriLor.Analytics.Analytics>();
		var provider = Resources.Load<AmazonAnalyticsProvider>("AmazonAnalytics");

		// Resources.Load returns null when no asset of that type exists under that name, so
		// construction fails here instead of returning a service with no provider.
		if (provider == null) {
			throw new FileNotFoundException("Amazon Analytics not found!");
		}
		analytics.Providers.Add(provider);

		return new AmazonAnalyticsService(awsGameObject);
	}
}
}
