/*
 * Wraps Facebook SDK startup as a service. Initialize queues each caller's callback and calls
 * FB.Init only when no start is pending. When the start completes, every queued callback receives
 * success. If the SDK already reports itself initialized, the queue is flushed at once. The SDK's
 * Unity-shown notification is raised again as FacebookHideUnityEvent with the flag inverted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Facebook.Unity;

namespace Sticky.Utils.Facebook
{
	public class FacebookSDKInitializationService
		: Sticky.Utils.Services.IService
	{
		public event FacebookHideUnityHandler FacebookHideUnityEvent;

		public bool IsInitialized { get { return FB.IsInitialized; } }

		public FacebookSDKInitializationService(string facebookApplicationID)
		{
		    if (string.IsNullOrEmpty(facebookApplicationID))
		    {
		        throw new ArgumentException("appID cannot be null or empty.");
		    }

			appID = facebookApplicationID;
		}

		public void Initialize(FacebookInitializationCompleteHandler callback)
		{
			if (callback == null)			
		    {
		        throw new NullReferenceException("callback cannot be null.");
		    }

			facebookInitCallbacks.Add(callback);

			// Callers who arrive while a start is pending join the queue and are served by that
			// same completion.
			if (isInitializing)
			{
				return;
			}

		    isInitializing = true;
			if (IsInitialized)
			{
				Debug.Log(this.GetType().Name + ": Facebook SDK was already initialized, performing early out.");
				PerformFacebookInitCallbacks(true);
				return;
			}

			FB.Init(appID, 
				    true, 
					true, 
					true, 
					false, 
					true, 
					null,
				    HideUnityCallback,
				    FacebookInitCompleteCallback);
		}

		private void HideUnityCallback( bool isUnityShown)
		{
			// The SDK reports whether Unity is shown; the event carries whether it is hidden.
			DispatchFacebookHideUnityEvent(!isUnityShown);
		}

		private void FacebookInitCompleteCallback()
		{
			Debug.Log(this.GetType().Name + ": Facebook SDK was initialized.");

			PerformFacebookInitCallbacks(true);
		}

		private void DispatchFacebookHideUnityEvent(bool unityHidden)
		{
			if (FacebookHideUnityEvent != null)
			{
				FacebookHideUnityEvent(unityHidden);
			}
		}

		private void PerformFacebookInitCallbacks(bool success)
		{
			// The flag is reset before the callbacks run, so a callback that calls Initialize
			// starts a fresh round.
			isInitializing = false;
			// The queue is copied and cleared first, so callbacks added during the loop wait for
			// the next round instead of changing the list being iterated.
			var copy = new List<FacebookInitializationCompleteHandler>(facebookInitCallbacks);
			facebookInitCallbacks.Clear ();

			foreach (var cb in copy)
			{
				cb (success);
			}
		}

		private string appID = string.Empty;
		private bool isInitializing = false;

	    private List<FacebookInitializationCompleteHandler> facebookInitCallbacks =
	        new List<FacebookInitializationCompleteHandler>();
	}
}
