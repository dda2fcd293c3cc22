/*
 * Lets the service locator create an AnimationOverrideService, which needs no other services.
 */
using Sticky.Utils.Services;

namespace MazeMovement
{
	public class AnimationOverrideServiceFactory : IServiceFactory<AnimationOverrideService>
	{
		public AnimationOverrideService Construct(IServiceLocator serviceLocator)
		{
			return new AnimationOverrideService();
		}
	}
}
