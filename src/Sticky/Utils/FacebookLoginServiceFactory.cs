/*
 * Builds FacebookLoginService from the locator's GlobalEvents and Facebook SDK initialization
 * service. It passes a fixed list of permissions to request: public profile, email and user
 * friends.
 */
using System.Collections.Generic;
using Sticky.Utils.Facebook;
using Sticky.Utils.Services;

namespace Sticky.Utils
{
	public class FacebookLoginServiceFactory
		: Sticky.Utils.Services.IServiceFactory<FacebookLoginService>
    {
		public FacebookLoginService Construct(Sticky.Utils.Services.IServiceLocator serviceLocator)
		{
			GlobalEvents events = serviceLocator.Get<GlobalEvents>();
			FacebookSDKInitializationService sdk = serviceLocator.Get<FacebookSDKInitializationService>();
			List<string> facebookPermissions = new List<string>
			{
				"public_profile",
				"email",
				"user_friends"
			};

			FacebookLoginService service = new FacebookLoginService(events, sdk, facebookPermissions);
			return service;
		}
    }
}
