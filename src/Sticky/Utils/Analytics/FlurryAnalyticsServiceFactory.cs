/*
 * Creates a Flurry GameObject that persists across scene loads, starts the Flurry session on its
 * wrapper, and wraps that wrapper in the analytics service.
 */
using UnityEngine;
using Sticky.Utils.Services;

namespace Sticky.Utils.Analytics
{
	public class FlurryAnalyticsServiceFactory : IServiceFactory<FlurryAnalyticsService> {
	
		public FlurryAnalyticsService Construct(IServiceLocator serviceLocator) {
		GameObject foo = new GameObject("Flurry");
		FlurryWrapper wrapper = foo.AddComponent<FlurryWrapper>();
		wrapper.Initialize();
		
		GameObject.DontDestroyOnLoad(foo);
		return new FlurryAnalyticsService(wrapper);
		}
	}
}
