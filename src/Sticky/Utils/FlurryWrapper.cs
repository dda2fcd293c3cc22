/*
 * Component that forwards analytics calls to the Flurry Android plugin. A session starts once,
 * either through Initialize or lazily on the first user-id or event call, using the Android app
 * key from Configuration. Every later call goes straight to the plugin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils
{
	public class FlurryWrapper : MonoBehaviour
	{
		/////////////////////////////////////////////////////////////////////////////
		// Private Members
		/////////////////////////////////////////////////////////////////////////////
		private bool 	initialized = false;
		private string 	currentAPIKey;
		
		public void  Log( object msg )
		{
		}
		
		/////////////////////////////////////////////////////////////////////////////
		// Protected Members
		/////////////////////////////////////////////////////////////////////////////
		public  void  Initialize()
		{
			string flurryAPIKey = string.Empty;
			flurryAPIKey = Configuration.FlurryAndroidAppKey;
			this.StartSession( flurryAPIKey );
			// Set only after the session has started, so every public call made before this point
			// triggers Initialize.
			initialized = true;
		}
		
		private void  StartSession( string apiKey, bool initializeAds = false, bool enableTestAdsAndLogging = false )
		{
			currentAPIKey = apiKey;
			// Ads and test logging stay off unless a caller passes true, and Initialize never
			// does.
			FlurryAndroid.onStartSession( apiKey, initializeAds, enableTestAdsAndLogging ); //initializeAds, enable logging
			Log( "startSession" );
		}

		/////////////////////////////////////////////////////////////////////////////
		// Custom Insights
		////////////////////////////////////////////////////////////////////////////
		public void SetUserId( string userId )
		{
			if (!initialized) 
			{
				Initialize();
			}
			FlurryAndroid.setUserID( userId );
			this.Log( "setUserId: " + userId );
		}
		
		/////////////////////////////////////////////////////////////////////////////
		// Analytics
		/////////////////////////////////////////////////////////////////////////////
		public void LogEvent( string eventName, bool isTimed = false )
		{
			// The lazy start lets events be logged without an earlier Initialize call.
			if (!initialized) 
			{
				Initialize();
			}
			FlurryAndroid.logEvent( eventName, isTimed );
		}
		
		public void LogEvent( string eventName, Dictionary<string, string> parameters, bool isTimed = false )
		{
			if (!initialized) 
			{
				Initialize();
			}
			FlurryAndroid.logEvent( eventName, parameters, isTimed );
		}
		
		public void EndTimedEvent( string eventName, Dictionary<string, string> parameters = null )
		{
			if (!initialized) 
			{
				Initialize();
			}
			FlurryAndroid.endTimedEvent( eventName );
		}
		
		/////////////////////////////////////////////////////////////////////////////
		// Event Lifecycle
		/////////////////////////////////////////////////////////////////////////////
		protected void  OnApplicationFocus( bool hasFocus  )
		{
		}
		
		protected void OnDestroy()
		{
		}
	}
}
