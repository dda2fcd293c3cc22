/*
 * Thin analytics front end over FlurryWrapper: plain, parameterised and timed events go straight
 * through. Timed events are paired by name between StartTimedEvent and EndTimedEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils.Services;

namespace Sticky.Utils.Analytics
{
	public class FlurryAnalyticsService : BasicRunnableService,
	                                      IAnalyticsService
	{
		private FlurryWrapper wrapper;
	
		public FlurryAnalyticsService(FlurryWrapper wrapper)
		{
			this.wrapper = wrapper;
		}
		
		public void SendEvent(string eventName, bool isTimed = false ) 
		{
			wrapper.LogEvent( eventName, isTimed );
		}
		
		public void SendEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false) 
		{			
			wrapper.LogEvent( eventName, parameters, isTimed );
		}
		
		public void SendEvent(string eventName, Dictionary<string, System.IConvertible> parameters) {			
			// Every value becomes its ToString text, so an int 3 arrives as "3". A null dictionary
			// or a null value throws, and the event is always sent untimed.
			Dictionary<string, string> dictionaryToUse = new Dictionary<string, string>(parameters.Count);
			foreach(KeyValuePair<string, System.IConvertible> kvp in parameters) {
				dictionaryToUse.Add(kvp.Key, kvp.Value.ToString());
			}
			wrapper.LogEvent( eventName, dictionaryToUse);
		}
		
		public void StartTimedEvent(string eventName) 
		{				
			wrapper.LogEvent( eventName, true );
		}
		
		public void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null) 
		{
			wrapper.EndTimedEvent( eventName, parameters );
		}

		public void SetUserId(string userId) {
			wrapper.SetUserId(userId);
		}
	}
}
