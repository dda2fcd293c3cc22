/*
 * Mobile-only Facebook features: a share dialog mode, app invites and fetching a deferred app
 * link. The matching callback handler has a completion method for each call that receives a
 * message string.
 */
using System;

namespace Facebook.Unity.Mobile
{
	internal interface IMobileFacebook : IFacebook
	{
		ShareDialogMode ShareDialogMode { get; set; }

		void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback);
		void FetchDeferredAppLink(FacebookDelegate<IAppLinkResult> callback);
	}

	internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
	{
		void OnAppInviteComplete(string message);
		void OnFetchDeferredAppLinkComplete(string message);
	}
}
