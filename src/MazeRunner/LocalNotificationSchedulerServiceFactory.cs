/*
 * Builds the LocalNotificationScheduler from services in the locator and reads its minimum play
 * time from the game settings file.
 */
using UnityEngine;
using System.Collections;
using Sticky.Utils.Localization;
using Sticky.Utils.Config;
using Sticky.Utils.Notifications;
using Sticky.Utils.Services;

namespace MazeRunner
{
    /// <summary>
    /// Factory class to request a LocalNotificationScheduler from the service locator.
    /// </summary>
    public class LocalNotificationSchedulerServiceFactory
        : IServiceFactory<LocalNotificationScheduler>
    {
        private const string SETTINGS_FILENAME = "GameSettings.json";
		/// <summary>
		/// The value under this key in GameSettings.json becomes the scheduler's required play
		/// time.
		/// </summary>
		private const string PLAYTIME_SETTING_KEY = "minNotificationPlaytime";

        public LocalNotificationScheduler Construct(IServiceLocator serviceLocator)
        {
            LocalNotificationService localNotificationService = serviceLocator.Get<LocalNotificationService>();
            LocalNotificationSettingsLibrary localNotificationSettingsLibrary = serviceLocator.Get<LocalNotificationSettingsLibrary>();
            LocalizationService localization = serviceLocator.Get<LocalizationService>();
            ConfigDataManager mConfigDataManager = serviceLocator.Get<ConfigDataManager>();

            float minPlayTime = GetMinPlayTimeFromSettings(mConfigDataManager.GetHashtableForFileName(SETTINGS_FILENAME));
            return new LocalNotificationScheduler(localNotificationService, localNotificationSettingsLibrary, 
                localization, minPlayTime);
        }

		private float GetMinPlayTimeFromSettings(Hashtable settings)
		{
			float returnValue = 0.0f;
			float tmpFloat;
			// Falls back to 0 when the table is null, lacks the key, or the value's text does not
			// parse as a float; a stored "1800" yields 1800f.
			if(settings != null && settings.ContainsKey(PLAYTIME_SETTING_KEY) && float.TryParse(settings[PLAYTIME_SETTING_KEY].ToString(), out tmpFloat))
			{
				returnValue = tmpFloat;
			}

			return returnValue;
		}
    }
}
