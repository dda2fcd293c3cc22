/*
 * Service factory that builds a NotificationScreenCreator with new and ignores the locator it is
 * given.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

using UnityEngine;

namespace MazeRunner
{
	public class NotificationServiceFactory : IServiceFactory<NotificationScreenCreator>, IServiceFactory
	{
	    public NotificationScreenCreator Construct(IServiceLocator serviceLocator)
	    {
    		NotificationScreenCreator mazeReg = new NotificationScreenCreator();
			Debug.Log("Constructing Notification");
			return mazeReg;
	    }
	}
}
