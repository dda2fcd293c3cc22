/*
 * Logs every button press to Flurry as "BUTTON_CLICKED", with an identifier built from the names
 * of the pressed object and its root. Start subscribes to ButtonPressedEvent through the global
 * locator's event hub and Stop unsubscribes, so only presses between them are counted. One
 * parameter dictionary is reused for every press.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Analytics;
using Sticky.Utils.Services;
using UnityEngine;
using System.Collections.Generic;

namespace MazeRunner
{
	public class ButtonAnalyticsService : BasicRunnableService
	{
		/// <summary>
		/// Suffix stripped from root names; a root named "Shop_Prefab(Clone)" becomes "Shop" after
		/// this and the underscore trim.
		/// </summary>
		private const string PrefabExtension = "Prefab(Clone)";
		
		private readonly FlurryAnalyticsService analytics;
		
		/// <summary>
		/// Cleared and refilled on each press, so it holds only the latest press's identifier.
		/// </summary>
		private readonly Dictionary<string, string> paramsDict;
		
		public ButtonAnalyticsService(FlurryAnalyticsService analytics)
		{
			this.analytics = analytics;
			this.paramsDict = new Dictionary<string, string>();
		}
		
		public override void Start()
		{
			base.Start();
			ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<ButtonPressedEvent>(OnButtonPressed);
		}
		
		public override void Stop()
		{
			base.Stop();
			ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<ButtonPressedEvent>(OnButtonPressed);
		}
		
		private void OnButtonPressed(ButtonPressedEvent evt)
		{
			var obj = evt.button.gameObject;
			
			string buttonName = obj.name;
			// transform.root is the topmost object of the hierarchy, so every button is grouped
			// under its outermost parent.
			string rootName = obj.transform.root.name;
			
			if(rootName.EndsWith(PrefabExtension))
			{
				rootName = rootName.Remove(rootName.Length - PrefabExtension.Length, PrefabExtension.Length);
				// At most one trailing underscore is removed, and only when the suffix was
				// present; "Shop__Prefab(Clone)" leaves "Shop_".
				if(rootName.EndsWith("_"))
				{
					rootName = rootName.Remove(rootName.Length - 1, 1);
				}
			}
			
			paramsDict.Clear();
			// E.g. root "Shop" and button "Buy" give "Shop/Buy".
			paramsDict.Add("identifier", string.Format("{0}/{1}", rootName, buttonName));
			analytics.SendEvent("BUTTON_CLICKED", paramsDict, false);
		}
	}
	
	public class ButtonAnalyticsServiceFactory : IServiceFactory<ButtonAnalyticsService>
	{
		public ButtonAnalyticsService Construct(IServiceLocator serviceLocator)
		{
			FlurryAnalyticsService analytics = serviceLocator.Get<FlurryAnalyticsService>();
			return new ButtonAnalyticsService(analytics);
		}
	}
}
