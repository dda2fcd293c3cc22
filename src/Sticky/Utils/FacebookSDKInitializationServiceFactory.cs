/*
 * Creates the Facebook SDK initialization service with the app id from Configuration. The
 * service's constructor throws ArgumentException when that id is null or empty, so construction
 * fails in that case.
 */
using Sticky.Utils.Facebook;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils
{
    public class FacebookSDKInitializationServiceFactory
        : Sticky.Utils.Services.IServiceFactory<FacebookSDKInitializationService>
    {

        public FacebookSDKInitializationService Construct(Sticky.Utils.Services.IServiceLocator serviceLocator)
		{			
			string facebookAppID = Configuration.FacebookAppID;

			var service = new FacebookSDKInitializationService(facebookAppID);
			return service;
		}
    }
}
