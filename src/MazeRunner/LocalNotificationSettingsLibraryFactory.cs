using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace MazeRunner
{
    /// <summary>
    /// Factory for the LocalNotificationSettingsLibrary service.
    /// </summary>
    public class LocalNotificationSettingsLibraryFactory
        : IServiceFactory<LocalNotificationSettingsLibrary>
    {
		#region IServiceFactoryMethods

		/// <summary>
		/// Constructs the service
		/// </summary>
		/// <returns>The constructed instance of the service.</returns>
		/// <param name="serviceLocator">The locator that is boostraping the service.</param>
		public LocalNotificationSettingsLibrary Construct(IServiceLocator serviceLocator)
		{
			ScriptableObject asset = Resources.Load("LocalNotificationSettingsLibrary", typeof(LocalNotificationSettingsLibrary)) as ScriptableObject;
			if(asset == null) {
				throw new System.Exception("Cant find a 'LocalNotificationSettingsLibrary' in a resources folder");
			}
			return (LocalNotificationSettingsLibrary)asset;
		}

		#endregion
    }
}
